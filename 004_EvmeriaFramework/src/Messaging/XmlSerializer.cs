/*
 * Turns an object into its XML text and back with System.Xml.Serialization. The text is UTF-8
 * XML with its declaration and no byte-order mark, so it can be written to a file as it is.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Evmeria.Framework.Messaging
{
    public class XmlSerializer
    {
        public static string Serialize(object o)
        {
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(o.GetType());
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {
                    ser.Serialize(writer, o);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static object Deserialize(string xml, Type type)
        {
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(type);
            using (StringReader reader = new StringReader(xml))
            {
                return ser.Deserialize(reader);
            }
        }
    }
}
