/*
 * Lets a generic dictionary round-trip through XmlSerializer by writing each entry as an item
 * element that holds a key element and a value element. Nested XmlSerializers for the key and
 * value types fill those elements. WriteXml emits only the entries and leaves the enclosing
 * element to the caller. ReadXml consumes that enclosing element, including its end tag, and adds
 * entries to whatever the dictionary already holds.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Evmeria.Framework.Collections
{
    /// <summary>
    /// 	*     MSDN: 
    ///	*          <a href="http://msdn.microsoft.com/en-us/magazine/cc534291.aspx"/>
    ///	*          XmlSerializer and IXmlSerializable in the .NET Framework
    ///	*          </a> 
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
        public System.Xml.Schema.XmlSchema GetSchema() { return null; }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
 
            // An empty wrapper such as <dictionary/> has no end tag, so the reader is moved past
            // it and the method returns at once; ReadEndElement at the end would otherwise fail.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
 
            if (wasEmpty)
                return;
 
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // Add throws ArgumentException on a repeated key, so such a document fails partway
                // through with the earlier entries already added.
                this.Add(key, value);
                reader.ReadEndElement();
                // Skips whitespace and comments so that the loop test sees either the next item or
                // the wrapper's end tag.
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag, leaving the caller's reader positioned after the
            // dictionary.
            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
	}
}
