namespace Ralrevex.CodeSiteLogging.Vcl.Design
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using Ralrevex.CodeSiteLogging.Vcl.Design.Units;

    /// <summary>
    ///   The CodeSite tools an About box can be shown for.
    /// </summary>
    public enum TCSAboutBoxType : byte
    {
        /// <summary>
        /// ShowAboutBox maps each value to a fixed tool name and one description key; a value
        /// outside these five leaves both labels unchanged.
        /// </summary>
        abDispatcher,
        abController,
        abLiveViewer,
        abFileViewer,
        abLogging
    }

    /// <summary>
    ///   Form for displaying information about the various versions of CodeSite.
    /// </summary>
    public class TFrmAbout : TForm
    {
        // Component Fields
        public TLabel lblTool;
        /// <summary>
        /// Of these labels, code writes only four: lblTool and lblDescription in ShowAboutBox, and
        /// lblCopyright and lblVersion in FormCreate.
        /// </summary>
        public TLabel lblDescription;
        public TLabel lblWebsite;
        public TImage imgCodeSiteAbout;
        public TLabel lblVersion;
        public TLabel lblProduct;
        public TLabel lblTechSupport;
        public TLabel lblEmailAddress;
        public TLabel lblNewsgroup;
        public TLabel lblNewsSupport;
        public TLabel lblCopyright;
        public TLabel lblTrial;
        public TLabel lblEmail;
        public TImage imgClose;
        // Component Methods
        public void imgCloseClick(Object Sender)
        {
            // Close ends the ShowModal call in ShowAboutBox; the form is freed there, not here.
            Close();
        }

        public void FormCreate(Object Sender)
        {
            lblCopyright.Caption = "Copyright © " +
                                   Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), CSAboutForm.sCopyrightDate) + " " +
                                   Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), CSAboutForm.sCompanyName) + " All Rights Reserved.";
            lblVersion.Caption = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), CSAboutForm.sProductVersion);
        }
        
        public void imgCodeSiteAboutMouseDown(Object Sender, TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            // Sending WM_SYSCOMMAND with SC_DRAGMOVE as its parameter starts the system's
            // window-move loop, so the user can drag the whole form by its picture.
            const int SC_DRAGMOVE = 0xF012;
            // The mouse-down gave this control the mouse capture, so it is released first and the
            // system move loop tracks the drag.
            Windows.ReleaseCapture();
            Perform(Messages.WM_SYSCOMMAND, new IntPtr(SC_DRAGMOVE), IntPtr.Zero);
        }

        public void lblWebsiteClick(Object Sender)
        {
            // Each link handler passes a fixed URL to JumpToURL, which hands it to the shell.
            JumpToURL("http://www.vendor.example/DevTools");
        }

        public void lblEmailAddressClick(Object Sender)
        {
            JumpToURL("mailto:support@vendor.example");
        }

        public void lblNewsSupportClick(Object Sender)
        {
            JumpToURL("news://news.vendor.example/vendor.public.codesite.support");
        }
        #region Helper Functions

        internal void JumpToURL([In] string URL)
        {
            // Empty or whitespace-only input is ignored, and no process is started for it.
            if (SysUtils.Trim(URL) != "")
            {
                // Process.Start on a URL lets the shell choose the registered handler, such as a
                // browser, mail or news client. It can return null when no new process is started,
                // hence the null-conditional Dispose, which releases only the Process object and
                // leaves the opened program running.
                Process SystemProcess = Process.Start(URL);
                SystemProcess?.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Plain owner constructor, used by ShowAboutBox and by the first MetaClass factory
        /// override.
        /// </summary>
        public TFrmAbout(System.ComponentModel.Component AOwner)
            : base(AOwner)

        {
        }

        /// <summary>
        /// The TIdentifier attribute maps this constructor to the VCL CreateNew constructor, and it
        /// passes the dummy and reserved arguments unchanged to the base form.
        /// </summary>
        [TIdentifier("CreateNew")]
        public TFrmAbout(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In]
            [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Reserved)
            : base(AOwner, Dummy, Reserved)
        {
        }

        /// <summary>
        ///   Class reference used by the VCL to create this form.
        /// </summary>
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class MetaClass : TForm.__n5b1e0a34e8ae09a62a0eb5a3
        {
            /// <summary>
            /// One shared class reference, created by the static constructor before first use.
            /// </summary>
            public static MetaClass Instance;

            public MetaClass()
            {
                FInstanceTypeHandle = typeof(TFrmAbout).TypeHandle;
                FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
            }

            static MetaClass()
            {
                Instance = new MetaClass();
            }

            /// <summary>
            /// Both factory overrides build a TFrmAbout through the constructor with the same
            /// parameters, so code holding only the class reference gets this form type.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
            {
                return new TFrmAbout(AOwner);
            }

            public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In]
                [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Reserved)
            {
                return new TFrmAbout(AOwner, Dummy, Reserved);
            }
        }
    }
}

namespace Ralrevex.CodeSiteLogging.Vcl.Design.Units
{
    using Borland.Delphi;
    using Borland.Vcl.Units;
    using Ralrevex.CodeSiteLogging.Vcl.Design;

    /// <summary>
    ///   Resource strings and the entry point for the CodeSite About box.
    /// </summary>
    public sealed class CSAboutForm
    {
        /// <summary>
        /// These are resource string keys of the form namespace.class:name. The text shown on
        /// screen is what the lookup call returns for the key, not the constant itself.
        /// </summary>
        [TResourceKeyString]
        public const string sCopyrightDate = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:sCopyrightDate";
        [TResourceKeyString]
        public const string sCompanyName = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:sCompanyName";
        [TResourceKeyString]
        public const string sProductVersion = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:sProductVersion";
        [TResourceKeyString]
        public const string sProductName = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:sProductName";
        [TResourceKeyString]
        public const string SDispatcherDesc = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:SDispatcherDesc";
        [TResourceKeyString]
        public const string SControllerDesc = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:SControllerDesc";
        [TResourceKeyString]
        public const string SLiveViewerDesc = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:SLiveViewerDesc";
        [TResourceKeyString]
        public const string SFileViewerDesc = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:SFileViewerDesc";
        [TResourceKeyString]
        public const string SLoggingDesc = "Ralrevex.CodeSiteLogging.Vcl.Design.CSAboutForm:SLoggingDesc";

        /// <summary>
        ///   Shows the About box for the given CodeSite tool.
        /// </summary>
        /// <param name="AboutBoxType">
        ///   The tool whose name and description are displayed
        /// </param>
        public static void ShowAboutBox(TCSAboutBoxType AboutBoxType)
        {
            // Owned by the application object, but freed explicitly in the finally block.
            var aboutBox = new TFrmAbout(Forms.Application);
            try
            {
                switch (AboutBoxType)
                {
                    case TCSAboutBoxType.abDispatcher:
                        aboutBox.lblTool.Caption = "CodeSite Dispatcher";
                        aboutBox.lblDescription.Caption = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), SDispatcherDesc);
                        break;
                    case TCSAboutBoxType.abController:
                        aboutBox.lblTool.Caption = "CodeSite Controller";
                        aboutBox.lblDescription.Caption = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), SControllerDesc);
                        break;
                    case TCSAboutBoxType.abLiveViewer:
                        aboutBox.lblTool.Caption = "CodeSite Live Viewer";
                        aboutBox.lblDescription.Caption = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), SLiveViewerDesc);
                        break;
                    case TCSAboutBoxType.abFileViewer:
                        aboutBox.lblTool.Caption = "CodeSite File Viewer";
                        aboutBox.lblDescription.Caption = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), SFileViewerDesc);
                        break;
                    case TCSAboutBoxType.abLogging:
                        aboutBox.lblTool.Caption = "CodeSite Logging";
                        aboutBox.lblDescription.Caption = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(CSAboutForm), SLoggingDesc);
                        break;
                }
                // Blocks until the form closes.
                aboutBox.ShowModal();
            }
            finally
            {
                // Runs even if setting up or showing the form throws, so a call leaves no form
                // behind.
                aboutBox.Free();
            }
        }
    }
}
