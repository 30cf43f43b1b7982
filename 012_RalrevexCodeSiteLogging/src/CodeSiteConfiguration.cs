/*
 * Reads the application's configuration file and applies its configuration/CodeSite section to the
 * static CodeSiteManager. Each Destination child becomes a CodeSiteDestination. Per-transport
 * readers fill it in between BeginUpdate and EndUpdate, and it is then registered under its name.
 * A Manager child sets Enabled, opens a connection and names the default destination. That default
 * is looked up only after every child has been read, so Manager may come before the destinations
 * it names. A missing required attribute raises ConfigurationErrorsException, and a malformed
 * number or boolean lets the Parse exception escape.
 */
using System;
using System.Xml;
using System.IO;
using System.Configuration;
namespace Ralrevex.CodeSiteLogging
{
  /// <summary>
  /// Summary description for CodeSiteConfiguration.
  /// </summary>
  public class CodeSiteConfiguration
  {
    public static void Load()
    {
      string defaultDestination="";
      // With no configuration file on disk, Load returns without changing the manager.
      if (!File.Exists( AppDomain.CurrentDomain.SetupInformation.ConfigurationFile))
      {
        return;
      }

      XmlDocument document = new XmlDocument();
      document.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
      // The path is relative to the document root, so CodeSite must be a direct child of
      // configuration; when it is absent, only the empty default check below runs.
      XmlNode section = document.SelectSingleNode("configuration/CodeSite");
      if( section!=null )
		  {
			  // Children with any other name, including comment nodes named "#comment", fall
			  // through the switch and are ignored.
			  foreach( XmlNode node in section.ChildNodes )
        {
          switch( node.Name )
          {
	          case "Destination":
              ReadDestination(node);
              break;
            case "Manager":
              // With several Manager elements the last one wins, and one without
              // defaultDestination resets the value to empty.
              defaultDestination=ReadManager(node);
              break;
          }
        }
      }
      // An empty name means no default was requested; the lookup waits until all Destination
      // elements are registered.
      if( defaultDestination.Length>0 )
        CodeSiteManager.DefaultDestination = CodeSiteManager.Destinations[defaultDestination];
    }

    protected static string ReadManager(XmlNode section)
    {
      string defaultDestination="";
      // bool.Parse accepts "true" or "false" in any letter case and throws FormatException on
      // anything else.
      if( section.Attributes["enabled"]!=null )
        CodeSiteManager.Enabled = bool.Parse( section.Attributes["enabled"].Value );

      if( section.Attributes["defaultDestination"]!=null )
        defaultDestination = section.Attributes["defaultDestination"].Value;

	    // Only the first Connection child is used; the break skips any later ones.
	    foreach( XmlNode node in section.ChildNodes )
	    {
        if( node.Name.Length>0 && node.Name=="Connection" )
        {
          ReadConnection(node);
          break;
        }
	    }
      return defaultDestination;
    }

    protected static void ReadConnection(XmlNode section)
    {
      // RaiseException always throws, so the attribute read below runs only when type is present.
      if( section.Attributes["type"]==null )
			  RaiseException( "CodeSite: missing 'type' attribute in Connection" );

      string connectionType = section.Attributes["type"].Value;

      // A type other than CopyData or TCP opens no connection and raises no error.
      switch( connectionType )
      {
        case "CopyData":
          CodeSiteManager.ConnectUsingCopyData();
          break;

        case "TCP":
          string host = "localhost";
          // Omitted attributes fall back to localhost and DefaultTcpPort; a non-numeric port makes
          // int.Parse throw.
          int port = CodeSiteManager.DefaultTcpPort;
          if( section.Attributes["host"]!=null ) host = section.Attributes["host"].Value;
          if( section.Attributes["port"]!=null ) port = int.Parse( section.Attributes["port"].Value );

          CodeSiteManager.ConnectUsingTcp( host, port );
          break;
      }
    }

    protected static void ReadDestination(XmlNode section)
    {
      CodeSiteDestination destination = new CodeSiteDestination();

      if( section.Attributes["name"]==null )
			  RaiseException( "CodeSite: Missing 'name' attribute in Destination" );

      string name = section.Attributes["name"].Value;

      // The finally block pairs EndUpdate with BeginUpdate even when a reader throws, but in that
      // case the destination is never added.
      destination.BeginUpdate();
      try
      {
        foreach( XmlNode node in section.ChildNodes )
        {
          if( node.Name.Length>0 )
          {
            switch( node.Name )
            {
              case "Viewer":
                // Viewer needs no attributes; its presence alone turns the viewer on.
                destination.Viewer.Active = true;
                break;

              case "LogFile":
                ReadLogFile(node, destination);
                break;

              case "TCP":
                ReadTCP(node, destination);
                break;

              case "UDP":
                ReadUDP(node, destination);
                break;

              case "HTTP":
                ReadHTTP(node, destination);
                break;

              case "Alias":
                ReadAlias(node, destination);
                break;
            }
          }
        }
      }
      finally
      {
        destination.EndUpdate();
      }

      // Registration happens only after every child element has been applied.
      CodeSiteManager.Destinations.Add(name, destination);
    }

    protected static void ReadLogFile(XmlNode node, CodeSiteDestination dest)
    {
      // Active is set before the fileName check, but a throw here discards the whole destination
      // anyway.
      dest.LogFile.Active = true;

      if( node.Attributes["fileName"]==null )
        RaiseException( "CodeSite: Missing 'fileName' attribute in LogFile" );

      dest.LogFile.FileName = node.Attributes["fileName"].Value;

      if( node.Attributes["filePath"]!=null )        
        dest.LogFile.FilePath = node.Attributes["filePath"].Value;

      if( node.Attributes["maxSize"]!=null )        
        dest.LogFile.MaxSize = int.Parse( node.Attributes["maxSize"].Value );

      if( node.Attributes["maxParts"]!=null )
        dest.LogFile.MaxParts = int.Parse( node.Attributes["maxParts"].Value );
      
      if( node.Attributes["logByDate"]!=null )
        dest.LogFile.LogByDate = bool.Parse( node.Attributes["logByDate"].Value );
      
      if( node.Attributes["logByDateFormat"]!=null )
        dest.LogFile.LogByDateFormat = node.Attributes["logByDateFormat"].Value;
    }

    protected static void ReadTCP(XmlNode node, CodeSiteDestination dest)
    {
      dest.TCP.Active = true;
      // Host and port are reset to their defaults first, so an omitted attribute never keeps a
      // value from an earlier TCP element.
      dest.TCP.Host = "localhost";
      dest.TCP.Port = CodeSiteManager.DefaultTcpPort;

      if( node.Attributes["host"] !=null ) 
        dest.TCP.Host = node.Attributes["host"].Value;
      if( node.Attributes["port"]!=null ) 
        dest.TCP.Port = int.Parse( node.Attributes["port"].Value );
      if( node.Attributes["remoteDestinationString"]!=null ) 
        dest.TCP.RemoteDestinationString = node.Attributes["remoteDestinationString"].Value;
    }

    protected static void ReadUDP(XmlNode node, CodeSiteDestination dest)
    {
      dest.UDP.Active = true;
      dest.UDP.Host = "localhost";
      // UDP falls back to DefaultUdpPort, not the TCP default.
      dest.UDP.Port = CodeSiteManager.DefaultUdpPort;

      if( node.Attributes["host"] !=null ) 
        dest.UDP.Host = node.Attributes["host"].Value;
      if( node.Attributes["port"]!=null ) 
        dest.UDP.Port = int.Parse( node.Attributes["port"].Value );
      if( node.Attributes["remoteDestinationString"]!=null ) 
        dest.UDP.RemoteDestinationString = node.Attributes["remoteDestinationString"].Value;
    }

    protected static void ReadHTTP(XmlNode node, CodeSiteDestination dest)
    {
      dest.HTTP.Active = true;
      // The url attribute is required; the proxy settings below are optional.
      if( node.Attributes["url"]==null )
        RaiseException( "CodeSite: Missing 'url' attribute in HTTP" );

      dest.HTTP.URL = node.Attributes["url"].Value;

      if(node.Attributes["alias"]!=null )
        dest.HTTP.Alias = node.Attributes["alias"].Value;
      if(node.Attributes["proxyServer"]!=null )
        dest.HTTP.ProxyServer = node.Attributes["proxyServer"].Value;
      if(node.Attributes["proxyPort"]!=null )
        dest.HTTP.ProxyPort = int.Parse( node.Attributes["proxyPort"].Value );
      if(node.Attributes["proxyUsername"]!=null )
        dest.HTTP.ProxyUsername = node.Attributes["proxyUsername"].Value;
      if(node.Attributes["proxyPassword"]!=null )
        dest.HTTP.ProxyPassword = node.Attributes["proxyPassword"].Value;
    }

    protected static void ReadAlias(XmlNode node, CodeSiteDestination dest)
    {
      dest.Alias.Active = true;
      if( node.Attributes["name"]==null )
        RaiseException( "CodeSite: Missing 'name' attribute in Alias" );

      dest.Alias.Name = node.Attributes["name"].Value;
    }
    /// <summary>
    /// Callers rely on this never returning, since they read the checked attribute straight
    /// afterwards.
    /// </summary>
    private static void RaiseException( string msg )
    {
      throw new ConfigurationErrorsException(msg);
    }
  }
}
