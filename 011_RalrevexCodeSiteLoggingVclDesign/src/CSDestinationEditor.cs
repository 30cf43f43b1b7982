/*
 * Gives a TCodeSiteDestination component a design-time editor whose single verb opens a dialog on
 * the component's AsString text, and writes the edited text back only when the dialog closes with
 * OK. Inside the dialog, the preview memo holds the destination string. Setting DestinationDetails
 * puts text there and UpdateControls parses it into the check boxes, edits and spinners. The
 * control event handlers instead call UpdateDestDetails, which rebuilds the string from the
 * controls. The string is a comma-separated list of destinations such as Viewer or File[...], each
 * with optional semicolon-separated Name=Value options in brackets, and an option value may itself
 * hold bracketed text; ExtractNextDestination splits off one destination at a time and
 * AppendDestination joins them.
 */
using System;

using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Ralrevex.CodeSiteLogging.Vcl;

namespace Ralrevex.CodeSiteLogging.Vcl.Design
{
    /// <summary>
    /// Component editor that adds one context verb and routes it to TCSDestinationEditDlg, copying
    /// the component's AsString into the dialog and back.
    /// </summary>
    [TUnitName("Ralrevex.CodeSiteLogging.Vcl.Design.CSDestinationEditor")]
    public class TCSDestinationEditor : Borland.Vcl.Design.TComponentEditor
    {
        /// <summary>
        /// Must stay in step with GetVerb and ExecuteVerb, which act only on index 0.
        /// </summary>
        public override int GetVerbCount()
        {
            return 1;
        }

        /// <summary>
        /// Index 0 yields the menu text Edit...; any other index yields an empty string.
        /// </summary>
        public override string GetVerb(int Index)
        {
            string Result;
            Result = "";
            if (Index == 0) Result = "Edit...";
            return Result;
        }

        /// <summary>
        /// Indexes other than 0 do nothing.
        /// </summary>
        public override void ExecuteVerb(int Index)
        {
            if (Index == 0)
            {
                // The dialog is owned by Application but is still freed explicitly in the finally
                // block, so it is released even if loading the details or showing it throws.
                TCSDestinationEditDlg Dlg = new TCSDestinationEditDlg(Borland.Vcl.Units.Forms.Application);
                try
                {
                    // Prefixes the dialog's own caption with Owner.Name plus a dot when the
                    // component has an owner, then the component name; for example an owner Form1
                    // and component CodeSite1 give Form1.CodeSite1 followed by the existing
                    // caption, and with no owner only CodeSite1 is prefixed.
                    Dlg.Caption = string.Concat(Borland.Vcl.TComponentHelper.get_Owner(Component) != null ? Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Component)) + "." : "", Borland.Vcl.TComponentHelper.get_Name(Component), Dlg.Caption);
                    // Assigning DestinationDetails both fills the preview and parses it into the
                    // controls through UpdateControls, so the dialog opens showing the current
                    // configuration.
                    Dlg.DestinationDetails = (Component as TCodeSiteDestination).AsString;
                    // Any result other than OK leaves the component untouched.
                    if (Dlg.ShowModal() == Borland.Vcl.Units.Controls.mrOk)
                    {
                        (Component as TCodeSiteDestination).AsString = Dlg.DestinationDetails;
                        // Tells the designer that the component changed after its AsString was
                        // replaced.
                        Designer.Modified();
                    }
                }
                finally
                {
                    Dlg.Free();
                }
            }
        }

        /// <summary>
        /// Passes the edited component and its designer straight to the base editor; Component and
        /// Designer used above come from there.
        /// </summary>
        public TCSDestinationEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
    }

    /// <summary>
    /// Modal form that edits a destination string either as raw text in the preview memo or through
    /// one tab of controls per destination kind, keeping the two in step with UpdateDestDetails and
    /// UpdateControls.
    /// </summary>
    [TUnitName("Ralrevex.CodeSiteLogging.Vcl.Design.CSDestinationEditor")]
    public class TCSDestinationEditDlg : Borland.Vcl.TForm
    {
        /// <summary>
        /// Page control with one tab per destination kind; FormCreate makes the Viewer tab the
        /// starting page.
        /// </summary>
        public TPageControl PgcDetails;
        public TTabSheet tabViewer;
        public TTabSheet tabFile;
        public TTabSheet tabTCP;
        public TTabSheet tabUDP;
        public TTabSheet tabHTTP;
        public TTabSheet tabAlias;
        public TLabel lblPreview;
        public TButton BtnClear;
        public TButton BtnOK;
        public TButton BtnCancel;
        public TPanel Panel1;
        /// <summary>
        /// The dialog's single copy of the destination string: UpdateDestDetails writes it,
        /// UpdateControls reads it, and DestinationDetails exposes it to the editor.
        /// </summary>
        public TMemo edtPreview;
        public TLabel lblTCPHost;
        public TLabel lblTCPRemoteDestDetails;
        public TLabel lblTCPPort;
        public TLabel CSLabel4;
        public TLabel lblTCPDefPort;
        public TCheckBox chkTCP;
        public TEdit edtTCPHost;
        public TEdit edtTCPRemoteDestDetails;
        public TLabel CSLabel3;
        public TLabel lblPath;
        public TLabel lblMaxSize;
        public TLabel lblMaxParts;
        public TLabel lblMaxPartsNote;
        public TLabel lblMaxSizeKb;
        public TCheckBox chkFile;
        public TEdit edtPath;
        public TCheckBox chkLogByDate;
        public TEdit edtMaxSize;
        public TEdit edtMaxParts;
        /// <summary>
        /// The numeric settings are taken from the spinners' Position, not from the paired edit
        /// text, both when building the string and when loading it.
        /// </summary>
        public TUpDown spnMaxSize;
        public TUpDown spnMaxParts;
        public TLabel CSLabel2;
        public TLabel CSLabel1;
        public TCheckBox chkViewer;
        public TLabel lblUDPHost;
        public TLabel lblUDPRemoteDestDetails;
        public TLabel lblUDPPort;
        public TLabel CSLabel5;
        public TLabel lblUDPDefPort;
        public TCheckBox chkUDP;
        public TEdit edtUDPHost;
        public TEdit edtUDPRemoteDestDetails;
        public TLabel lblHttpAlias;
        public TLabel lblHttpProxyServer;
        public TLabel lblHttpProxyPort;
        public TLabel lblHttpProxyPassword;
        public TLabel lblHttpProxyUsername;
        public TLabel lblHttpURL;
        public TLabel CSLabel6;
        public TLabel lblHttpProxyInfo;
        public TCheckBox chkHTTP;
        public TEdit edtHttpURL;
        public TEdit edtHttpAlias;
        public TEdit edtHttpProxyServer;
        public TEdit edtHttpProxyUsername;
        public TEdit edtHttpProxyPassword;
        public TLabel lblAliasName;
        public TLabel CSLabel7;
        public TCheckBox chkAlias;
        public TEdit edtAliasName;
        public TEdit edtTCPPort;
        /// <summary>
        /// The TCP and UDP port spinners are compared with the library's default ports, and a port
        /// equal to its default is left out of the built string.
        /// </summary>
        public TUpDown spnTCPPort;
        public TEdit edtUDPPort;
        public TUpDown spnUDPPort;
        public TEdit edtHttpProxyPort;
        public TUpDown spnHttpProxyPort;
        public TButton BtnCopy;
        public TLabel lblLogByDateNote;
        public TEdit edtLogByDateFormat;

        /// <summary>
        /// The Viewer destination has no settings, so its check box only rebuilds the preview.
        /// </summary>
        public void chkViewerClick(object Sender)
        {
            UpdateDestDetails();
        }

        /// <summary>
        /// Enables or disables the File settings to match the check box, then rebuilds the preview
        /// so the File entry appears or disappears.
        /// </summary>
        public void chkFileClick(object Sender)
        {
            lblPath.Enabled = chkFile.Checked;
            edtPath.Enabled = chkFile.Checked;
            lblMaxSize.Enabled = chkFile.Checked;
            edtMaxSize.Enabled = chkFile.Checked;
            spnMaxSize.Enabled = chkFile.Checked;
            lblMaxSizeKb.Enabled = chkFile.Checked;
            lblMaxParts.Enabled = chkFile.Checked;
            edtMaxParts.Enabled = chkFile.Checked;
            spnMaxParts.Enabled = chkFile.Checked;
            chkLogByDate.Enabled = chkFile.Checked;
            lblLogByDateNote.Enabled = chkFile.Checked;
            UpdateDestDetails();
        }

        /// <summary>
        /// Each change handler rebuilds the whole preview from all controls rather than patching
        /// it, so a single edit regenerates every destination entry.
        /// </summary>
        public void edtPathChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void chkLogByDateClick(object Sender)
        {
            UpdateDestDetails();
        }

        /// <summary>
        /// Same pattern as chkFileClick for the TCP host, port and remote-details controls.
        /// </summary>
        public void chkTCPClick(object Sender)
        {
            lblTCPHost.Enabled = chkTCP.Checked;
            edtTCPHost.Enabled = chkTCP.Checked;
            lblTCPPort.Enabled = chkTCP.Checked;
            edtTCPPort.Enabled = chkTCP.Checked;
            spnTCPPort.Enabled = chkTCP.Checked;
            lblTCPDefPort.Enabled = chkTCP.Checked;
            lblTCPRemoteDestDetails.Enabled = chkTCP.Checked;
            edtTCPRemoteDestDetails.Enabled = chkTCP.Checked;
            UpdateDestDetails();
        }

        public void edtTCPHostChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtTCPRemoteDestDetailsChange(object Sender)
        {
            UpdateDestDetails();
        }

        /// <summary>
        /// Same pattern as chkTCPClick, applied to the UDP controls.
        /// </summary>
        public void chkUDPClick(object Sender)
        {
            lblUDPHost.Enabled = chkUDP.Checked;
            edtUDPHost.Enabled = chkUDP.Checked;
            lblUDPPort.Enabled = chkUDP.Checked;
            edtUDPPort.Enabled = chkUDP.Checked;
            spnUDPPort.Enabled = chkUDP.Checked;
            lblUDPDefPort.Enabled = chkUDP.Checked;
            lblUDPRemoteDestDetails.Enabled = chkUDP.Checked;
            edtUDPRemoteDestDetails.Enabled = chkUDP.Checked;
            UpdateDestDetails();
        }

        public void edtUDPHostChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtUDPRemoteDestDetailsChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtUDPPortChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtTCPPortChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtMaxSizeChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtMaxPartsChange(object Sender)
        {
            UpdateDestDetails();
        }

        /// <summary>
        /// Enables or disables the URL, alias and all proxy controls together, then rebuilds the
        /// preview.
        /// </summary>
        public void chkHTTPClick(object Sender)
        {
            lblHttpURL.Enabled = chkHTTP.Checked;
            edtHttpURL.Enabled = chkHTTP.Checked;
            lblHttpAlias.Enabled = chkHTTP.Checked;
            edtHttpAlias.Enabled = chkHTTP.Checked;
            lblHttpProxyInfo.Enabled = chkHTTP.Checked;
            lblHttpProxyServer.Enabled = chkHTTP.Checked;
            edtHttpProxyServer.Enabled = chkHTTP.Checked;
            lblHttpProxyPort.Enabled = chkHTTP.Checked;
            edtHttpProxyPort.Enabled = chkHTTP.Checked;
            spnHttpProxyPort.Enabled = chkHTTP.Checked;
            lblHttpProxyUsername.Enabled = chkHTTP.Checked;
            edtHttpProxyUsername.Enabled = chkHTTP.Checked;
            lblHttpProxyPassword.Enabled = chkHTTP.Checked;
            edtHttpProxyPassword.Enabled = chkHTTP.Checked;
            UpdateDestDetails();
        }

        public void edtHttpURLChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtHttpAliasChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtHttpProxyServerChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtHttpProxyPortChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtHttpProxyUsernameChange(object Sender)
        {
            UpdateDestDetails();
        }

        public void edtHttpProxyPasswordChange(object Sender)
        {
            UpdateDestDetails();
        }

        /// <summary>
        /// The Alias destination has only a name, so just its label and edit follow the check box.
        /// </summary>
        public void chkAliasClick(object Sender)
        {
            lblAliasName.Enabled = chkAlias.Checked;
            edtAliasName.Enabled = chkAlias.Checked;
            UpdateDestDetails();
        }

        public void edtAliasNameChange(object Sender)
        {
            UpdateDestDetails();
        }

        /// <summary>
        /// Resets only the check boxes; text and spinner values stay in place, so checking a
        /// destination again brings back its earlier settings.
        /// </summary>
        public void BtnClearClick(object Sender)
        {
            chkViewer.Checked = false;
            chkFile.Checked = false;
            chkTCP.Checked = false;
            chkUDP.Checked = false;
            chkHTTP.Checked = false;
            chkAlias.Checked = false;
        }

        /// <summary>
        /// Starts the dialog on the Viewer tab regardless of which destinations the loaded string
        /// contains.
        /// </summary>
        public void FormCreate(object Sender)
        {
            PgcDetails.ActivePage = tabViewer;
        }

        /// <summary>
        /// Copies the whole preview, not just any current selection, to the clipboard.
        /// </summary>
        public void BtnCopyClick(object Sender)
        {
            edtPreview.SelectAll();
            edtPreview.CopyToClipboard();
        }

        public void edtLogByDateFormatChange(object Sender)
        {
            UpdateDestDetails();
        }

        /// <summary>
        /// Builds the destination string from the controls in a fixed order, Viewer, File, TCP,
        /// UDP, HTTP, Alias, skipping unchecked kinds, and writes it to the preview. For example,
        /// Viewer checked plus File with path app.log, MaxSize 100 and LogByDate unchecked gives
        /// Viewer,File[Path=app.log;MaxSize=100]. With nothing checked the preview becomes empty.
        /// </summary>
        internal void UpdateDestDetails()
        {
            string Options;
            string DestDetail = "";
            // Viewer carries no options, so it is emitted as the bare word and, when checked,
            // always comes first.
            if (chkViewer.Checked)
            {
                DestDetail = "Viewer";
            }

            if (chkFile.Checked)
            {
                Options = "";
                // An empty path still produces a File entry; File[Path=??] marks the missing
                // required value in the preview instead of dropping the destination.
                if (edtPath.Text != "")
                {
                    Options = "[Path=" + edtPath.Text;
                    // MaxParts is written only inside the MaxSize branch: MaxSize 100 with
                    // MaxParts 5 gives ;MaxSize=100;MaxParts=5, while MaxSize 0 with MaxParts 5
                    // writes neither.
                    if (spnMaxSize.Position > 0)
                    {
                        Options = Options + ";MaxSize=" + Borland.Vcl.Units.SysUtils.IntToStr(spnMaxSize.Position);
                        if (spnMaxParts.Position > 0)
                        {
                            Options = Options + ";MaxParts=" + Borland.Vcl.Units.SysUtils.IntToStr(spnMaxParts.Position);
                        }
                    }
                    // LogByDateFormat is written only when LogByDate is checked and the format
                    // text is non-empty.
                    if (chkLogByDate.Checked)
                    {
                        Options = Options + ";LogByDate=true";
                        if (edtLogByDateFormat.Text != "")
                        {
                            Options = Options + ";LogByDateFormat=" + edtLogByDateFormat.Text;
                        }
                    }
                    Options = Options + "]";
                }
                else
                {
                    Options = "[Path=??]";
                }
                // AppendDestination adds the comma only when something precedes this entry.
                DestDetail = AppendDestination(DestDetail, "File" + Options);
            }

            if (chkTCP.Checked)
            {
                Options = "";
                if (edtTCPHost.Text != "")
                {
                    Options = "[Host=" + edtTCPHost.Text;
                    // Only a non-default port is written, so a spinner left at the default gives
                    // TCP[Host=h] while 5000 gives TCP[Host=h;Port=5000].
                    if (spnTCPPort.Position != Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteGlobal.DEFAULT_TCP_PORT)
                    {
                        Options = Options + ";Port=" + Borland.Vcl.Units.SysUtils.IntToStr(spnTCPPort.Position);
                    }
                    // The remote details text is copied as is; if it holds a bracketed destination
                    // string, UpdateControls keeps it whole by counting brackets.
                    if (edtTCPRemoteDestDetails.Text != "")
                    {
                        Options = Options + ";RemoteDestinationDetails=" + edtTCPRemoteDestDetails.Text;
                    }
                    Options = Options + "]";
                }
                else
                {
                    // As with File, a missing host becomes ?? rather than removing the TCP entry.
                    Options = "[Host=??]";
                }
                DestDetail = AppendDestination(DestDetail, "TCP" + Options);
            }

            if (chkUDP.Checked)
            {
                Options = "";
                if (edtUDPHost.Text != "")
                {
                    Options = "[Host=" + edtUDPHost.Text;
                    // Same default-port rule as TCP, against the UDP default.
                    if (spnUDPPort.Position != Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteGlobal.DEFAULT_UDP_PORT)
                    {
                        Options = Options + ";Port=" + Borland.Vcl.Units.SysUtils.IntToStr(spnUDPPort.Position);
                    }
                    if (edtUDPRemoteDestDetails.Text != "")
                    {
                        Options = Options + ";RemoteDestinationDetails=" + edtUDPRemoteDestDetails.Text;
                    }
                    Options = Options + "]";
                }
                else
                {
                    Options = "[Host=??]";
                }
                DestDetail = AppendDestination(DestDetail, "UDP" + Options);
            }

            if (chkHTTP.Checked)
            {
                Options = "";
                // URL is the required value for HTTP; an empty URL gives HTTP[URL=??] and ignores
                // every other HTTP field.
                if (edtHttpURL.Text != "")
                {
                    Options = "[URL=" + edtHttpURL.Text;
                    if (edtHttpAlias.Text != "")
                    {
                        Options = Options + ";Alias=" + edtHttpAlias.Text;
                    }
                    // Proxy port, username and password are emitted only when a proxy server is
                    // given, and the port is written even when its spinner is 0.
                    if (edtHttpProxyServer.Text != "")
                    {
                        Options = Options + ";ProxyServer=" + edtHttpProxyServer.Text;
                        Options = Options + ";ProxyPort=" + Borland.Vcl.Units.SysUtils.IntToStr(spnHttpProxyPort.Position);
                        if (edtHttpProxyUsername.Text != "")
                        {
                            Options = Options + ";ProxyUsername=" + edtHttpProxyUsername.Text;
                        }
                        if (edtHttpProxyPassword.Text != "")
                        {
                            Options = Options + ";ProxyPassword=" + edtHttpProxyPassword.Text;
                        }
                    }
                    Options = Options + "]";
                }
                else
                {
                    Options = "[URL=??]";
                }
                DestDetail = AppendDestination(DestDetail, "HTTP" + Options);
            }

            if (chkAlias.Checked)
            {
                Options = "";
                if (edtAliasName.Text != "")
                {
                    // The alias name is the only Alias option, so the closing bracket is added in
                    // the same step.
                    Options = "[Name=" + edtAliasName.Text + "]";
                }
                else
                {
                    Options = "[Name=??]";
                }
                DestDetail = AppendDestination(DestDetail, "Alias" + Options);
            }

            // Writing the memo here does not parse anything back; only SetDestinationDetails runs
            // UpdateControls.
            edtPreview.Text = DestDetail;
        }

        /// <summary>
        /// Parses the preview text into the controls: each destination's name picks a branch and
        /// its Name=Value options set the matching edits, spinners and check box. Unknown
        /// destination names and unknown option names are ignored. Empty text leaves every
        /// destination unchecked.
        /// </summary>
        internal void UpdateControls()
        {
            int SemicolonPos;
            int BracketCount;
            string CurDetail = "";
            string Options = "";
            string DestName;
            TStringList OptionList;
            bool FViewer = false;
            bool FFile = false;
            bool FTCP = false;
            bool FUDP = false;
            bool FHTTP = false;
            bool FAlias = false;

            // Works on a local copy because ExtractNextDestination consumes the string it is given
            // by reference.
            CurDetail = edtPreview.Text;
            OptionList = new TStringList();
            try
            {
                do
                {
                    // Each pass removes one destination from CurDetail, returns its trimmed name
                    // and puts the text inside its outer brackets into Options.
                    DestName = ExtractNextDestination(ref CurDetail, ref Options);
                    // The added semicolon makes the last option end with a separator like the
                    // others, so the splitting loop below needs no end-of-string case.
                    Options = Options + ";";
                    // Empty names, as from an empty preview or two adjacent commas, are skipped
                    // without touching the controls.
                    if (DestName != null && DestName.Length > 0)
                    {
                        // The list is reused across destinations, so it is cleared before each
                        // one's options are added.
                        OptionList.Clear();
                        do
                        {
                            // Finds the first semicolon outside nested brackets; a value such as
                            // RemoteDestinationDetails=File[Path=p;MaxSize=1] keeps its inner
                            // semicolon because BracketCount is above zero there.
                            SemicolonPos = 1;
                            BracketCount = 0;
                            while (SemicolonPos < Options.Length && (Options[SemicolonPos - 1] != ';' || BracketCount > 0)) {
                                SemicolonPos++;
                                if (Options[SemicolonPos - 1] == '[') BracketCount++; else if (Options[SemicolonPos - 1] == ']') BracketCount--;
                            }
                            // Splits at the found semicolon: Path=a;MaxSize=100; yields Path=a and
                            // leaves MaxSize=100;, which the next pass turns into MaxSize=100 and
                            // an empty rest that ends the loop. Options of just ; add one empty
                            // entry, which no branch matches.
                            if (SemicolonPos > 0)
                            {
                                OptionList.Add(Borland.Vcl.Units.SysUtils.Trim(Options.Substring(0, SemicolonPos - 1)));
                                Options = Borland.Vcl.Units.SysUtils.Trim(Options.Substring(SemicolonPos));
                            }
                        } while (Options != null && Options.Length != 0);

                        // CompareText ignores case, so viewer or FILE select the same branches as
                        // the built names.
                        if (Borland.Vcl.Units.SysUtils.CompareText(DestName, "Viewer") == 0)
                        {
                            FViewer = true;
                        }
                        else if (Borland.Vcl.Units.SysUtils.CompareText(DestName, "File") == 0)
                        {
                            FFile = true;
                            for(int i = 0; i <= OptionList.Count-1; i++) {
                                string OptionName;
                                string OptionValue;
                                // Each list entry is read as Name=Value by the string list; the
                                // value is looked up again by name and trimmed, so spaces around
                                // the equals sign do not matter.
                                OptionName = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Names(i));
                                OptionValue = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Values(OptionName));
                                if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "Path") == 0)
                                {
                                    edtPath.Text = OptionValue;
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "MaxSize") == 0)
                                {
                                    // StrToInt raises on non-numeric text, which leaves this
                                    // method through the finally block; the cast to short wraps
                                    // large numbers, so 70000 becomes 4464.
                                    spnMaxSize.Position = (short)Borland.Vcl.Units.SysUtils.StrToInt(OptionValue);
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "MaxParts") == 0)
                                {
                                    spnMaxParts.Position = (short)Borland.Vcl.Units.SysUtils.StrToInt(OptionValue);
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "LogByDate") == 0)
                                {
                                    // Only the text true, in any case, checks LogByDate; any other
                                    // value unchecks it.
                                    chkLogByDate.Checked = Borland.Vcl.Units.SysUtils.UpperCase(OptionValue) == "TRUE";
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "LogByDateFormat") == 0)
                                {
                                    edtLogByDateFormat.Text = OptionValue;
                                }

                            }
                        }
                        else if (Borland.Vcl.Units.SysUtils.CompareText(DestName, "TCP") == 0)
                        {
                            FTCP = true;
                            for(int i = 0; i <= OptionList.Count-1; i++) {
                                string OptionName;
                                string OptionValue;
                                OptionName = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Names(i));
                                OptionValue = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Values(OptionName));
                                if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "Host") == 0)
                                {
                                    edtTCPHost.Text = OptionValue;
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "Port") == 0)
                                {
                                    // Same conversion and short cast as MaxSize; a port absent
                                    // from the text leaves the spinner as it was.
                                    spnTCPPort.Position = (short)Borland.Vcl.Units.SysUtils.StrToInt(OptionValue);
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "RemoteDestinationDetails") == 0)
                                {
                                    edtTCPRemoteDestDetails.Text = OptionValue;
                                }

                            }
                        }
                        else if (Borland.Vcl.Units.SysUtils.CompareText(DestName, "UDP") == 0)
                        {
                            FUDP = true;
                            for(int i = 0; i <= OptionList.Count-1; i++) {
                                string OptionName;
                                string OptionValue;
                                OptionName = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Names(i));
                                OptionValue = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Values(OptionName));
                                if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "Host") == 0)
                                {
                                    edtUDPHost.Text = OptionValue;
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "Port") == 0)
                                {
                                    spnUDPPort.Position = (short)Borland.Vcl.Units.SysUtils.StrToInt(OptionValue);
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "RemoteDestinationDetails") == 0)
                                {
                                    edtUDPRemoteDestDetails.Text = OptionValue;
                                }

                            }
                        }
                        else if (Borland.Vcl.Units.SysUtils.CompareText(DestName, "HTTP") == 0)
                        {
                            FHTTP = true;
                            for(int i = 0; i <= OptionList.Count-1; i++) {
                                string OptionName;
                                string OptionValue;
                                OptionName = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Names(i));
                                OptionValue = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Values(OptionName));
                                if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "URL") == 0)
                                {
                                    edtHttpURL.Text = OptionValue;
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "Alias") == 0)
                                {
                                    edtHttpAlias.Text = OptionValue;
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "ProxyServer") == 0)
                                {
                                    edtHttpProxyServer.Text = OptionValue;
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "ProxyPort") == 0)
                                {
                                    spnHttpProxyPort.Position = (short)Borland.Vcl.Units.SysUtils.StrToInt(OptionValue);
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "ProxyUsername") == 0)
                                {
                                    edtHttpProxyUsername.Text = OptionValue;
                                }
                                else if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "ProxyPassword") == 0)
                                {
                                    edtHttpProxyPassword.Text = OptionValue;
                                }

                            }
                        }
                        else if (Borland.Vcl.Units.SysUtils.CompareText(DestName, "Alias") == 0)
                        {
                            FAlias = true;
                            for(int i = 0; i <= OptionList.Count-1; i++) {
                                string OptionName;
                                string OptionValue;
                                OptionName = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Names(i));
                                OptionValue = Borland.Vcl.Units.SysUtils.Trim(OptionList.get_Values(OptionName));
                                if (Borland.Vcl.Units.SysUtils.CompareText(OptionName, "Name") == 0)
                                {
                                    edtAliasName.Text = OptionValue;
                                }

                            }
                        }
                    }
                } while (CurDetail != null && CurDetail.Length != 0);
            }
            finally
            {
                // Frees the option list even when a conversion above throws.
                OptionList.Free();
            }

            // Check boxes are set only after all parsing, so every destination missing from the
            // text ends unchecked, while the settings of those missing destinations keep whatever
            // the controls already held.
            chkViewer.Checked = FViewer;
            chkFile.Checked = FFile;
            chkTCP.Checked = FTCP;
            chkUDP.Checked = FUDP;
            chkHTTP.Checked = FHTTP;
            chkAlias.Checked = FAlias;
        }

        /// <summary>
        /// Removes the first top-level destination from DestDetails and returns its name, with
        /// Options set to the text inside its outer brackets. For File[Path=a],Viewer it returns
        /// File, sets Options to Path=a and leaves Viewer in DestDetails. Commas inside brackets do
        /// not split, so nested destination strings stay in one piece.
        /// </summary>
        internal string ExtractNextDestination(ref string DestDetails, ref string Options)
        {
            int x;
            int BracketCount;
            string S;
            S = "";
            Options = "";
            x = 1;
            BracketCount = 0;
            // Stops at the end of the string or at a comma seen while no bracket is open; a null
            // string skips the loop and yields an empty name.
            while ((x <= (DestDetails == null ? 0 : DestDetails.Length)) && (DestDetails[x - 1] != ',' || BracketCount > 0))
            {
                // The count changes before the character is classified, so the opening bracket
                // lands in Options while the matching outer closing bracket lands in S; inner
                // brackets stay in Options because the count is still above zero.
                if (DestDetails[x - 1] == ']') BracketCount--; else if (DestDetails[x - 1] == '[') BracketCount++;
                if (BracketCount > 0) Options = Options + char.ToString(DestDetails[x - 1]);else S = S + char.ToString(DestDetails[x - 1]);
                x++;
            }
            // Drops the consumed part and the comma after it; when the scan reached the end, or
            // the comma is the last character, the remainder becomes empty, which ends the loop in
            // UpdateControls.
            DestDetails = (DestDetails != null && x < DestDetails.Length) ? DestDetails.Substring(x) : "";
            // Removes the opening bracket collected first; a destination without brackets leaves
            // Options empty.
            Options = Options.Length > 1 ? Options.Substring(1) : "";
            if (S.Length > 0)
            {
                // Removes the outer closing bracket that the scan appended to the name, turning
                // File] into File.
                if (S[S.Length-1] == ']') S = S.Substring(0, S.Length-1);
            }
            // Trimming lets spaces after commas, as in Viewer, File[...], still match the names.
            S = Borland.Vcl.Units.SysUtils.Trim(S);
            return S;
        }

        /// <summary>
        /// Returns the preview text as it stands, whether typed into the memo or built by
        /// UpdateDestDetails.
        /// </summary>
        protected internal string GetDestinationDetails()
        {
            return edtPreview.Text;
        }

        /// <summary>
        /// Sets the text first because UpdateControls parses the memo rather than the argument.
        /// </summary>
        protected internal void SetDestinationDetails(string Value)
        {
            edtPreview.Text = Value;
            UpdateControls();
        }

        /// <summary>
        /// Hidden from property browsing; it is meant to be set from code, as TCSDestinationEditor
        /// does before showing the dialog.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string DestinationDetails
        {
            get
            {
                return GetDestinationDetails();
            }

            set {
                SetDestinationDetails(value);
            }

        }

        /// <summary>
        /// The owner passed in takes part in component ownership; TCSDestinationEditor passes
        /// Application and frees the dialog itself.
        /// </summary>
        public TCSDestinationEditDlg(System.ComponentModel.Component AOwner) : base(AOwner)
        {
        }

        /// <summary>
        /// Joins destination entries with a comma, adding none before the first: an empty S1 with
        /// Viewer gives Viewer, and Viewer with File[Path=a] gives Viewer,File[Path=a].
        /// </summary>
        static string AppendDestination(string S1, string S2)
        {
            string Result;
            if (S1 == "") {
                Result = S2;
            }
            else {
                Result = S1 + "," + S2;
            }
            return Result;
        }
    }
}
