/*
 * Turns a custom configuration section into an object of the type named in its type attribute, by
 * running XmlSerializer over the section node. If the name alone does not resolve, the type lookup
 * retries with the application assembly's name appended. Every failure is reported through
 * Logging.LogDebug and returns null rather than throwing.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Evmeria.Framework.Diagnostics;

namespace Evmeria.Framework.Configuration
{
	public class ConfigSectionHandler : IConfigurationSectionHandler
	{
        /// <summary>
        /// The Section Handler must implement a method <see cref="IConfigurationSectionHandler.Create"/>
        /// </summary>
		public Object Create(Object parent, 
			Object configContext, 
			System.Xml.XmlNode section)
		{
			System.Xml.XPath.XPathNavigator nav = section.CreateNavigator();

			// The XPath string() function yields an empty string when the attribute is missing, so
			// the empty test is the check that catches that case.
			string typename = (string) nav.Evaluate("string(@type)");
			if ( typename == null || typename == "" )
			{
				Logging.LogDebug(this, "No type information found in the app config file.  Please specify a type in the config section element.");
				Logging.LogDebug(this, string.Format("Example:\n  <{0} type=\"namespace.Type[,Assembly]\">", section.Name));
				Logging.LogDebug(this, string.Format("    {0}", section.InnerXml));
				Logging.LogDebug(this, string.Format("  </{0}>\n", section.Name));
				return null;
			}
			Logging.LogDebug(this, string.Format("  got typename= <{0}>\n", typename));
			
			Type type = Type.GetType(typename, false);
			Assembly application = Assembly.GetEntryAssembly();
			if ( type == null && application != null )
			{
				Logging.LogDebug(this, string.Format("  GetEntryAssembly(): ({0})", application.FullName));
				// Retries with the full name of the application's assembly appended (the config
				// system, not the application, calls Create), which helps only when the type
				// lives in that assembly.
				type = Type.GetType(typename + "," + application.FullName, false);
			}
			if ( type != null )
			{ // deserialize
				Object parmObject = null;
				
				try
				{
					XmlSerializer ser = new XmlSerializer(type);
					// The section element itself is the serializer's root, so its name must match
					// the root element the type expects. A deserialisation error is logged and
					// null is returned.
					parmObject = ser.Deserialize(new XmlNodeReader(section));
				}
				catch (Exception e)
				{
					Logging.LogDebug(this, string.Format("  Cannot De-serialize(): {0}", e));
				}
				return parmObject;
			}

			Logging.LogDebug(this, string.Format("Could not load type '{0}', and consequently failed to read config information. Check your config file.", typename));
			return null;
		}
	}
}
