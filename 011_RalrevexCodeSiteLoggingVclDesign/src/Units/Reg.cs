/*
 * Registers the logging components and their design-time editors with the IDE in one call.
 * Register first places six component classes on the palette page named by the first argument. It
 * then attaches the About property editor, the date-time format editor for three classes, and the
 * destination component editor. Each editor is passed as its MetaClass.Instance singleton.
 */
namespace Ralrevex.CodeSiteLogging.Vcl.Design.Units
{
    using Borland.Delphi;
    using Borland.Vcl.Design.Units;
    using Borland.Vcl.Units;
    using Ralrevex.CodeSiteLogging.Vcl.Design;
    using Ralrevex.CodeSiteLogging.Vcl.Units;

    /// <summary>
    ///   Registration object for Ralrevex.CodeSiteLogging.Vcl
    /// </summary>
    public sealed class Reg
    {
        /// <summary>
        ///   Registers this unit's components with the IDE.
        /// </summary>
        public static void Register()
        {
            // Each entry is a class reference taken from that component's own metaclass, not an
            // instance.
            Classes.RegisterComponents("CodeSite", new Borland.Delphi.__na21253d601aa31a4612b438b[]
                                      {
                                          TCodeSiteProperties.PropertiesMetaclass.PropertiesClass,
                                          TCodeSiteLogger.LoggerMetaclass.LoggerClass,
                                          TCodeSiteDestination.DestinationMetaclass.DestinationClass,
                                          TCodeSiteObject.CodeSiteObjectMetaclass.CodeSiteObjectClass,
                                          TCSGlobalObject.GlobalObjectMetaclass.GlobalObjectClass,
                                          TCSObject.CSObjectMetaclass.CSObjectClass
                                      });
            // The null component class applies this editor to every About property of type
            // TCodeSiteAboutInfo, whatever component declares it.
            DesignIntf.RegisterPropertyEditor(typeof(TCodeSiteAboutInfo), null, "About", TCSAboutBoxProperty.MetaClass.Instance);

            // The same editor is registered once for each class whose DateTimeFormat string
            // property should offer the format drop-down list.
            DesignIntf.RegisterPropertyEditor(typeof(string), TCodeSiteLogger.LoggerMetaclass.LoggerClass,
                                             "DateTimeFormat", TCSDateTimeFormatProperty.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TCodeSiteProperties.PropertiesMetaclass.PropertiesClass,
                                             "DateTimeFormat", TCSDateTimeFormatProperty.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TCSGlobalObject.GlobalObjectMetaclass.GlobalObjectClass,
                                             "DateTimeFormat", TCSDateTimeFormatProperty.MetaClass.Instance);

            // Destination components get TCSDestinationEditor, whose single verb opens the edit
            // dialog.
            DesignIntf.RegisterComponentEditor(TCodeSiteDestination.DestinationMetaclass.DestinationClass,
                                              TCSDestinationEditor.MetaClass.Instance);
        }
    }
}
