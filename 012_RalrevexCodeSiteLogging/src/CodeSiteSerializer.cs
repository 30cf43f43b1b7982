/*
 * Serializes a CodeSiteMessage to an XML string using one static XmlSerializer that every call
 * shares.
 */
using System.Xml.Serialization;
using System.IO;

namespace Ralrevex.CodeSiteLogging
{
    public class CodeSiteSerializer
    {
        private CodeSiteSerializer()
        {
        }

        private static XmlSerializer fXmlSerializer = new XmlSerializer(typeof(CodeSiteMessage));

        public const int UnicodeXmlMessageFormat = 0x7F000002;
        public const int UTF8XmlMessageFormat = 0x7F000003;

        public static string Serialize(CodeSiteMessage msg)
        {
            // The XML declaration states utf-16, because StringWriter reports Unicode as its
            // encoding.
            StringWriter sw = new StringWriter();
            fXmlSerializer.Serialize(sw, msg);
            return sw.ToString();
        }
    }
}
