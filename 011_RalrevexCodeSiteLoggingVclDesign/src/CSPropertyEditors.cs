namespace Ralrevex.CodeSiteLogging.Vcl.Design
{
    using System;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;
    using Ralrevex.CodeSiteLogging.Vcl.Design.Units;
    using Ralrevex.CodeSiteLogging.Vcl.Units;

    /// <summary>
    ///   Default editor for the DateTimeFormat property.
    /// </summary>
    public class TCSDateTimeFormatProperty : TStringProperty
    {
        public override TPropertyAttributes GetAttributes()
        {
            return TPropertyAttributes.paValueList | TPropertyAttributes.paMultiSelect |
                   TPropertyAttributes.paAutoUpdate;
        }


        /// <summary>
        ///   Adds custom format options to the Dropdown
        /// </summary>
        /// <param name="Proc">
        ///   Callback method to add values to the item list
        /// </param>
        public override void GetValues(TGetStrProc Proc)
        {
            Proc.Invoke("c");
            Proc.Invoke("t");
            Proc.Invoke("tt");
            Proc.Invoke("ddddd");
            Proc.Invoke("dddddd");
            Proc.Invoke("ddddd t");
            Proc.Invoke("ddddd tt");
            Proc.Invoke("dddddd tt");
            Proc.Invoke("m/d/yy");
            Proc.Invoke("mm/dd/yy");
            Proc.Invoke("d/m/yy");
            Proc.Invoke("dd/mm/yy");
            Proc.Invoke("dd/mm/yyyy");
            Proc.Invoke("h:n:s");
            Proc.Invoke("h:n:s a/p");
            Proc.Invoke("h:nn:ss");
            Proc.Invoke("h:nn:ss am/pm");
            Proc.Invoke("hh:nn:ss");
            Proc.Invoke("hh:nn:ss am/pm");
        }

        // Constructors
        public TCSDateTimeFormatProperty([In] IDesigner ADesigner, int APropCount)
            : base(ADesigner, APropCount)

        {
        }

        /// <summary>
        ///   Class reference used to register this editor with the IDE.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
        {
            public static MetaClass Instance;

            public MetaClass()
            {
                FInstanceTypeHandle = typeof(TCSDateTimeFormatProperty).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }

            static MetaClass()
            {
                Instance = new MetaClass();
            }

            public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
                return new TCSDateTimeFormatProperty(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    ///   Default editor for the About property.
    /// </summary>
    public class TCSAboutBoxProperty : TPropertyEditor
    {
        /// <summary>
        ///   Invokes the About Box dialog
        /// </summary>
        public override void Edit()
        {
			CSAboutForm.ShowAboutBox(TCSAboutBoxType.abLogging);
        }


        public override TPropertyAttributes GetAttributes()
        {
            return TPropertyAttributes.paDialog | TPropertyAttributes.paReadOnly;
        }


        /// <summary>
        ///   Returns the current version of CodeSite in the Object Inspector
        /// </summary>
        /// <returns>
        ///   The current release build of the product
        /// </returns>
        public override string GetValue()
        {
            return Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), CSAboutForm.sProductVersion);
        }

        // Constructors
        public TCSAboutBoxProperty([In] IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)

        {
        }

        /// <summary>
        ///   Class reference used to register this editor with the IDE.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class MetaClass : TPropertyEditor.__n669fd21aba9707c2e809415d
        {
            public static MetaClass Instance;

            public MetaClass()
            {
                FInstanceTypeHandle = typeof(TCSAboutBoxProperty).TypeHandle;
                FClassParent = TPropertyEditor.__n669fd21aba9707c2e809415d.__nb235c1e93c71e7796b98d39c;
            }

            static MetaClass()
            {
                Instance = new MetaClass();
            }

            public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
                return new TCSAboutBoxProperty(ADesigner, APropCount);
            }
        }
    }
}
