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
            Classes.RegisterComponents("CodeSite", new Borland.Delphi.__na21253d601aa31a4612b438b[]
                                      {
                                          TCodeSiteProperties.__nd3fc832168fa1efbf800e0b9.__nb235c1e93c71e7796b98d39c,
                                          TCodeSiteLogger.LoggerMetaclass.__nb235c1e93c71e7796b98d39c,
                                          TCodeSiteDestination.__ndcb8e9fdad1e5e758ddc3c5a.__nb235c1e93c71e7796b98d39c,
                                          TCodeSiteObject.__n0d7e92527e965852fb9fadb6.__nb235c1e93c71e7796b98d39c,
                                          TCSGlobalObject.__nd15e9b82e5a3c7c2165a5d9f.__nb235c1e93c71e7796b98d39c,
                                          TCSObject.__n156a7699e30f18cd404f0fea.__nb235c1e93c71e7796b98d39c
                                      });
            DesignIntf.RegisterPropertyEditor(typeof(TCodeSiteAboutInfo), null, "About", TCSAboutBoxProperty.MetaClass.Instance);

            DesignIntf.RegisterPropertyEditor(typeof(string), TCodeSiteLogger.LoggerMetaclass.__nb235c1e93c71e7796b98d39c,
                                             "DateTimeFormat", TCSDateTimeFormatProperty.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TCodeSiteProperties.__nd3fc832168fa1efbf800e0b9.__nb235c1e93c71e7796b98d39c,
                                             "DateTimeFormat", TCSDateTimeFormatProperty.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TCSGlobalObject.__nd15e9b82e5a3c7c2165a5d9f.__nb235c1e93c71e7796b98d39c,
                                             "DateTimeFormat", TCSDateTimeFormatProperty.MetaClass.Instance);

            DesignIntf.RegisterComponentEditor(TCodeSiteDestination.__ndcb8e9fdad1e5e758ddc3c5a.__nb235c1e93c71e7796b98d39c,
                                              TCSDestinationEditor.MetaClass.Instance);
        }
    }
}
