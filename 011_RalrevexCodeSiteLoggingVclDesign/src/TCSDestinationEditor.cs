namespace Ralrevex.CodeSiteLogging.Vcl.Design
{
    using System;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using Borland.Vcl.Design.Units;
    using Borland.Vcl.Units;
    using Ralrevex.CodeSiteLogging.Vcl.Units;

    /// <summary>
    ///   A component editor for the various CodeSite destinations.
    /// </summary>
    public class TCSDestinationEditor : TComponentEditor
    {
        /// <summary>
        ///   Opens the TCSDestinationEditDlg dialog.
        /// </summary>
        /// <param name="Index">
        ///   The index of the verb clicked
        /// </param>
        public override void ExecuteVerb(int Index)
        {
            if (Component is TCodeSiteDestination)
            {
                var dlg = new TCSDestinationEditDlg(null);
                try
                {
                    dlg.Destination = (TCodeSiteDestination) Component;
                    dlg.ShowModal();
                    if (dlg.ModalResult == Borland.Vcl.Units.Controls.mrOk)
                        (Designer as IFormDesigner).Modified();
                }
                finally
                {
                    dlg.Free();
                }
            }
        }


        /// <summary>
        ///   Returns the verb for the destination object.
        /// </summary>
        /// <param name="Index">
        ///   The index of the verb being requested
        /// </param>
        /// <returns>
        ///   Returns the verb name for the verb at the index in the Verb list.
        /// </returns>
        public override string GetVerb(int Index)
        {
            return "Destination Editor...";
        }


        /// <summary>
        ///   Return the number of verbs in the verb list.
        /// </summary>
        /// <returns>
        ///   Returns the number of verbs in the verb list for this component.
        /// </returns>
        public override int GetVerbCount()
        {
            return 1;
        }

        // Constructors
        public TCSDestinationEditor(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            : base(AComponent, ADesigner)
        {
        }

        /// <summary>
        ///   Class reference used to register this editor with the IDE.
        /// </summary>
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class MetaClass : TComponentEditor.__nfce92e2b12d353066a465689
        {
            public static MetaClass Instance;

            public MetaClass()
            {
                FInstanceTypeHandle = typeof(TCSDestinationEditor).TypeHandle;
                FClassParent = TComponentEditor.__nfce92e2b12d353066a465689.__nb235c1e93c71e7796b98d39c;
            }

            static MetaClass()
            {
                Instance = new MetaClass();
            }

            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
                return new TCSDestinationEditor(AComponent, ADesigner);
            }
        }
    }
}
