/*
 * Dialog that loads a logging destination's settings into check boxes, masked edits and combo
 * boxes when the Destination property is assigned, and reports OK or Cancel through ModalResult.
 * The setter is the only place the controls are filled from the destination, so it must run before
 * ShowModal. The three plugin drop-down lists are rebuilt each time they open: class IDs and
 * compatibility versions come from the shared CodeSite.Plugins object, and the order list from two
 * fixed entries.
 */
namespace Ralrevex.CodeSiteLogging.Vcl.Design
{
    using System;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Vcl;
    using Ralrevex.CodeSiteLogging.Vcl.Units;

    /// <summary>
    ///   Form to edit all the properties of a CodeSite destination object.
    /// </summary>
    public class TCSDestinationEditDlg : TForm
    {
        // Designer Fields
        public TButton btnCancel;
        public TButton btnOK;
        public TCheckBox chkActive;
        public TCheckBox chkAutoConnect;
        public TCheckBox chkAutoReconnect;
        public TComboBox cmbPluginClassID;
        public TComboBox cmbPluginCompatibility;
        public TComboBox cmbPluginOrder;
        public TComboBox cmbPluginPath;
        public TGroupBox gbPluginOptions;
        public TMaskEdit medUDPIPAddress;
        public TMaskEdit medUDPPort;
        public TPageControl PageControl2;
        public TTabSheet tshDispatcherOptions;
        public TTabSheet tshLogFileOptions;
        public TTabSheet tshUDPOptions;

        /// <summary>
        /// Destination being edited, set only through the Destination property; the dialog never
        /// frees it.
        /// </summary>
        private TCodeSiteDestination FDestination;

        // Form Methods
        public void btnOKClick(Object Sender)
        {
            // Setting ModalResult before Close lets the caller of ShowModal tell OK from Cancel.
            ModalResult = Borland.Vcl.Units.Controls.mrOk;
            Close();
        }

        public void btnCancelClick(Object Sender)
        {
            ModalResult = Borland.Vcl.Units.Controls.mrCancel;
            Close();
        }

        public void cmbPluginClassIDDropDown(Object Sender)
        {
            // Cleared first so each drop-down rebuilds the list instead of appending duplicates;
            // the plugin object then writes its class IDs into Items.
            cmbPluginClassID.Clear();
            CodeSite.Plugins.Source(cmbPluginClassID.Items);
        }

        public void cmbPluginCompatibilityDropDown(Object Sender)
        {
            cmbPluginCompatibility.Clear();
            // Runs from 0 to VersionCount-1, so a count of 0 leaves the list empty.
            for(var i = 0; i <= CodeSite.Plugins.VersionCount-1; i++)
            {
                cmbPluginCompatibility.Items.Add(CodeSite.Plugins.get_VersionID(i));
            }
        }

        public void cmbPluginOrderDropDown(Object Sender)
        {
            cmbPluginOrder.Clear();
            // The Destination setter selects among these entries by index, with 0 as Before and 1
            // as After.
            cmbPluginOrder.Items.Add("Before");
            cmbPluginOrder.Items.Add("After");
        }

        // Interface methods
        /// <summary>
        ///   Assigns the selected destination to the Destination property.
        /// </summary>
        public TCodeSiteDestination Destination
        {
            get { return FDestination; }
            set
            {
                // Stored first, then each control is set from one destination property. The value
                // must not be null, because every following line reads from it.
                FDestination = value;
                chkAutoConnect.Checked = FDestination.AutoConnect;
                chkAutoReconnect.Checked = FDestination.AutoReConnect;
                chkActive.Checked = FDestination.Active;
                medUDPIPAddress.Text = FDestination.UDPHostAddress;
                medUDPPort.Text = FDestination.UDPPort.ToString();
                cmbPluginPath.Text = FDestination.PluginFile;
                cmbPluginClassID.Text = FDestination.PluginProcID;
                cmbPluginCompatibility.Text = FDestination.PluginMinimumLevel;
                // A negative PluginProcIndex falls back to item 0. For example, -1 selects the
                // first entry, and 1 selects the second.
                var pluginProcIndex = FDestination.PluginProcIndex;
                if (pluginProcIndex < 0)
                    cmbPluginOrder.ItemIndex = 0;
                else
                    cmbPluginOrder.ItemIndex = pluginProcIndex;
            }
        }

        /// <summary>
        /// Owner-only constructor. The destination component editor passes null, so this dialog has
        /// no owner and is freed by its caller.
        /// </summary>
        public TCSDestinationEditDlg(System.ComponentModel.Component AOwner)
            : base(AOwner)
        {
        }

        [TIdentifier("CreateNew")]
        public TCSDestinationEditDlg(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In]
            [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Reserved)
            : base(AOwner, Dummy, Reserved)
        {
        }

        /// <summary>
        ///   Class reference used by the VCL to create this form.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class MetaClass : TForm.__n5b1e0a34e8ae09a62a0eb5a3
        {
            /// <summary>
            /// One class reference, created by the static constructor. Its factory overrides return
            /// TCSDestinationEditDlg through the constructors with the same parameters.
            /// </summary>
            public static MetaClass Instance;

            public MetaClass()
            {
                FInstanceTypeHandle = typeof(TCSDestinationEditDlg).TypeHandle;
                FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
            }

            static MetaClass()
            {
                Instance = new MetaClass();
            }

            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
            {
                return new TCSDestinationEditDlg(AOwner);
            }

            public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In]
                [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Reserved)
            {
                return new TCSDestinationEditDlg(AOwner, Dummy, Reserved);
            }
        }
    }
}
