/*
 * Turns application data of many kinds into text messages and hands each one to a connection for
 * delivery to a log viewer; a few calls write to the Windows event log instead. Every public Send,
 * Write and Enter/Exit overload checks both the logger's own Enabled flag and the manager's global
 * flag, turns its argument into a message line plus optional detail lines, and ends in
 * SendCodeSiteMsgDetails. That method runs the optional OnSendMsg hook, clips the header fields,
 * picks the logger's own connection or the manager's default one, and switches the logger off when
 * the send returns zero. Category, colours, date format, checkpoint counter and connection are
 * per-instance state; the rest of the class forwards component and persistence plumbing to VCL
 * helper classes.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging;
namespace Ralrevex.CodeSiteLogging.Vcl {
    // (unit name) CodeSiteLogging
    [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
    public partial class TCodeSiteLogger : System.ComponentModel.Component, IDisposable, IComponentHooks, IPersistent {
        /// <summary>
        /// Reader for a property that streams may contain but this class does not publish. It
        /// creates a destination component owned by this logger's owner, names it through
        /// GetNewComponentName with the CSDestination prefix, loads its settings from the streamed
        /// string, and assigns it through Destination. Going through the property means
        /// SetDestination also registers for the destination's free notification.
        /// </summary>
        internal void ReadDestinationDetails(TReader Reader) {
            TCodeSiteDestination NewDestination = new TCodeSiteDestination(TComponentHelper.get_Owner(this));
            NewDestination.Name = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging.GetNewComponentName(TComponentHelper.get_Owner(this), "CSDestination", false);
            NewDestination.AsString = Reader.ReadString();
            Destination = NewDestination;
        }
        
        /// <summary>
        /// Reads and discards a string value; the reader must move past the value, or the next
        /// property in the stream would be read from the wrong place.
        /// </summary>
        internal void ReadOldStringProperty(TReader Reader) {
            Reader.ReadString();
        }
        
        /// <summary>
        /// Integer counterpart of the discarding reader above, used for an integer property that is
        /// accepted on load but not kept.
        /// </summary>
        internal void ReadOldIntegerProperty(TReader Reader) {
            Reader.ReadInteger();
        }
        
        /// <summary>
        /// Adds four extra properties on top of the normal component ones. Each gets a reader, a
        /// null writer and HasData false, so streams that carry them load without error, but the
        /// properties are never written back when the component is saved.
        /// </summary>
        protected internal virtual void DefineProperties(TFiler Filer) {
            TComponentHelper.DefineProperties(this, Filer);
            Filer.DefineProperty("DestinationDetails", new TReaderProc(ReadDestinationDetails), (TWriterProc)null, false);
            Filer.DefineProperty("HexNumPrefix", new TReaderProc(ReadOldStringProperty), (TWriterProc)null, false);
            Filer.DefineProperty("HexViewWidth", new TReaderProc(ReadOldIntegerProperty), (TWriterProc)null, false);
            Filer.DefineProperty("QuoteChar", new TReaderProc(ReadOldStringProperty), (TWriterProc)null, false);
        }
        /// <summary>
        /// Interface hook called by the streaming system; it forwards to the virtual method so that
        /// overrides in subclasses take effect.
        /// </summary>
        void IPersistent.DefineProperties(TFiler Filer) {
            DefineProperties(Filer);
        }
        
        /// <summary>
        /// Runs the standard notification handling first. When the component being removed is the
        /// current destination, it drops the reference, so the logger never keeps a destination
        /// that has been freed. Insertions and other components are ignored.
        /// </summary>
        protected internal virtual void Notification(System.ComponentModel.Component AComponent, TOperation Operation) {
            TComponentHelper.Notification(this, AComponent, Operation);
            if (Operation == TOperation.opRemove && Equals(AComponent, FDestination)) {
                SetDestination(null);
            }
        }
        void IComponentHooks.Notification(System.ComponentModel.Component AComponent, TOperation Operation) {
            Notification(AComponent, Operation);
        }
        
        /// <summary>
        /// Maps an inspector kind to the message type number the viewer receives. itCustom passes
        /// the caller's own number through unchanged, and any kind not listed falls to 21. For
        /// example, itStockTable yields 38 whatever CustomMsgType holds.
        /// </summary>
        protected internal int InspectorTypeToMsgType(TCodeSiteInspectorType InspectorType, int CustomMsgType) {
            int Result = 0;
            switch (InspectorType) {
                case TCodeSiteInspectorType.itStockProperties: {
                    Result = csmCustomProperties;
                }
                break;
                case TCodeSiteInspectorType.itStockTable: {
                    Result = csmCustomTable;
                }
                break;
                case TCodeSiteInspectorType.itStockHierarchy: {
                    Result = csmCustomHierarchy;
                }
                break;
                case TCodeSiteInspectorType.itCustom: {
                    Result = CustomMsgType;
                }
                break;
                default: {
                    Result = csmCustomText;
                }
                break;
            }
            return Result;
        }
        
        /// <summary>
        /// Makes control characters visible by replacing every character below code 32 with a
        /// bracketed tag. Tab, line feed and carriage return get names; any other one gets its
        /// decimal code. A null or empty string gives an empty result. Example: 'a', tab, 'b', CR,
        /// LF, character 7 becomes a[TAB]b[CR][LF][#7]. Characters at 32 and above, non-ASCII ones
        /// included, pass through unchanged.
        /// </summary>
        protected internal string TranslateSpecialCharacters([In] string S) {
            string Result = "";
            int N = S?.Length ?? 0;
            for (int I = 0; I < N; I++) {
                int Code = S[I];
                if (Code >= 32) {
                    Result += S[I].ToString();
                }
                else {
                    switch (Code) {
                        case 9: {
                            Result += "[TAB]";
                        }
                        break;
                        case 10: {
                            Result += "[LF]";
                        }
                        break;
                        case 13: {
                            Result += "[CR]";
                        }
                        break;
                        default: {
                            Result += SysUtils.Format("[#%d]", new object[] { Code });
                        }
                        break;
                    }
                }
            }
            return Result;
        }
        
        /// <summary>
        /// Frees the logger's private connection, if any, and nulls the field. With FConnection
        /// null, every later send and CloseDispatcher goes through the manager's default
        /// connection.
        /// </summary>
        protected internal void StopUsingCurrentConnection() {
            if (FConnection != null) {
                FConnection.Free();
                FConnection = null;
            }
        }
        
        /// <summary>
        /// A repeat of the current value is ignored. For a new non-null destination, this asks that
        /// component for a free notification, which is what lets Notification clear FDestination
        /// when the destination is destroyed. Passing null simply forgets the reference.
        /// </summary>
        protected internal void SetDestination(TCodeSiteDestination Value) {
            if (!Equals(FDestination, Value)) {
                FDestination = Value;
                if (Value != null) {
                    Value.FreeNotification(this);
                }
            }
        }
        
        /// <summary>
        /// Gives the OnSendMsg handler a chance to see or swallow a message before it is sent.
        /// Returns true only when a handler is assigned and MsgType lies outside 90 to 99; messages
        /// in that band never reach the handler. Handled is passed by reference, so the caller's
        /// initial value stands unless the handler changes it.
        /// </summary>
        protected internal bool DoOnSendMsg(int MsgType, string Msg, string Details, [In] string TypeName, TTimeStamp TimeStamp, ref bool Handled) {
            bool Result = false;
            TCodeSiteMsgData MsgData = default(TCodeSiteMsgData);
            if (FOnSendMsg != null) {
                if (MsgType < csmDispatcherBase || MsgType >= csmReserved) {
                    MsgData.MsgType = MsgType;
                    MsgData.MsgText = Msg;
                    // The details text is split into a temporary string list for the handler. The
                    // list is freed in the finally block right after the handler returns, so a
                    // handler must copy any lines it wants to keep.
                    MsgData.Details = new TStringList();
                    MsgData.Details.Text = Details;
                    try {
                        MsgData.ProcessID = CodeSiteManager.ProcessID;
                        MsgData.ThreadName = CodeSiteManager.GetCurrentThreadName();
                        MsgData.ComputerName = CodeSiteManager.ComputerName;
                        MsgData.AppName = CodeSiteManager.AppName;
                        MsgData.TypeName = TypeName;
                        MsgData.Category = FCategory;
                        MsgData.CategoryColor = FCategoryColor;
                        MsgData.CategoryFontColor = FCategoryFontColor;
                        MsgData.TimeStamp = TimeStamp;
                        FOnSendMsg(this, MsgData, ref Handled);
                    }
                    finally {
                        MsgData.Details.Free();
                    }
                    Result = true;
                }
            }
            return Result;
        }
        
        /// <summary>
        /// Central send path that every other overload ends in. It takes one time stamp, offers the
        /// message to OnSendMsg, fills a message record with the text, details, process and thread
        /// facts and category colours, and passes it to a connection. The record is freed in the
        /// finally block, even on the early return taken when the handler consumed the message. A
        /// zero result sets Enabled to false, so every later call on this logger returns at its
        /// guard until Enabled is set again.
        /// </summary>
        protected internal virtual int SendCodeSiteMsgDetails(int MsgType, [In] string Msg, [In] string Details, [In] string TypeName) {
            TCodeSiteMessage Data = new TCodeSiteMessage();
            try {
                int Result = 0;
                TTimeStamp TimeStamp = CodeSiteManager.GetTimeStamp();
                // Starts as false, so a handler that leaves Handled alone lets the message reach the
                // viewer; the handler must set it true to swallow the message. When no
                // handler runs, this value is never consulted.
                bool Handled = false;
                if (DoOnSendMsg(MsgType, Msg, Details, TypeName, TimeStamp, ref Handled)) {
                    Result = 0;
                    if (Handled) {
                        return Result;
                    }
                }
                Data.MsgType = MsgType;
                // With the manager's encode option on, control characters in the main text become
                // bracketed tags; the details text is never translated.
                if (CodeSiteManager.EncodeNonvisibleCharacters) {
                    Data.MsgText = TranslateSpecialCharacters(Msg);
                }
                else {
                    Data.MsgText = Msg;
                }
                Data.Details = Details;
                // The same time stamp the handler saw is converted for the record, so both report
                // one instant.
                Data.TimeStamp = (DateTime)SysUtils.TimeStampToDateTime(TimeStamp);
                Data.TimeBias = CodeSiteManager.TimeBias;
                Data.ProcessID = CodeSiteManager.ProcessID;
                // CopyLeft cuts header fields to fixed widths: thread name to 25 characters,
                // application name, type name and category to 40, computer name to 15. A
                // 50-character category arrives as its first 40 characters, and null values become
                // empty strings.
                Data.ThreadName = CopyLeft(CodeSiteManager.GetCurrentThreadName(), Units.CodeSiteGlobal.MaxThreadNameLength);
                Data.AppName = CopyLeft(CodeSiteManager.AppName, Units.CodeSiteGlobal.MaxAppNameLength);
                Data.ComputerName = CopyLeft(CodeSiteManager.ComputerName, Units.CodeSiteGlobal.MaxComputerNameLength);
                Data.TypeName = CopyLeft(TypeName, Units.CodeSiteGlobal.MaxTypeNameLength);
                Data.Category = CopyLeft(FCategory, Units.CodeSiteGlobal.MaxCategoryLength);
                // Colours are repacked by ColorToRgbValue into a red-high layout before they go
                // into the record.
                Data.CategoryColor = ColorToRgbValue(FCategoryColor);
                Data.CategoryFontColor = ColorToRgbValue(FCategoryFontColor);
                TCodeSiteConnection Conn = null;
                // A private connection set by ConnectUsingCopyData or ConnectUsingTcp wins.
                // Otherwise the manager's shared default is used, so loggers without their own
                // connection share one channel.
                if (FConnection == null) {
                    Conn = CodeSiteManager.DefaultConnection;
                }
                else {
                    Conn = FConnection;
                }
                // FDispatchID and FDispatchIDDate are passed by reference, so the connection can
                // read and update this logger's dispatch state from one call to the next.
                Result = Conn.SendCodeSiteMessage(this, ref FDispatchID, ref FDispatchIDDate, Data);
                if (Result == 0) {
                    Enabled = false;
                }
                return Result;
            }
            finally {
                Data.Free();
            }
        }
        
        /// <summary>
        /// Single-line form of the central send, with an empty details string.
        /// </summary>
        protected internal void SendCodeSiteMsg(int MsgType, [In] string Msg, [In] string TypeName) {
            SendCodeSiteMsgDetails(MsgType, Msg, "", TypeName);
        }
        
        /// <summary>
        /// Lets an object that implements ICodeSiteCustomData format itself. It fills a detail
        /// list, chooses the message type from the object's inspector kind, clips the object's type
        /// name to 40 characters, and sends through SendMsgDetails, which applies the enabled
        /// checks again. A null argument sends nothing at all, not even an error.
        /// </summary>
        protected internal void SendCustomFormattedObject(string Msg, ICodeSiteCustomData CustomData) {
            if (CustomData != null) {
                TStringList Details = new TStringList();
                try {
                    CustomData.GetFormattedData(Details);
                    int MsgType = InspectorTypeToMsgType(CustomData.InspectorType(), CustomData.MsgType());
                    string TypeName = CopyLeft(CustomData.TypeName(), Units.CodeSiteGlobal.MaxTypeNameLength);
                    SendMsgDetails(MsgType, Msg, Details, TypeName);
                }
                finally {
                    Details.Free();
                }
            }
        }
        
        /// <summary>
        /// Produces a hex dump of the stream from its current position to the end, eight bytes per
        /// line. Each line holds an eight-digit hex offset, the bytes as two-digit hex, a bar, then
        /// the characters, with bytes below 32 shown as dots. The stream's starting position is
        /// restored afterwards, so callers can dump a stream and keep using it.
        /// </summary>
        protected internal void GetHexViewFromStream(TStream Stream, TStrings View) {
            byte[] Buffer = new byte[8];
            int Position = (int)Stream.Position;
            int Size = (int)Stream.Size;
            while (Stream.Position < Size) {
                int Count = 8;
                int PrefixLen = 0;
                // Lines are aligned to multiples of eight. When the current position is not
                // aligned, K is its offset within the row: the first K slots are skipped and only
                // 8 - K bytes are read. Example: starting at position 3 gives K = 3, so the line
                // is labelled 00000000, three blank hex cells are printed, and bytes 3 to 7 fill
                // the other five. After that first line the position is a multiple of eight and K
                // is 0.
                int K = (int)(Stream.Position % 8);
                if (K != 0) {
                    PrefixLen = K;
                    Count = 8 - K;
                    for (int J = 0; J < PrefixLen; J++) {
                        Buffer[J] = 32;
                    }
                }
                // The label is the aligned row start, computed before Read moves the position.
                string S = SysUtils.IntToHex(Stream.Position - PrefixLen, 8) + ": ";
                int BytesRead = Stream.Read(ref Buffer, PrefixLen, Count);
                for (int J = 0; J < PrefixLen; J++) {
                    S += "   ";
                }
                for (int J = 0; J < BytesRead; J++) {
                    S += ByteToHex(Buffer[J + PrefixLen]) + " ";
                }
                // A short last line is padded with blank three-character cells up to eight
                // columns, so the character part stays aligned. For example, 2 bytes read with
                // PrefixLen = 0 add six blank cells.
                for (int J = BytesRead + PrefixLen; J <= 7; J++) {
                    S += "   ";
                }
                S += " | ";
                for (int J = 0; J < PrefixLen; J++) {
                    S += " ";
                }
                for (int J = 0; J < BytesRead; J++) {
                    // Bytes of 32 and above are cast straight to char, so values above 127 appear
                    // as the characters with those code points.
                    if (Buffer[J + PrefixLen] < 32) {
                        S += ".";
                    }
                    else {
                        S += ((char)Buffer[J + PrefixLen]).ToString();
                    }
                }
                View.Add(S);
            }
            Stream.Position = Position;
        }
        
        /// <summary>
        /// Loads the stream's text into the list, replacing what the list held. Reading starts at
        /// the stream's current position, and unlike the hex dump the position is not restored
        /// afterwards.
        /// </summary>
        protected internal void GetTextFromStream(TStream Stream, TStrings View) {
            View.LoadFromStream(Stream);
        }
        
        /// <summary>
        /// Fills name=value lines from GlobalMemoryStatus. Memory load is a percentage; every size
        /// is divided by 1024 and formatted with the '#,#0' pattern, so it reads in kilobytes with
        /// the locale's thousands separator. Example: 8,589,934,592 total bytes prints as
        /// 8,388,608.
        /// </summary>
        protected internal void GetMemoryStatus(TStrings StatusList) {
            _MEMORYSTATUS MemStatus;
            Windows.GlobalMemoryStatus(out MemStatus);
            StatusList.Add("Memory Load=" + SysUtils.IntToStr(MemStatus.dwMemoryLoad) + "%");
            StatusList.Add("Total Physical Memory=" + SysUtils.FormatFloat("#,#0", (long)MemStatus.dwTotalPhys / 1024));
            StatusList.Add("Avail Physical Memory=" + SysUtils.FormatFloat("#,#0", (long)MemStatus.dwAvailPhys / 1024));
            StatusList.Add("Total Page File=" + SysUtils.FormatFloat("#,#0", (long)MemStatus.dwTotalPageFile / 1024));
            StatusList.Add("Avail Page File=" + SysUtils.FormatFloat("#,#0", (long)MemStatus.dwAvailPageFile / 1024));
            StatusList.Add("Total Virtual Memory=" + SysUtils.FormatFloat("#,#0", (long)MemStatus.dwTotalVirtual / 1024));
            StatusList.Add("Avail Virtual Memory=" + SysUtils.FormatFloat("#,#0", (long)MemStatus.dwAvailVirtual / 1024));
        }
        
        /// <summary>
        /// Builds a name=value list of operating system, machine, user and display facts. When
        /// GetVersionEx fails, the version strings stay null and their lines end right after the
        /// equals sign, so the list always has the same lines in the same order. Lines holding only
        /// '=' act as blank separators within the name=value format.
        /// </summary>
        protected internal void GetSystemInfo(TStrings InfoList) {
            int DPI = 0;
            int BPP = 0;
            _OSVERSIONINFO VerInfo = default(_OSVERSIONINFO);
            // The size field must be filled in before the call; the API reads it to know which
            // structure layout it was given.
            VerInfo.dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(_OSVERSIONINFO));
            string Major = null;
            string Minor = null;
            string OS = null;
            string Build = null;
            string CSDVersion = null;
            if (Windows.GetVersionEx(ref VerInfo) != (LongBool)0) {
                Major = SysUtils.IntToStr(VerInfo.dwMajorVersion);
                Minor = SysUtils.IntToStr(VerInfo.dwMinorVersion);
                // Platform id 1 is split by minor version (90 and up, 10 and up, below 10);
                // platform id 2 is split by major version and then minor version. Any other
                // platform id, or an id-2 major version not listed, leaves the platform name null.
                switch (VerInfo.dwPlatformId) {
                    case 1: {
                        if (VerInfo.dwMinorVersion >= 90) {
                            OS = "Windows ME";
                        }
                        else {
                            if (VerInfo.dwMinorVersion >= 10) {
                                OS = "Windows 98";
                            }
                            else {
                                OS = "Windows 95";
                            }
                        }
                    }
                    break;
                    case 2: {
                        if (VerInfo.dwMajorVersion == 3) {
                            OS = "Windows NT 3.51";
                        }
                        else {
                            if (VerInfo.dwMajorVersion == 4) {
                                OS = "Windows NT 4.0";
                            }
                            else {
                                if (VerInfo.dwMajorVersion == 5) {
                                    if (VerInfo.dwMinorVersion >= 2) {
                                        OS = "Windows 2003";
                                    }
                                    else {
                                        if (VerInfo.dwMinorVersion >= 1) {
                                            OS = "Windows XP";
                                        }
                                        else {
                                            OS = "Windows 2000";
                                        }
                                    }
                                }
                                else {
                                    if (VerInfo.dwMajorVersion == 6) {
                                        OS = "Longhorn";
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                Build = SysUtils.IntToStr(VerInfo.dwBuildNumber);
                CSDVersion = VerInfo.szCSDVersion;
            }
            InfoList.Add("Platform=" + OS);
            InfoList.Add("Major Version=" + Major);
            InfoList.Add("Minor Version=" + Minor);
            InfoList.Add("Build Number=" + Build);
            InfoList.Add("Other Info=" + CSDVersion);
            InfoList.Add("=");
            InfoList.Add("Computer Name=" + Environment.MachineName);
            InfoList.Add("User Name=" + Environment.UserName);
            InfoList.Add("=");
            // Screen width and height come from system metric indexes 0 and 1, as the line labels
            // say.
            InfoList.Add("Screen Width=" + SysUtils.IntToStr(Windows.GetSystemMetrics(0)));
            InfoList.Add("Screen Height=" + SysUtils.IntToStr(Windows.GetSystemMetrics(1)));
            // A whole-screen device context is borrowed for the pixel density and colour depth
            // queries and released in the finally block, even if adding a line throws.
            IntPtr DC = Windows.GetDC(IntPtr.Zero);
            try {
                DPI = Windows.GetDeviceCaps(DC, 90);
                InfoList.Add("Pixels Per Inch=" + SysUtils.IntToStr(DPI));
                // Only a density of exactly 96 is reported as small fonts; any other value, higher
                // or lower, reports False.
                if (DPI == 96) {
                    InfoList.Add("Small Fonts=True");
                }
                else {
                    InfoList.Add("Small Fonts=False");
                }
                BPP = Windows.GetDeviceCaps(DC, 12);
                string ColorDepth = null;
                // Only 8, 16, 24 and 32 bits per pixel get names; any other depth, such as 4 or
                // 15, reads Unknown.
                switch (BPP) {
                    case 8: {
                        ColorDepth = "256 Colors";
                    }
                    break;
                    case 16: {
                        ColorDepth = "High Color (16-bit)";
                    }
                    break;
                    case 24: {
                        ColorDepth = "True Color (24-bit)";
                    }
                    break;
                    case 32: {
                        ColorDepth = "True Color (32-bit)";
                    }
                    break;
                    default: {
                        ColorDepth = "Unknown";
                    }
                    break;
                }
                InfoList.Add("Color Depth=" + ColorDepth);
            }
            finally {
                Windows.ReleaseDC(IntPtr.Zero, DC);
            }
        }
        
        /// <summary>
        /// Writes one detail line per collection item in the form 'index - DisplayName|props',
        /// where props are the item's property pairs joined by semicolons through the list's
        /// DelimitedText. Example: item 0 with display name Col gives a line starting '0 - Col|'.
        /// The helper list is cleared before each item, so pairs never carry over from one item to
        /// the next.
        /// </summary>
        protected internal void GetCollectionItems(TCollection Collection, TStrings Details) {
            TCodeSiteStringList PropertyValues = new TCodeSiteStringList();
            PropertyValues.Delimiter = ';';
            try {
                for (int I = 0; I < Collection.Count; I++) {
                    PropertyValues.Clear();
                    GetPropertyValues(Collection.get_Items(I), PropertyValues);
                    Details.Add(SysUtils.Format("%d - %s|%s", new object[] { I, Collection.get_Items(I).DisplayName, PropertyValues.DelimitedText }));
                }
            }
            finally {
                PropertyValues.Free();
            }
        }
        
        /// <summary>
        /// Guard run before object sends. A null object produces an error message naming Msg and a
        /// false result, so the caller skips formatting; any non-null object passes.
        /// </summary>
        protected internal bool CheckObject([In] string Msg, [In] object Obj) {
            bool Result = false;
            if (Obj == null) {
                SendError("Send Data Error:  %s: Object is nil", new object[] { Msg });
            }
            else {
                Result = true;
            }
            return Result;
        }
        
        /// <summary>
        /// Sends the object's property list as detail lines with message type 4. The type name sent
        /// is the runtime class name reported by TObjectHelper.
        /// </summary>
        protected internal void SendObjectProperties([In] string Msg, object Obj, [In] string TypeName) {
            TStringList PropertyValues = new TStringList();
            try {
                GetPropertyValues(Obj, PropertyValues);
                SendMsgDetails(csmObject, Msg, PropertyValues, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
            }
            finally {
                PropertyValues.Free();
            }
        }
        
        /// <summary>
        /// Chooses how to render an object. Message types above 100 are treated as formatter ids
        /// and go to SendCustomData. Otherwise, an object supporting ICodeSiteCustomData formats
        /// itself, a boxed value type goes out on one line as 'Msg = value' through ToString, and
        /// any other object is sent as its property list. A null object only produces the
        /// CheckObject error.
        /// </summary>
        protected internal void SendCodeSiteMsgObject(int MsgType, [In] string Msg, [In] object Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (CheckObject(Msg, Obj)) {
                // Exactly 100 does not take the formatter branch; only values above it do.
                if (MsgType > csmReserved) {
                    object Data = Obj;
                    SendCustomData(MsgType, Msg, ref Data);
                }
                else {
                    object Found;
                    // Supports looks for the interface on the object and returns the
                    // implementation in Found; the cast below turns that into a typed reference,
                    // which is null when the interface is not supported.
                    bool IsCustomData = SysUtils.Supports(Obj, typeof(ICodeSiteCustomData).TypeHandle, out Found);
                    ICodeSiteCustomData CustomData = Found as ICodeSiteCustomData;
                    if (IsCustomData) {
                        SendCustomFormattedObject(Msg, CustomData);
                    }
                    else {
                        // Numbers, structs and enums passed as object arrive boxed, so they all
                        // take this one-line branch.
                        if (Obj is ValueType) {
                            SendCodeSiteMsg(MsgType, Msg + " = " + Obj.ToString(), Obj.GetType().FullName);
                        }
                        else {
                            SendObjectProperties(Msg, Obj, Obj.GetType().FullName);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Renders a component in its text form-file notation. The component is streamed to memory
        /// in binary form, the stream is rewound, the binary is converted to text in a second
        /// stream, and that stream is rewound and loaded into the list. Each rewind is needed
        /// because reading starts at the current position, which the preceding write left at the
        /// end.
        /// </summary>
        protected internal void ComponentToText(System.ComponentModel.Component Component, TStrings S) {
            TMemoryStream Stream = new TMemoryStream();
            Stream.WriteComponent(Component);
            Stream.Seek(0L, TSeekOrigin.soBeginning);
            TMemoryStream ConvStream = new TMemoryStream();
            try {
                Borland.Vcl.Units.Classes.ObjectBinaryToText(Stream, ConvStream);
                ConvStream.Seek(0L, TSeekOrigin.soBeginning);
                S.LoadFromStream(ConvStream);
            }
            finally {
                Stream.Free();
                ConvStream.Free();
            }
        }
        
        /// <summary>
        /// Collects 'name=value' lines for the object's browsable properties plus Name, passing
        /// them through a SortedList keyed by name. Rectangles, sizes, points, fonts and colours
        /// get compact text forms; a null value prints as nil and a zero char as an empty value.
        /// Fonts, and any value without a special form, also add their browsable child properties
        /// as 'Parent.Child' keys, one level deep only. Keys must be unique, since SortedList.Add
        /// refuses a key already present.
        /// </summary>
        protected internal void GetPropertyValues(object Obj, TStrings PropertyValues) {
            System.ComponentModel.PropertyDescriptor PropDesc = null;
            System.Collections.SortedList Values = new System.Collections.SortedList();
            System.ComponentModel.PropertyDescriptorCollection Properties = System.ComponentModel.TypeDescriptor.GetProperties(Obj);
            System.ComponentModel.PropertyDescriptor ChildPropDesc = null;
            bool IsNested = false;
            System.Attribute[] PropFilter = null;
            foreach (object o in Properties) {
                PropDesc = o as System.ComponentModel.PropertyDescriptor;
                // Non-browsable properties are skipped, except Name, which is kept even when
                // hidden so the object can be identified.
                if (PropDesc.IsBrowsable || PropDesc.Name == "Name") {
                    object V = PropDesc.GetValue(Obj);
                    IsNested = false;
                    if (V != null) {
                        if (V is TRect) {
                            TRect R = (TRect)V;
                            // A TRect prints its four edges: left, top, right, bottom. The
                            // Rectangle branch below prints left, top, width and height instead.
                            // Example: edges 10, 20, 110, 70 give ( 10, 20, 110, 70 ) as a TRect,
                            // but the same area as a Rectangle gives ( 10, 20, 100, 50 ).
                            Values.Add(PropDesc.Name, SysUtils.Format("( %d, %d, %d, %d )", new object[] { R.Left, R.Top, R.Right, R.Bottom }));
                        }
                        else if (V is System.Drawing.Rectangle) {
                            System.Drawing.Rectangle R = (System.Drawing.Rectangle)V;
                            Values.Add(PropDesc.Name, SysUtils.Format("( %d, %d, %d, %d )", new object[] { R.Left, R.Top, R.Width, R.Height }));
                        }
                        else if (V is TSize) {
                            TSize Size = (TSize)V;
                            Values.Add(PropDesc.Name, SysUtils.Format("%d, %d", new object[] { Size.Width, Size.Height }));
                        }
                        else if (V is System.Drawing.Size) {
                            System.Drawing.Size Size = (System.Drawing.Size)V;
                            Values.Add(PropDesc.Name, SysUtils.Format("%d, %d", new object[] { Size.Width, Size.Height }));
                        }
                        else if (V is TPoint) {
                            TPoint P = (TPoint)V;
                            Values.Add(PropDesc.Name, SysUtils.Format("%d, %d", new object[] { P.X, P.Y }));
                        }
                        else if (V is TSmallPoint) {
                            TSmallPoint P = (TSmallPoint)V;
                            Values.Add(PropDesc.Name, SysUtils.Format("%d, %d", new object[] { P.X, P.Y }));
                        }
                        else if (V is System.Drawing.Point) {
                            System.Drawing.Point P = (System.Drawing.Point)V;
                            Values.Add(PropDesc.Name, SysUtils.Format("%d, %d", new object[] { P.X, P.Y }));
                        }
                        else if (V is TFont) {
                            TFont Font = V as TFont;
                            // FontStylesToString begins with a comma, so a 10-point bold font
                            // named Sans reads 'Sans, 10, Bold', and one with no styles reads
                            // 'Sans, 10, Normal'.
                            Values.Add(PropDesc.Name, SysUtils.Format("%s, %d %s", new object[] { Font.Name, Font.Size, FontStylesToString(Font.Style) }));
                            IsNested = true;
                        }
                        else if (V is System.Drawing.Font) {
                            System.Drawing.Font DrawingFont = V as System.Drawing.Font;
                            // The System.Drawing font puts a comma before its style and prints
                            // Style through that type's own text form.
                            Values.Add(PropDesc.Name, SysUtils.Format("%s, %g, %s", new object[] { DrawingFont.Name, DrawingFont.Size, DrawingFont.Style }));
                            IsNested = true;
                        }
                        else if (V is System.Drawing.Color) {
                            System.Drawing.Color Clr = (System.Drawing.Color)V;
                            // Named colours print their name; other colours print red, green and
                            // blue, and alpha is left out.
                            if (Clr.IsNamedColor) {
                                Values.Add(PropDesc.Name, SysUtils.Format("%s", new object[] { Clr.Name }));
                            }
                            else {
                                Values.Add(PropDesc.Name, SysUtils.Format("%d, %d, %d", new object[] { Clr.R, Clr.G, Clr.B }));
                            }
                        }
                        else if (V is char && (char)V == 0) {
                            Values.Add(PropDesc.Name, "");
                        }
                        else if (V is string) {
                            Values.Add(PropDesc.Name, V);
                        }
                        else {
                            // Values with no special form are stored as objects; their text is
                            // produced by the Format call at the end, and they are also expanded
                            // one level below.
                            Values.Add(PropDesc.Name, V);
                            IsNested = true;
                        }
                        // Only browsable child properties are listed, filtered by
                        // BrowsableAttribute.Yes. Their values are stored unformatted and are not
                        // expanded any further.
                        if (IsNested) {
                            PropFilter = new System.Attribute[1];
                            PropFilter[0] = System.ComponentModel.BrowsableAttribute.Yes;
                            foreach (object Child in PropDesc.GetChildProperties(PropFilter)) {
                                ChildPropDesc = Child as System.ComponentModel.PropertyDescriptor;
                                Values.Add(PropDesc.Name + "." + ChildPropDesc.Name, ChildPropDesc.GetValue(V));
                            }
                        }
                    }
                    else {
                        Values.Add(PropDesc.Name, "nil");
                    }
                }
            }
            // SortedList indexes run in key order, so lines come out ordered by key rather than in
            // declaration order.
            for (int I = 0; I < Values.Count; I++) {
                PropertyValues.Add(SysUtils.Format("%s=%s", new object[] { Values.GetKey(I), Values.GetByIndex(I) }));
            }
        }
        
        /// <summary>
        /// Describes a window handle: caption, screen rectangle, class name and user data, then its
        /// style and extended style flags, one name per line under 'Styles:' and 'ExStyles:'
        /// headings. Caption and class name are read with a 255-character limit, and width and
        /// height are derived from the rectangle edges.
        /// </summary>
        protected internal void GetHWndDetails([THandle] IntPtr Wnd, TStrings Details) {
            DetailsData Data = default(DetailsData);
            Data.Details = Details;
            int Style = 0;
            int ExStyle = 0;
            System.Text.StringBuilder Caption = new System.Text.StringBuilder();
            TRect R;
            int UserData = 0;
            System.Text.StringBuilder ClassName = new System.Text.StringBuilder();
            Windows.GetWindowText(Wnd, Caption, 255);
            Windows.GetWindowRect(Wnd, out R);
            Data.Details.Add("Caption = " + Caption.ToString());
            Data.Details.Add("Top = " + SysUtils.IntToStr(R.Top));
            Data.Details.Add("Left = " + SysUtils.IntToStr(R.Left));
            Data.Details.Add("Width = " + SysUtils.IntToStr(R.Right - R.Left));
            Data.Details.Add("Height = " + SysUtils.IntToStr(R.Bottom - R.Top));
            Data.Details.Add("");
            Windows.GetClassName(Wnd, ClassName, 255);
            Data.Details.Add("Class Name = " + ClassName.ToString());
            UserData = (int)Windows.GetWindowLong(Wnd, -21);
            Data.Details.Add("User Data = " + SysUtils.IntToStr(UserData));
            Data.Details.Add("");
            Style = (int)Windows.GetWindowLong(Wnd, -16);
            ExStyle = (int)Windows.GetWindowLong(Wnd, -20);
            Data.Details.Add("Styles:");
            // Composite styles are tried first. When every bit of the overlapped-window or
            // popup-window combination is present, only the composite name is listed; otherwise
            // its parts are listed one by one. WS_SYSMENU is added here only when neither
            // composite name was added. The block that follows checks every single flag on its own
            // regardless, so a name can appear in both places.
            if (AddStyle(ref Data, Style, 13565952u, "WS_OVERLAPPEDWINDOW") == false) {
                AddStyle(ref Data, Style, 0u, "WS_OVERLAPPED");
                AddStyle(ref Data, Style, 12582912u, "WS_CAPTION");
                AddStyle(ref Data, Style, 262144u, "WS_THICKFRAME");
                AddStyle(ref Data, Style, 131072u, "WS_MINIMIZEBOX");
                AddStyle(ref Data, Style, 65536u, "WS_MAXIMIZEBOX");
            }
            if (AddStyle(ref Data, Style, 2156396544u, "WS_POPUPWINDOW") == false) {
                AddStyle(ref Data, Style, 2147483648u, "WS_POPUP");
                AddStyle(ref Data, Style, 8388608u, "WS_BORDER");
            }
            if ((Style & 524288) == 524288 && Data.Details.IndexOf("WS_OVERLAPPEDWINDOW") < 0 && Data.Details.IndexOf("WS_POPUPWINDOW") < 0) {
                Data.Details.Add("WS_SYSMENU");
            }
            AddStyle(ref Data, Style, 1073741824u, "WS_CHILD");
            AddStyle(ref Data, Style, 536870912u, "WS_MINIMIZE");
            AddStyle(ref Data, Style, 268435456u, "WS_VISIBLE");
            AddStyle(ref Data, Style, 134217728u, "WS_DISABLED");
            AddStyle(ref Data, Style, 67108864u, "WS_CLIPSIBLINGS");
            AddStyle(ref Data, Style, 33554432u, "WS_CLIPCHILDREN");
            AddStyle(ref Data, Style, 16777216u, "WS_MAXIMIZE");
            AddStyle(ref Data, Style, 12582912u, "WS_CAPTION");
            AddStyle(ref Data, Style, 8388608u, "WS_BORDER");
            AddStyle(ref Data, Style, 4194304u, "WS_DLGFRAME");
            AddStyle(ref Data, Style, 2097152u, "WS_VSCROLL");
            AddStyle(ref Data, Style, 1048576u, "WS_HSCROLL");
            AddStyle(ref Data, Style, 524288u, "WS_SYSMENU");
            AddStyle(ref Data, Style, 262144u, "WS_THICKFRAME");
            AddStyle(ref Data, Style, 131072u, "WS_GROUP");
            AddStyle(ref Data, Style, 65536u, "WS_TABSTOP");
            AddStyle(ref Data, Style, 131072u, "WS_MINIMIZEBOX");
            AddStyle(ref Data, Style, 65536u, "WS_MAXIMIZEBOX");
            Data.Details.Add("");
            Data.Details.Add("ExStyles:");
            // Extended styles are each checked on their own. AddStyle treats a zero mask as always
            // present, so the names given a mask of 0 are always listed; masks with several bits
            // need all of them set.
            AddStyle(ref Data, ExStyle, 16u, "WS_EX_ACCEPTFILES");
            AddStyle(ref Data, ExStyle, 512u, "WS_EX_CLIENTEDGE");
            AddStyle(ref Data, ExStyle, 1024u, "WS_EX_CONTEXTHELP");
            AddStyle(ref Data, ExStyle, 65536u, "WS_EX_CONTROLPARENT");
            AddStyle(ref Data, ExStyle, 1u, "WS_EX_DLGMODALFRAME");
            AddStyle(ref Data, ExStyle, 0u, "WS_EX_LEFT");
            AddStyle(ref Data, ExStyle, 16384u, "WS_EX_LEFTSCROLLBAR");
            AddStyle(ref Data, ExStyle, 0u, "WS_EX_LTRREADING");
            AddStyle(ref Data, ExStyle, 64u, "WS_EX_MDICHILD");
            AddStyle(ref Data, ExStyle, 4u, "WS_EX_NOPARENTNOTIFY");
            AddStyle(ref Data, ExStyle, 768u, "WS_EX_OVERLAPPEDWINDOW");
            AddStyle(ref Data, ExStyle, 392u, "WS_EX_PALETTEWINDOW");
            AddStyle(ref Data, ExStyle, 4096u, "WS_EX_RIGHT");
            AddStyle(ref Data, ExStyle, 0u, "WS_EX_RIGHTSCROLLBAR");
            AddStyle(ref Data, ExStyle, 8192u, "WS_EX_RTLREADING");
            AddStyle(ref Data, ExStyle, 131072u, "WS_EX_STATICEDGE");
            AddStyle(ref Data, ExStyle, 128u, "WS_EX_TOOLWINDOW");
            AddStyle(ref Data, ExStyle, 8u, "WS_EX_TOPMOST");
            AddStyle(ref Data, ExStyle, 32u, "WS_EX_TRANSPARENT");
            AddStyle(ref Data, ExStyle, 256u, "WS_EX_WINDOWEDGE");
        }
        
        /// <summary>
        /// Sends the elements of a one-dimensional variant array as detail lines, from the low
        /// bound to the high bound inclusive, each converted with VarToStr. An array of two or more
        /// dimensions produces an error message instead, and a value that is not an array sends
        /// nothing.
        /// </summary>
        protected internal void SendVarArray([In] string Msg, [Variant] object Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Variants.VarIsArray(Value)) {
                TStringList List = new TStringList();
                try {
                    if (Variants.VarArrayDimCount(Value) == 1) {
                        int StartIndex = Variants.VarArrayLowBound(Value, 1);
                        int I = Variants.VarArrayHighBound(Value, 1);
                        for (int J = StartIndex; J <= I; J++) {
                            List.Add(Variants.VarToStr(VariantHelper.get_Items(Value, new int[] { J })));
                        }
                        SendMsgDetails(csmStringList, Msg, List, "varArray");
                    }
                    else {
                        SendError("SendVariant Error: Multi-dimensional variant arrays not supported");
                    }
                }
                finally {
                    List.Free();
                }
            }
        }
        
        /// <summary>
        /// Builds the event log source name: the application name, with ':' and the category
        /// appended when the name is not empty. Example: application Inv with category Db gives
        /// 'Inv:Db', and an empty category still leaves the colon, 'Inv:'. An empty application
        /// name gives an empty result, and the category is dropped.
        /// </summary>
        protected internal string EventLogSourceName() {
            string Result = CodeSiteManager.AppName;
            if (Result.Length != 0) {
                Result += ":" + FCategory;
            }
            return Result;
        }
        
        /// <summary>
        /// Exposes only the private connection; null means sends go through the manager's default
        /// connection.
        /// </summary>
        protected internal TCodeSiteConnection Connection {
            get {
                return FConnection;
            }
        }
        
        /// <summary>
        /// The logger starts enabled only if the manager is enabled at creation time; later changes
        /// to the manager flag still count, because every send checks both flags. Category starts
        /// empty, CategoryColor white, CategoryFontColor black, the date format empty and the
        /// checkpoint counter at zero, with no private connection or destination.
        /// </summary>
        public TCodeSiteLogger(System.ComponentModel.Component AOwner) {
            TComponentHelper.Create(this, AOwner);
            FEnabled = CodeSiteManager.Enabled;
            FCategory = "";
            FCategoryColor = TColor.clWhite;
            FCategoryFontColor = TColor.clBlack;
            FDateTimeFormat = "";
            FCheckPointCounter = 0;
            FConnection = null;
            FDestination = null;
        }
        
        /// <summary>
        /// Guarded by Disposed_, so a second call does nothing. The private connection is freed
        /// before the base component is disposed.
        /// </summary>
        public virtual void Dispose() {
            if (!Disposed_) {
                StopUsingCurrentConnection();
                base.Dispose();
                Disposed_ = true;
            }
        }
        
        /// <summary>
        /// Public entry for a message with detail lines. The list is flattened to its Text, one
        /// line per entry, before the central send.
        /// </summary>
        public void SendMsgDetails(int MsgType, [In] string Msg, TStrings Details, [In] string TypeName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsgDetails(MsgType, Msg, Details.Text, TypeName);
        }
        
        /// <summary>
        /// Plain text send with message type 0 and no type name.
        /// </summary>
        public void Send([In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmInfo, Msg, "");
        }
        
        /// <summary>
        /// Formats with Delphi-style Format specifiers. A mismatch that raises EConvertError sends
        /// an error message in place of the text; any other exception passes to the caller.
        /// </summary>
        public void Send([In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            try {
                string S = SysUtils.Format(Fmt, Args);
                SendCodeSiteMsg(csmInfo, S, "");
            }
            catch (EConvertError) {
                SendError("Send Error: Invalid Format Arguments");
            }
        }
        
        /// <summary>
        /// Sends Msg = 'Value' with the value in single quotes, through the typed overload with
        /// message type 0.
        /// </summary>
        public void Send([In] string Msg, [In] string Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value);
        }
        
        /// <summary>
        /// A char goes through the string overload, so it is quoted the same way.
        /// </summary>
        public void Send([In] string Msg, char Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(Msg, Value.ToString());
        }
        
        public void Send([In] string Msg, int Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value);
        }
        
        public void Send([In] string Msg, ushort Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value);
        }
        
        /// <summary>
        /// AsHex chooses between decimal text and $-prefixed hex text in the typed overload.
        /// </summary>
        public void Send([In] string Msg, uint Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value, AsHex);
        }
        
        public void Send([In] string Msg, long Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value);
        }
        
        public void Send([In] string Msg, ulong Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value, AsHex);
        }
        
        /// <summary>
        /// Precision is the number of decimal places, two unless given.
        /// </summary>
        public void Send([In] string Msg, [Extended] double Value, [DefaultParameterValue(2)] int Precision) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value, Precision);
        }
        
        /// <summary>
        /// AsCurrency switches between the currency format and the plain number format.
        /// </summary>
        public void Send([In] string Msg, decimal Value, [DefaultParameterValue(false)] bool AsCurrency) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value, AsCurrency);
        }
        
        public void Send([In] string Msg, bool Expression) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Expression);
        }
        
        /// <summary>
        /// Sends a System.Drawing colour as message type 31 with type name Color. The summary is
        /// 'Msg: Name = RGB( r, g, b )  Alpha( a )' for named colours and the same without the name
        /// otherwise; four detail lines hold red, green, blue and alpha. Example: opaque named Red
        /// gives 'Msg: Red = RGB( 255, 0, 0 )  Alpha( 255 )'.
        /// </summary>
        public void Send([In] string Msg, System.Drawing.Color Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList Details = new TStringList();
            try {
                string Data = null;
                if (Value.IsNamedColor) {
                    Data = SysUtils.Format("%s: %s = RGB( %d, %d, %d )  Alpha( %d )", new object[] { Msg, Value.Name, Value.R, Value.G, Value.B, Value.A });
                }
                else {
                    Data = SysUtils.Format("%s: RGB( %d, %d, %d )  Alpha( %d )", new object[] { Msg, Value.R, Value.G, Value.B, Value.A });
                }
                Details.Add(SysUtils.IntToStr(Value.R));
                Details.Add(SysUtils.IntToStr(Value.G));
                Details.Add(SysUtils.IntToStr(Value.B));
                Details.Add(SysUtils.IntToStr(Value.A));
                SendMsgDetails(csmColor, Data, Details, "Color");
            }
            finally {
                Details.Free();
            }
        }
        
        public void Send([In] string Msg, TPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value);
        }
        
        public void Send([In] string Msg, TSmallPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value);
        }
        
        public void Send([In] string Msg, TRect Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmInfo, Msg, Value);
        }
        
        /// <summary>
        /// A string list goes out as its lines with message type 6, labelled with the list's class
        /// name.
        /// </summary>
        public void Send([In] string Msg, TStrings List) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendMsgDetails(csmStringList, Msg, List, TObjectHelper.ClassName(TObjectHelper.ClassType(List)));
        }
        
        /// <summary>
        /// Turns any enumerable into detail text by calling ToString on each element in enumeration
        /// order, and sends it as message type 6 directly through the central method. A null
        /// element makes ToString throw.
        /// </summary>
        public void Send([In] string Msg, System.Collections.IEnumerable List) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            System.Text.StringBuilder items = new System.Text.StringBuilder();
            System.Collections.IEnumerator enumerator = List.GetEnumerator();
            while (enumerator.MoveNext()) {
                items.AppendFormat("{0}\\n", enumerator.Current.ToString());
            }
            SendCodeSiteMsgDetails(csmStringList, Msg, items.ToString(), "IEnumerable");
        }
        
        /// <summary>
        /// Sends one detail line per element as 'index - text|props'. The index counts from 0
        /// because the counter starts at -1 and is raised before use; text is the element's
        /// ToString, and props is the semicolon-joined output of GetPropertyValues. Example: the
        /// third element's line starts '2 - '. Message type 41, type name Collection.
        /// </summary>
        public void SendCollection([In] string Msg, System.Collections.IEnumerable Collection) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList Buffer = new TStringList();
            TStringList Props = new TStringList();
            try {
                Props.Delimiter = ';';
                System.Collections.IEnumerator Enumerator = Collection.GetEnumerator();
                int count = -1;
                while (Enumerator.MoveNext()) {
                    count++;
                    Props.Clear();
                    GetPropertyValues(Enumerator.Current, Props);
                    Buffer.Add(SysUtils.Format("%d - %s|%s", new object[] { count, Enumerator.Current.ToString(), Props.DelimitedText }));
                }
                SendMsgDetails(csmCollection, Msg, Buffer, "Collection");
            }
            finally {
                Buffer.Free();
                Props.Free();
            }
        }
        
        /// <summary>
        /// Same line format for a VCL collection, but using each item's DisplayName rather than
        /// ToString and the collection's class name as the type name.
        /// </summary>
        public void Send([In] string Msg, TCollection Collection) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList Details = new TStringList();
            try {
                GetCollectionItems(Collection, Details);
                SendMsgDetails(csmCollection, Msg, Details, TObjectHelper.ClassName(TObjectHelper.ClassType(Collection)));
            }
            finally {
                Details.Free();
            }
        }
        
        /// <summary>
        /// Saves the bitmap to memory and sends its bytes as hex text in the details, two
        /// characters per byte, as message type 16. Example: a 1,000-byte bitmap stream becomes
        /// 2,000 characters. A null bitmap sends an error message instead.
        /// </summary>
        public void Send([In] string Msg, TBitmap Bitmap) {
            byte[] Data = null;
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Bitmap == null) {
                SendError("Send Data Error: Bitmap is Not Assigned");
            }
            else {
                TMemoryStream Stream = new TMemoryStream();
                Bitmap.SaveToStream(Stream);
                try {
                    Stream.Position = 0;
                    // The output buffer is twice the stream size, one pair of hex digits per byte,
                    // and BinToHex converts the whole stream from offset 0.
                    Data = new byte[(int)(Stream.Size * 2)];
                    Borland.Vcl.Units.Classes.BinToHex(Stream.Memory, 0, ref Data, 0, (int)Stream.Size);
                    SendCodeSiteMsgDetails(csmBitmap, Msg, Borland.Delphi.Units.System.StringOf(Data), "Bitmap");
                }
                finally {
                    Stream.Free();
                }
            }
        }
        
        /// <summary>
        /// Draws the icon onto a new bitmap of the same size and sends that bitmap. The canvas is
        /// first filled with the window colour so transparent areas get a defined background, and
        /// the temporary bitmap is freed afterwards.
        /// </summary>
        public void Send([In] string Msg, TIcon Icon) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Icon == null) {
                SendError("Send Data Error: Icon is Not Assigned");
            }
            else {
                TBitmap Bitmap = new TBitmap();
                try {
                    Bitmap.Width = Icon.Width;
                    Bitmap.Height = Icon.Height;
                    Bitmap.Canvas.Brush.Color = TColor.clWindow;
                    Bitmap.Canvas.FillRect(Types.Rect(0, 0, Bitmap.Width, Bitmap.Height));
                    Bitmap.Canvas.Draw(0, 0, Icon);
                    Send(Msg, Bitmap);
                }
                finally {
                    Bitmap.Free();
                }
            }
        }
        
        /// <summary>
        /// Checks the picture and then its Graphic for null, each with its own error text, and
        /// sends the graphic through the TGraphic overload.
        /// </summary>
        public void Send([In] string Msg, TPicture Picture) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Picture == null) {
                SendError("Send Data Error: Picture is Not Assigned");
            }
            else {
                if (Picture.Graphic == null) {
                    SendError("Send Data Error: Picture.Graphic is Not Assigned");
                }
                else {
                    Send(Msg, Picture.Graphic);
                }
            }
        }
        
        /// <summary>
        /// Any graphic is converted by drawing it onto a bitmap of the same size; unlike the icon
        /// path, the canvas is not filled first.
        /// </summary>
        public void Send([In] string Msg, TGraphic Graphic) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Graphic == null) {
                SendError("Send Data Error: Graphic is Not Assigned");
            }
            else {
                TBitmap Bitmap = new TBitmap();
                try {
                    Bitmap.Width = Graphic.Width;
                    Bitmap.Height = Graphic.Height;
                    Bitmap.Canvas.Draw(0, 0, Graphic);
                    Send(Msg, Bitmap);
                }
                finally {
                    Bitmap.Free();
                }
            }
        }
        
        /// <summary>
        /// Object overload with message type 0; SendCodeSiteMsgObject decides how the object is
        /// rendered.
        /// </summary>
        public void Send([In] string Msg, [In] object Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsgObject(csmInfo, Msg, Obj);
        }
        
        public void Send(int MsgType, [In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(MsgType, Msg, "");
        }
        
        public void Send(int MsgType, [In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            try {
                string S = SysUtils.Format(Fmt, Args);
                SendCodeSiteMsg(MsgType, S, "");
            }
            catch (EConvertError) {
                SendError("Send Error: Invalid Format Arguments");
            }
        }
        
        /// <summary>
        /// Quotes the value in single quotes: Msg 'Name' with Value 'abc' gives Name = 'abc'.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, [In] string Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = '%s'", Msg, Value);
        }
        
        public void Send(int MsgType, [In] string Msg, char Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(MsgType, Msg, Value.ToString());
        }
        
        public void Send(int MsgType, [In] string Msg, int Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = %d", Msg, Value);
        }
        
        public void Send(int MsgType, [In] string Msg, ushort Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = %d", Msg, Value);
        }
        
        /// <summary>
        /// Hex output carries a $ prefix: 255 with AsHex gives 'Msg = $FF', and without it 'Msg =
        /// 255'.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, uint Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (AsHex == false) {
                SendFmtMsg(MsgType, "%s = %d", Msg, Value);
            }
            else {
                SendFmtMsg(MsgType, "%s = $%x", Msg, Value);
            }
        }
        
        public void Send(int MsgType, [In] string Msg, long Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = %d", Msg, Value);
        }
        
        /// <summary>
        /// The unsigned 64-bit value uses %u for its decimal form and $%x for hex.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, ulong Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (AsHex == false) {
                SendFmtMsg(MsgType, "%s = %u", Msg, Value);
            }
            else {
                SendFmtMsg(MsgType, "%s = $%x", Msg, Value);
            }
        }
        
        /// <summary>
        /// The '*' in %.*n takes the precision from the argument list, so Precision must come
        /// before Value in the arguments. Example: precision 2 and 1234.567 give 'Msg = 1,234.57',
        /// with %n adding the locale's thousands separator.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, [Extended] double Value, [DefaultParameterValue(2)] int Precision) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = %.*n", Msg, Precision, Value);
        }
        
        /// <summary>
        /// %m formats with the locale's currency settings; %n formats as a number with thousands
        /// separators.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, decimal Value, [DefaultParameterValue(false)] bool AsCurrency) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (AsCurrency) {
                SendFmtMsg(MsgType, "%s = %m", Msg, Value);
            }
            else {
                SendFmtMsg(MsgType, "%s = %n", Msg, Value);
            }
        }
        
        /// <summary>
        /// Appends True or False after Msg, adding ' =' unless Msg already ends in '=' or ':'.
        /// Examples: 'Ready' gives 'Ready = True', and 'Ready:' gives 'Ready: True'. An empty or
        /// null Msg leaves the suffix null, so the text is ' True' with a leading space.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, bool Expression) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            string Suffix = null;
            if (!string.IsNullOrEmpty(Msg)) {
                Suffix = "";
                if (Msg[Msg.Length - 1] != '=') {
                    if (Msg[Msg.Length - 1] != ':') {
                        Suffix = " =";
                    }
                }
            }
            if (Expression) {
                Send(MsgType, Msg + Suffix + " True");
            }
            else {
                Send(MsgType, Msg + Suffix + " False");
            }
        }
        
        /// <summary>
        /// Points print as '( x, y )'; the rectangle overload prints '( left, top, right, bottom
        /// )'.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, TPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = ( %d, %d )", Msg, Value.X, Value.Y);
        }
        
        public void Send(int MsgType, [In] string Msg, TSmallPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = ( %d, %d )", Msg, Value.X, Value.Y);
        }
        
        public void Send(int MsgType, [In] string Msg, TRect Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = ( %d, %d, %d, %d )", new object[]{
                Msg, 
                Value.Left, 
                Value.Top, 
                Value.Right, 
                Value.Bottom
            });
        }
        
        /// <summary>
        /// List overload with the caller's message type and the list's class name as type name.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, TStrings List) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendMsgDetails(MsgType, Msg, List, TObjectHelper.ClassName(TObjectHelper.ClassType(List)));
        }
        
        public void Send(int MsgType, [In] string Msg, [In] object Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsgObject(MsgType, Msg, Obj);
        }
        
        /// <summary>
        /// Plain text send, the same as Send with a single string.
        /// </summary>
        public void SendMsg([In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmInfo, Msg, "");
        }
        
        public void SendMsg(int MsgType, [In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(MsgType, Msg, "");
        }
        
        /// <summary>
        /// Same as the formatting Send, except that the error text also quotes the format string
        /// that failed.
        /// </summary>
        public void SendFmtMsg([In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            try {
                string S = SysUtils.Format(Fmt, Args);
                SendCodeSiteMsg(csmInfo, S, "");
            }
            catch (EConvertError) {
                SendError("SendFmtMsg Error: Invalid Format Arguments - " + Fmt);
            }
        }
        
        public void SendFmtMsg(int MsgType, [In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            try {
                string S = SysUtils.Format(Fmt, Args);
                SendCodeSiteMsg(MsgType, S, "");
            }
            catch (EConvertError) {
                SendError("SendFmtMsg Error: Invalid Format Arguments - " + Fmt);
            }
        }
        
        /// <summary>
        /// Notes, errors, warnings and reminders are ordinary sends with the fixed message types 8,
        /// 2, 1 and 23.
        /// </summary>
        public void SendNote([In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmNote, Msg);
        }
        
        public void SendNote([In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(csmNote, Fmt, Args);
        }
        
        /// <summary>
        /// Every error message produced inside this class comes through here, so those too are
        /// dropped while the logger is disabled.
        /// </summary>
        public void SendError([In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmError, Msg);
        }
        
        public void SendError([In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(csmError, Fmt, Args);
        }
        
        public void SendWarning([In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmWarning, Msg);
        }
        
        public void SendWarning([In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(csmWarning, Fmt, Args);
        }
        
        public void SendReminder([In] string Reminder) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Send(csmReminder, Reminder);
        }
        
        public void SendReminder([In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(csmReminder, Fmt, Args);
        }
        
        /// <summary>
        /// Reports only whether Value is null, as 'Msg is Assigned.' or 'Msg is *NOT* Assigned.';
        /// the object itself is not inspected.
        /// </summary>
        public void SendAssigned([In] string Msg, object Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendAssigned(csmInfo, Msg, Value);
        }
        
        public void SendAssigned(int MsgType, [In] string Msg, object Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Value != null) {
                Send(MsgType, Msg + " is Assigned.");
            }
            else {
                Send(MsgType, Msg + " is *NOT* Assigned.");
            }
        }
        
        /// <summary>
        /// ColorToRGB resolves system colour constants to an actual colour value with red in the
        /// low byte, green next and blue in the third byte. Example: 0x00FF8000 splits into R 0, G
        /// 128, B 255. The summary shows the colour's name or number from ColorToString and the
        /// three components; the details hold R, G and B, sent as message type 31 with type name
        /// TColor.
        /// </summary>
        public void SendColor([In] string Msg, TColor Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList Details = new TStringList();
            try {
                int Color = Graphics.ColorToRGB(Value);
                int R = (Color & 255);
                int G = (Color & 65280) >> 8;
                int B = (Color & 16711680) >> 16;
                string Data = SysUtils.Format("%s: %s = RGB( %d, %d, %d )", new object[] { Msg, Graphics.ColorToString(Value), R, G, B });
                Details.Add(SysUtils.IntToStr(R));
                Details.Add(SysUtils.IntToStr(G));
                Details.Add(SysUtils.IntToStr(B));
                SendMsgDetails(csmColor, Data, Details, "TColor");
            }
            finally {
                Details.Free();
            }
        }
        
        /// <summary>
        /// Reads a packed ARGB value with blue in the low byte and alpha in the top byte, the
        /// reverse of the TColor order. Example: 0x80FF8000 gives alpha 128, red 255, green 128,
        /// blue 0. The colour is rebuilt with RGB to look up a web colour name for the summary; the
        /// details are red, green, blue and alpha.
        /// </summary>
        public void SendColorARGB([In] string Msg, uint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList Details = new TStringList();
            try {
                int Blue = (int)(Value & 255);
                int Green = (int)((Value & 65280) >> 8);
                int Red = (int)((Value & 16711680) >> 16);
                int Alpha = (int)((Value & 4278190080) >> 24);
                string Data = SysUtils.Format("%s: %s = RGB( %d, %d, %d )  Alpha( %d )", new object[] { Msg, GraphUtil.RGBToWebColorName((int)Windows.RGB((byte)Red, (byte)Green, (byte)Blue)), Red, Green, Blue, Alpha });
                Details.Add(SysUtils.IntToStr(Red));
                Details.Add(SysUtils.IntToStr(Green));
                Details.Add(SysUtils.IntToStr(Blue));
                Details.Add(SysUtils.IntToStr(Alpha));
                SendMsgDetails(csmColor, Data, Details, "ARGB_Color");
            }
            finally {
                Details.Free();
            }
        }
        
        public void SendCurrency([In] string Msg, Currency Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCurrency(csmInfo, Msg, Value);
        }
        
        /// <summary>
        /// %m renders the value with the locale's currency format.
        /// </summary>
        public void SendCurrency(int MsgType, [In] string Msg, Currency Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = %m", Msg, Value);
        }
        
        public void SendDateTime([In] string Msg, TDateTime Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendDateTime(csmInfo, Msg, Value);
        }
        
        /// <summary>
        /// The date is formatted with the logger's DateTimeFormat; when that is empty,
        /// FormatDateTime's default layout applies.
        /// </summary>
        public void SendDateTime(int MsgType, [In] string Msg, TDateTime Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendFmtMsg(MsgType, "%s = %s", Msg, SysUtils.FormatDateTime(FDateTimeFormat, Value));
        }
        
        /// <summary>
        /// Copies the pixels inside the window's screen rectangle from the whole-screen device
        /// context, so it captures whatever is visible at that spot, including windows lying on
        /// top, and sends the result as a bitmap. The screen context is released before the send,
        /// and the bitmap is freed in the outer finally block.
        /// </summary>
        public void SendScreenShot([In] string Msg, [THandle] IntPtr Wnd) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TBitmap Bitmap = new TBitmap();
            try {
                TRect R;
                Windows.GetWindowRect(Wnd, out R);
                Bitmap.Width = R.Right - R.Left;
                Bitmap.Height = R.Bottom - R.Top;
                IntPtr DC = Windows.GetDC(IntPtr.Zero);
                try {
                    Windows.BitBlt(Bitmap.Canvas.Handle, 0, 0, Bitmap.Width, Bitmap.Height, DC, R.Left, R.Top, 13369376u);
                }
                finally {
                    Windows.ReleaseDC(IntPtr.Zero, DC);
                }
                Send(Msg, Bitmap);
            }
            finally {
                Bitmap.Free();
            }
        }
        
        /// <summary>
        /// Sends a component's streamed text form as detail lines with message type 5, labelled
        /// with its class name.
        /// </summary>
        public void SendComponentAsText([In] string Msg, System.ComponentModel.Component Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList S = new TStringList();
            try {
                ComponentToText(Obj, S);
                SendMsgDetails(csmComponentAsText, Msg, S, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
            }
            finally {
                S.Free();
            }
        }
        
        public void SendKey([In] string Msg, ushort Key, TShiftState Shift) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendKey(csmInfo, Msg, Key, Shift);
        }
        
        /// <summary>
        /// Describes a virtual key: a symbolic name where one is listed, the key code as four hex
        /// digits, and the shift state names in brackets. The text goes through the string
        /// overload, so it arrives quoted. Example: key 65 with an empty shift state gives Msg =
        /// 'VK_A ($0041, [])'. Keys not in the table get an empty name, for example ' ($00BA, [])'.
        /// </summary>
        public void SendKey(int MsgType, [In] string Msg, ushort Key, TShiftState Shift) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            int i = 0;
            string KeyName = null;
            string HexStr = SysUtils.IntToHex((int)Key, 4);
            switch (Key) {
                case 1: {
                    KeyName = "VK_LBUTTON";
                }
                break;
                case 2: {
                    KeyName = "VK_RBUTTON";
                }
                break;
                case 3: {
                    KeyName = "VK_CANCEL";
                }
                break;
                case 4: {
                    KeyName = "VK_MBUTTON";
                }
                break;
                case 8: {
                    KeyName = "VK_BACK";
                }
                break;
                case 9: {
                    KeyName = "VK_TAB";
                }
                break;
                case 12: {
                    KeyName = "VK_CLEAR";
                }
                break;
                case 13: {
                    KeyName = "VK_RETURN";
                }
                break;
                case 16: {
                    KeyName = "VK_SHIFT";
                }
                break;
                case 17: {
                    KeyName = "VK_CONTROL";
                }
                break;
                case 18: {
                    KeyName = "VK_MENU";
                }
                break;
                case 19: {
                    KeyName = "VK_PAUSE";
                }
                break;
                case 20: {
                    KeyName = "VK_CAPITAL";
                }
                break;
                case 21: {
                    KeyName = "VK_KANA or VK_HANGUL";
                }
                break;
                case 23: {
                    KeyName = "VK_JUNJA";
                }
                break;
                case 24: {
                    KeyName = "VK_FINAL";
                }
                break;
                case 25: {
                    KeyName = "VK_HANJA or VK_KANJI";
                }
                break;
                case 28: {
                    KeyName = "VK_CONVERT";
                }
                break;
                case 29: {
                    KeyName = "VK_NONCONVERT";
                }
                break;
                case 30: {
                    KeyName = "VK_ACCEPT";
                }
                break;
                case 31: {
                    KeyName = "VK_MODECHANGE";
                }
                break;
                case 27: {
                    KeyName = "VK_ESCAPE";
                }
                break;
                case 32: {
                    KeyName = "VK_SPACE";
                }
                break;
                case 33: {
                    KeyName = "VK_PRIOR";
                }
                break;
                case 34: {
                    KeyName = "VK_NEXT";
                }
                break;
                case 35: {
                    KeyName = "VK_END";
                }
                break;
                case 36: {
                    KeyName = "VK_HOME";
                }
                break;
                case 37: {
                    KeyName = "VK_LEFT";
                }
                break;
                case 38: {
                    KeyName = "VK_UP";
                }
                break;
                case 39: {
                    KeyName = "VK_RIGHT";
                }
                break;
                case 40: {
                    KeyName = "VK_DOWN";
                }
                break;
                case 41: {
                    KeyName = "VK_SELECT";
                }
                break;
                case 42: {
                    KeyName = "VK_PRINT";
                }
                break;
                case 43: {
                    KeyName = "VK_EXECUTE";
                }
                break;
                case 44: {
                    KeyName = "VK_SNAPSHOT";
                }
                break;
                case 45: {
                    KeyName = "VK_INSERT";
                }
                break;
                case 46: {
                    KeyName = "VK_DELETE";
                }
                break;
                case 47: {
                    KeyName = "VK_HELP";
                }
                break;
                case 91: {
                    KeyName = "VK_LWIN";
                }
                break;
                case 92: {
                    KeyName = "VK_RWIN";
                }
                break;
                case 93: {
                    KeyName = "VK_APPS";
                }
                break;
                case 96: {
                    KeyName = "VK_NUMPAD0";
                }
                break;
                case 97: {
                    KeyName = "VK_NUMPAD1";
                }
                break;
                case 98: {
                    KeyName = "VK_NUMPAD2";
                }
                break;
                case 99: {
                    KeyName = "VK_NUMPAD3";
                }
                break;
                case 100: {
                    KeyName = "VK_NUMPAD4";
                }
                break;
                case 101: {
                    KeyName = "VK_NUMPAD5";
                }
                break;
                case 102: {
                    KeyName = "VK_NUMPAD6";
                }
                break;
                case 103: {
                    KeyName = "VK_NUMPAD7";
                }
                break;
                case 104: {
                    KeyName = "VK_NUMPAD8";
                }
                break;
                case 105: {
                    KeyName = "VK_NUMPAD9";
                }
                break;
                case 106: {
                    KeyName = "VK_MULTIPLY";
                }
                break;
                case 107: {
                    KeyName = "VK_ADD";
                }
                break;
                case 108: {
                    KeyName = "VK_SEPARATOR";
                }
                break;
                case 109: {
                    KeyName = "VK_SUBTRACT";
                }
                break;
                case 110: {
                    KeyName = "VK_DECIMAL";
                }
                break;
                case 111: {
                    KeyName = "VK_DIVIDE";
                }
                break;
                case 112: {
                    KeyName = "VK_F1";
                }
                break;
                case 113: {
                    KeyName = "VK_F2";
                }
                break;
                case 114: {
                    KeyName = "VK_F3";
                }
                break;
                case 115: {
                    KeyName = "VK_F4";
                }
                break;
                case 116: {
                    KeyName = "VK_F5";
                }
                break;
                case 117: {
                    KeyName = "VK_F6";
                }
                break;
                case 118: {
                    KeyName = "VK_F7";
                }
                break;
                case 119: {
                    KeyName = "VK_F8";
                }
                break;
                case 120: {
                    KeyName = "VK_F9";
                }
                break;
                case 121: {
                    KeyName = "VK_F10";
                }
                break;
                case 122: {
                    KeyName = "VK_F11";
                }
                break;
                case 123: {
                    KeyName = "VK_F12";
                }
                break;
                case 124: {
                    KeyName = "VK_F13";
                }
                break;
                case 125: {
                    KeyName = "VK_F14";
                }
                break;
                case 126: {
                    KeyName = "VK_F15";
                }
                break;
                case 127: {
                    KeyName = "VK_F16";
                }
                break;
                case 128: {
                    KeyName = "VK_F17";
                }
                break;
                case 129: {
                    KeyName = "VK_F18";
                }
                break;
                case 130: {
                    KeyName = "VK_F19";
                }
                break;
                case 131: {
                    KeyName = "VK_F20";
                }
                break;
                case 132: {
                    KeyName = "VK_F21";
                }
                break;
                case 133: {
                    KeyName = "VK_F22";
                }
                break;
                case 134: {
                    KeyName = "VK_F23";
                }
                break;
                case 135: {
                    KeyName = "VK_F24";
                }
                break;
                case 144: {
                    KeyName = "VK_NUMLOCK";
                }
                break;
                case 145: {
                    KeyName = "VK_SCROLL";
                }
                break;
                case 164: {
                    KeyName = "VK_LMENU";
                }
                break;
                case 165: {
                    KeyName = "VK_RMENU";
                }
                break;
                case 229: {
                    KeyName = "VK_PROCESSKEY";
                }
                break;
                case 246: {
                    KeyName = "VK_ATTN";
                }
                break;
                case 247: {
                    KeyName = "VK_CRSEL";
                }
                break;
                case 248: {
                    KeyName = "VK_EXSEL";
                }
                break;
                case 249: {
                    KeyName = "VK_EREOF";
                }
                break;
                case 250: {
                    KeyName = "VK_PLAY";
                }
                break;
                case 251: {
                    KeyName = "VK_ZOOM";
                }
                break;
                case 252: {
                    KeyName = "VK_NONAME";
                }
                break;
                case 253: {
                    KeyName = "VK_PA1";
                }
                break;
                case 254: {
                    KeyName = "VK_OEM_CLEAR";
                }
                break;
                // Digit and letter keys have the same code as their character, so the name is
                // built from the character itself: 48 gives VK_0 and 90 gives VK_Z.
                case 48:
                case 49:
                case 50:
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                case 56:
                case 57:
                case 65:
                case 66:
                case 67:
                case 68:
                case 69:
                case 70:
                case 71:
                case 72:
                case 73:
                case 74:
                case 75:
                case 76:
                case 77:
                case 78:
                case 79:
                case 80:
                case 81:
                case 82:
                case 83:
                case 84:
                case 85:
                case 86:
                case 87:
                case 88:
                case 89:
                case 90: {
                    KeyName = "VK_" + ((char)Key).ToString();
                }
                break;
                default: {
                    KeyName = "";
                }
                break;
            }
            string ShiftStates = "[";
            // Walks the first seven bits of the shift state and appends the name of each set bit
            // from ShiftStateHelper.ShiftStateNames, separated by commas. The length check skips
            // the comma before the first name, because ShiftStates holds only '[' until then.
            if (Shift != 0) {
                i = 0;
                do {
                    if (((int)Shift & (1 << i)) == (1 << i)) {
                        if ((ShiftStates?.Length ?? 0) > 1) {
                            ShiftStates += ", ";
                        }
                        ShiftStates += ShiftStateHelper.ShiftStateNames[i];
                    }
                    i++;
                } while (i != 7);
            }
            ShiftStates += "]";
            Send(MsgType, Msg, SysUtils.Format("%s ($%s, %s)", new object[] { KeyName, HexStr, ShiftStates }));
        }
        
        public void SendMouseButton([In] string Msg, TMouseButton Button, TShiftState Shift) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendMouseButton(csmInfo, Msg, Button, Shift);
        }
        
        /// <summary>
        /// Mouse buttons are turned into a key code through MouseKeyMap.MouseKey, indexed by the
        /// button's ordinal, and then reported as a key.
        /// </summary>
        public void SendMouseButton(int MsgType, [In] string Msg, TMouseButton Button, TShiftState Shift) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendKey(MsgType, Msg, MouseKeyMap.MouseKey[(int)Button], Shift);
        }
        
        /// <summary>
        /// Sends the memory figures as message type 20 under the fixed title 'Memory Status'.
        /// </summary>
        public void SendMemoryStatus() {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList Details = new TStringList();
            try {
                GetMemoryStatus(Details);
                SendMsgDetails(csmMemoryStatus, "Memory Status", Details, "");
            }
            finally {
                Details.Free();
            }
        }
        
        /// <summary>
        /// Uses a fixed predefined root key and otherwise behaves like the three-argument overload.
        /// </summary>
        public void SendRegistry([In] string Key, [DefaultParameterValue(false)] bool ProcessSubKeys) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendRegistry(new IntPtr(unchecked((int)0x80000001)), Key, ProcessSubKeys);
        }
        
        /// <summary>
        /// Dumps a registry key, and optionally all its subkeys, as message type 32 titled
        /// 'root\key'. The registry object and the result list travel through the Scan record
        /// shared by the recursive helpers, and both are freed here. A missing key produces an
        /// error message instead.
        /// </summary>
        public void SendRegistry([THandle] IntPtr RootKey, [In] string Key, [DefaultParameterValue(false)] bool ProcessSubKeys) {
            RegistryScan Scan = default(RegistryScan);
            Scan.ProcessSubKeys = ProcessSubKeys;
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            string RootKeyStr = null;
            Scan.Reg = new TRegistry();
            Scan.Results = new TStringList();
            try {
                Scan.Reg.RootKey = RootKey;
                // OpenKey with false does not create a missing key, so it serves as an existence
                // test. The key is closed again at once because GetKeyDetails opens each key
                // itself.
                if (Scan.Reg.OpenKey(Key, false)) {
                    Scan.Reg.CloseKey();
                    GetKeyDetails(ref Scan, Key);
                    RootKeyStr = GetRootKeyName(RootKey);
                    SendMsgDetails(csmRegistry, RootKeyStr + "\\" + Key, Scan.Results, "Registry Key");
                }
                else {
                    SendError("SendRegistry Error: Key does not exist (%s)", new object[] { Key });
                }
            }
            finally {
                Scan.Reg.Free();
                Scan.Results.Free();
            }
        }
        
        /// <summary>
        /// Sends the operating system, machine, user and display facts as message type 33 titled
        /// 'System Information'.
        /// </summary>
        public void SendSystemInfo() {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList InfoList = new TStringList();
            try {
                GetSystemInfo(InfoList);
                SendMsgDetails(csmSystemInfo, "System Information", InfoList, "");
            }
            finally {
                InfoList.Free();
            }
        }
        
        /// <summary>
        /// IsWindow rejects handles that do not name an existing window; in that case an error
        /// message naming Msg is sent instead of the details.
        /// </summary>
        public void SendWindowHandle([In] string Msg, [THandle] IntPtr Wnd) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Windows.IsWindow(Wnd) == (LongBool)0) {
                SendError("SendWindowHandle Error: Not a valid HWND (%s)", new object[] { Msg });
            }
            else {
                TStringList Details = new TStringList();
                try {
                    GetHWndDetails(Wnd, Details);
                    SendMsgDetails(csmWindow, Msg, Details, "Window Handle");
                }
                finally {
                    Details.Free();
                }
            }
        }
        
        public void SendVariant([In] string Msg, [Variant] object Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendVariant(csmInfo, Msg, Value);
        }
        
        /// <summary>
        /// Dispatches a variant by its type code. When the bit tested first is set, the value goes
        /// to SendVarArray and nothing else happens. Otherwise codes 2 and 3 go out as integers, 4
        /// and 5 as doubles with two decimals, 6 as currency, 7 through the object overload, 8 as a
        /// quoted string, 11 as a boolean and 17 in hex. Codes 0, 1, 10 and 12 send a fixed text
        /// saying what the variant holds, and any other code sends nothing.
        /// </summary>
        public void SendVariant(int MsgType, [In] string Msg, [Variant] object Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if ((Variants.VarType(Value) & 8192) == 8192) {
                SendVarArray(Msg, Value);
                return;
            }
            int I = Variants.VarType(Value);
            switch (I) {
                case 0: {
                    Send(MsgType, Msg + ": Variant is Not Assigned");
                }
                break;
                case 1: {
                    Send(MsgType, Msg + ": Variant is Null");
                }
                break;
                case 2:
                case 3: {
                    Send(MsgType, Msg, Convert.ToInt32(Value));
                }
                break;
                case 4:
                case 5: {
                    Send(MsgType, Msg, Convert.ToDouble(Value), 2);
                }
                break;
                case 6: {
                    SendCurrency(MsgType, Msg, (Currency)Value);
                }
                break;
                case 7: {
                    Send(MsgType, Msg, (object)(TDateTime)Value);
                }
                break;
                case 8: {
                    Send(MsgType, Msg, Variants.VarToStr(Value));
                }
                break;
                case 10: {
                    Send(MsgType, Msg + ": Variant is of type varError");
                }
                break;
                case 11: {
                    Send(MsgType, Msg, Convert.ToBoolean(Value));
                }
                break;
                case 12: {
                    Send(MsgType, Msg + ": Variant is of type varVariant");
                }
                break;
                case 17: {
                    Send(MsgType, Msg, Convert.ToUInt32(Value), true);
                }
                break;
                default: {
                }
                break;
            }
        }
        
        /// <summary>
        /// Loads a whole text file and sends its lines as message type 17. A missing file and a
        /// file that cannot be loaded produce separate error messages naming the file, and the
        /// temporary list is freed either way.
        /// </summary>
        public void SendTextFile([In] string Msg, [In] string FileName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (!SysUtils.FileExists(FileName)) {
                SendError("SendTextFile Error: File does not exist (%s)", new object[] { FileName });
            }
            else {
                TStringList List = new TStringList();
                try {
                    try {
                        List.LoadFromFile(FileName);
                        SendMsgDetails(csmTextFile, Msg, List, "Text File");
                    }
                    catch (Exception) {
                        SendError("SendTextFile Error: Unable to read file (%s)", new object[] { FileName });
                    }
                }
                finally {
                    List.Free();
                }
            }
        }
        
        /// <summary>
        /// Sends the stream's text from its current position as message type 19.
        /// </summary>
        public void SendStreamAsText([In] string Msg, TStream Stream) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList List = new TStringList();
            try {
                GetTextFromStream(Stream, List);
                SendMsgDetails(csmMemory, Msg, List, "Stream");
            }
            finally {
                List.Free();
            }
        }
        
        /// <summary>
        /// Sends a hex dump of the stream from its current position as message type 19; the dump
        /// leaves the stream's position as it found it.
        /// </summary>
        public void SendStreamAsHex([In] string Msg, TStream Stream) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TStringList List = new TStringList();
            try {
                GetHexViewFromStream(Stream, List);
                SendMsgDetails(csmMemory, Msg, List, "Stream");
            }
            finally {
                List.Free();
            }
        }
        
        /// <summary>
        /// Opens the file read-only and hands it to SendStreamAsHex. The catch covers both the open
        /// and the send, so a failure while sending is also reported as being unable to read the
        /// file.
        /// </summary>
        public void SendFileAsHex([In] string Msg, [In] string FileName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (!SysUtils.FileExists(FileName)) {
                SendError("SendFileAsHex Error: File does not exist (%s)", new object[] { FileName });
            }
            else {
                try {
                    TFileStream FileStream = new TFileStream(FileName, SysUtils.fmOpenRead);
                    try {
                        SendStreamAsHex(Msg, FileStream);
                    }
                    finally {
                        FileStream.Free();
                    }
                }
                catch (Exception) {
                    SendError("SendFileAsHex Error: Unable to read file (%s)", new object[] { FileName });
                }
            }
        }
        
        /// <summary>
        /// Like the text file send, but with message type 35 and type name Xml File; the content is
        /// not parsed or checked here.
        /// </summary>
        public void SendXmlFile([In] string Msg, [In] string FileName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (!SysUtils.FileExists(FileName)) {
                SendError("SendXmlFile Error: File does not exist (%s)", new object[] { FileName });
            }
            else {
                TStringList List = new TStringList();
                try {
                    try {
                        List.LoadFromFile(FileName);
                        SendMsgDetails(csmXmlData, Msg, List, "Xml File");
                    }
                    catch (Exception) {
                        SendError("SendXmlFile Error: Unable to read file (%s)", new object[] { FileName });
                    }
                }
                finally {
                    List.Free();
                }
            }
        }
        
        public void SendXmlData([In] string Msg, TStrings XmlData) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendMsgDetails(csmXmlData, Msg, XmlData, "Xml Data");
        }
        
        /// <summary>
        /// The string form passes the XML text straight through as details, without splitting it
        /// into a list.
        /// </summary>
        public void SendXmlData([In] string Msg, [In] string XmlData) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsgDetails(csmXmlData, Msg, XmlData, "Xml Data");
        }
        
        /// <summary>
        /// Lists the control tree under Control as tab-indented 'Name: Class' lines with message
        /// type 44. It has no enabled guard of its own: the tree is built even while the logger is
        /// disabled, and only SendMsgDetails drops the message. A null control sends an error.
        /// </summary>
        public void SendControls([In] string Msg, TControl Control) {
            if (Control == null) {
                SendError("SendControls Error: Control is Not Assigned");
            }
            else {
                ControlsData Data = default(ControlsData);
                Data.Details = new TStringList();
                try {
                    AddControlDetails(ref Data, Control, 0);
                    SendMsgDetails(csmCustomHierarchy, Msg, Data.Details, "Controls");
                }
                finally {
                    Data.Details.Free();
                }
            }
        }
        
        /// <summary>
        /// Same tree listing for components, following each component's owned-component list
        /// instead of parent-child controls.
        /// </summary>
        public void SendComponents([In] string Msg, System.ComponentModel.Component Component) {
            if (Component == null) {
                SendError("SendComponents Error: Component is Not Assigned");
            }
            else {
                ComponentsData Data = default(ComponentsData);
                Data.Details = new TStringList();
                try {
                    AddComponentDetails(ref Data, Component, 0);
                    SendMsgDetails(csmCustomHierarchy, Msg, Data.Details, "Components");
                }
                finally {
                    Data.Details.Free();
                }
            }
        }
        
        /// <summary>
        /// Lists the chain of parents, from the outermost down to Control; GetParentDetails builds
        /// the indentation.
        /// </summary>
        public void SendParents([In] string Msg, TControl Control) {
            if (Control == null) {
                SendError("SendParents Error: Control is Not Assigned");
            }
            else {
                ParentListHolder Holder = default(ParentListHolder);
                Holder.ParentList = new TStringList();
                try {
                    GetParentDetails(ref Holder, Control);
                    SendMsgDetails(csmCustomHierarchy, Msg, Holder.ParentList, "Parents");
                }
                finally {
                    Holder.ParentList.Free();
                }
            }
        }
        
        /// <summary>
        /// Method entry marker, message type 9; the matching exit markers use 10, or 43 for the
        /// collapse variants.
        /// </summary>
        public virtual void EnterMethod([In] string MethodName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmEnterMethod, MethodName, "");
        }
        
        /// <summary>
        /// Prefixes the method name with the object's class name, adding the component name in
        /// parentheses when the object is a component with a non-empty Name. Example: a TForm1
        /// named Main gives 'TForm1( Main ).Load', while an unnamed object or a non-component gives
        /// 'TForm1.Load'. The class name is also sent as the type name, and a null object falls
        /// back to the plain overload.
        /// </summary>
        public virtual void EnterMethod(object Obj, [In] string MethodName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Obj != null) {
                if (Obj is System.ComponentModel.Component && !string.IsNullOrEmpty(TComponentHelper.get_Name(Obj as System.ComponentModel.Component))) {
                    SendCodeSiteMsg(csmEnterMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "( " + TComponentHelper.get_Name(Obj as System.ComponentModel.Component) + " )." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                }
                else {
                    SendCodeSiteMsg(csmEnterMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                }
            }
            else {
                EnterMethod(MethodName);
            }
        }
        
        public virtual void ExitMethod([In] string MethodName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmExitMethod, MethodName, "");
        }
        
        public virtual void ExitMethod(object Obj, [In] string MethodName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Obj != null) {
                if (Obj is System.ComponentModel.Component && !string.IsNullOrEmpty(TComponentHelper.get_Name(Obj as System.ComponentModel.Component))) {
                    SendCodeSiteMsg(csmExitMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "( " + TComponentHelper.get_Name(Obj as System.ComponentModel.Component) + " )." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                }
                else {
                    SendCodeSiteMsg(csmExitMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                }
            }
            else {
                ExitMethod(MethodName);
            }
        }
        
        /// <summary>
        /// Folds the result into the method name as 'Method = result' and sends a normal exit; the
        /// result's text comes from Format's %s conversion.
        /// </summary>
        public virtual void ExitMethod(object Obj, [In] string MethodName, [Variant] object Result) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            ExitMethod(Obj, SysUtils.Format("%s = %s", new object[] { MethodName, Result }));
        }
        
        /// <summary>
        /// Exit marker with message type 43 instead of 10; it is otherwise built exactly like
        /// ExitMethod.
        /// </summary>
        public virtual void ExitMethodCollapse([In] string MethodName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmExitMethodCollapse, MethodName, "");
        }
        
        public virtual void ExitMethodCollapse(object Obj, [In] string MethodName) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Obj != null) {
                if (Obj is System.ComponentModel.Component && !string.IsNullOrEmpty(TComponentHelper.get_Name(Obj as System.ComponentModel.Component))) {
                    SendCodeSiteMsg(csmExitMethodCollapse, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "( " + TComponentHelper.get_Name(Obj as System.ComponentModel.Component) + " )." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                }
                else {
                    SendCodeSiteMsg(csmExitMethodCollapse, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                }
            }
            else {
                ExitMethodCollapse(MethodName);
            }
        }
        
        public virtual void ExitMethodCollapse(object Obj, [In] string MethodName, [Variant] object Result) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            ExitMethodCollapse(Obj, SysUtils.Format("%s = %s", new object[] { MethodName, Result }));
        }
        
        /// <summary>
        /// Formats Data with the formatter registered for MsgType in the manager's list. A new
        /// formatter instance is created for each call and freed afterwards. Its inspector kind
        /// decides which message type is actually sent, and its type name is clipped to 40
        /// characters. Data is passed by reference, so the formatter may replace it and the caller
        /// sees the change.
        /// </summary>
        public void SendCustomData(int MsgType, [In] string Msg, ref object Data) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            TCodeSiteFormatter F = null;
            TCodeSiteFormatter.FormatterClass FormatterType = CodeSiteManager.FormatterList.FindFormatterClass(MsgType);
            if ((object)FormatterType == null) {
                // With no formatter registered, the error names the range the number falls in and
                // subtracts that range's base: 33000 and above as csmPublic, 1000 and above as
                // csmUser, anything lower as csmReserved offset from 100. Example: 1005 is
                // reported as 'csmUser + 5'.
                if (MsgType >= csmPublic) {
                    SendError("SendCustomData Error: MsgType (csmPublic + %d) has no registered formatter", new object[] { MsgType - csmPublic });
                }
                else {
                    if (MsgType >= csmUser) {
                        SendError("SendCustomData Error: MsgType (csmUser + %d) has no registered formatter", new object[] { MsgType - csmUser });
                    }
                    else {
                        SendError("SendCustomData Error: MsgType (csmReserved + %d) has no registered formatter", new object[] { MsgType - csmReserved });
                    }
                }
            }
            else {
                F = FormatterType.CreateInstance() as TCodeSiteFormatter;
                TStringList Details = new TStringList();
                try {
                    TCodeSiteInspectorType InspectorType = F.InspectorType();
                    F.FormatData(ref Data);
                    Details.Text = F.FormattedData;
                    int InspectorMsgType = InspectorTypeToMsgType(InspectorType, MsgType);
                    string TypeName = CopyLeft(F.TypeName(), Units.CodeSiteGlobal.MaxTypeNameLength);
                    SendMsgDetails(InspectorMsgType, Msg, Details, TypeName);
                }
                finally {
                    Details.Free();
                    F.Free();
                }
            }
        }
        
        public void SendCustomData([In] string Msg, ICodeSiteCustomData CustomData) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCustomFormattedObject(Msg, CustomData);
        }
        
        /// <summary>
        /// Sends Msg as an error only when Expression is false; nothing is thrown, and execution
        /// continues.
        /// </summary>
        public void Assert(bool Expression, [In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (!Expression) {
                SendError(Msg);
            }
        }
        
        /// <summary>
        /// Handler-shaped wrapper taking a sender and an exception; Sender is ignored and the
        /// exception is logged.
        /// </summary>
        public void ExceptionHandler(object Sender, Exception E) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendException(E);
        }
        
        public void SendException(Exception E) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendException("", E);
        }
        
        /// <summary>
        /// Builds a detail report from the exception message, its type name and Source, the target
        /// method, the stack trace and the inner exception, each section added only when present.
        /// The main line is the exception message, prefixed with 'Msg: ' when Msg is given, and it
        /// goes out as message type 37 with the exception's type name. A null exception sends
        /// nothing.
        /// </summary>
        public void SendException([In] string Msg, Exception E) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (E != null) {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendFormat("{0}\\n\\n", E.Message);
                sb.AppendFormat("{0} in {1}\\n", E.GetType().Name, E.Source);
                if (E.TargetSite != null) {
                    sb.Append("\\nMethod:\\n");
                    sb.AppendFormat("  {0}\\n", E.TargetSite);
                }
                if (!string.IsNullOrEmpty(E.StackTrace)) {
                    sb.Append("\\nStack Trace:\\n");
                    sb.AppendFormat("{0}\\n", E.StackTrace);
                }
                if (E.InnerException != null) {
                    sb.Append("\\nInner Exception:\\n");
                    sb.AppendFormat(" {0}\\n", E.InnerException);
                }
                string Header = !string.IsNullOrEmpty(Msg) ? Msg + ": " + E.Message : E.Message;
                SendCodeSiteMsgDetails(csmException, Header, sb.ToString(), E.GetType().Name);
            }
        }
        
        /// <summary>
        /// The SendIf overloads get an Expression the caller has already evaluated and run the
        /// matching send only when it is true.
        /// </summary>
        public void SendIf(bool Expression, [In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(Msg);
            }
        }
        
        public void SendIf(bool Expression, [In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(Fmt, Args);
            }
        }
        
        public void SendIf(bool Expression, [In] string Msg, [In] string Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(Msg, Value);
            }
        }
        
        public void SendIf(bool Expression, [In] string Msg, int Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(Msg, Value);
            }
        }
        
        public void SendIf(bool Expression, [In] string Msg, TStrings List) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(Msg, List);
            }
        }
        
        public void SendIf(bool Expression, [In] string Msg, [In] object Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                SendCodeSiteMsgObject(csmInfo, Msg, Obj);
            }
        }
        
        public void SendIf(bool Expression, [In] string Msg, TDateTime Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                SendDateTime(Msg, Value);
            }
        }
        
        public void SendIf(bool Expression, int MsgType, [In] string Msg) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(MsgType, Msg);
            }
        }
        
        public void SendIf(bool Expression, int MsgType, [In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(MsgType, Fmt, Args);
            }
        }
        
        public void SendIf(bool Expression, int MsgType, [In] string Msg, [In] string Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(MsgType, Msg, Value);
            }
        }
        
        public void SendIf(bool Expression, int MsgType, [In] string Msg, int Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(MsgType, Msg, Value);
            }
        }
        
        public void SendIf(bool Expression, int MsgType, [In] string Msg, TStrings List) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                Send(MsgType, Msg, List);
            }
        }
        
        public void SendIf(bool Expression, int MsgType, [In] string Msg, [In] object Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                SendCodeSiteMsgObject(MsgType, Msg, Obj);
            }
        }
        
        public void SendIf(bool Expression, int MsgType, [In] string Msg, TDateTime Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (Expression) {
                SendDateTime(MsgType, Msg, Value);
            }
        }
        
        /// <summary>
        /// Raises the counter before formatting, so the first checkpoint after creation or a reset
        /// is #1. The label is the category when one is set, otherwise the application name, as in
        /// 'Db: Check Point #3'. Message type 3.
        /// </summary>
        public void AddCheckPoint() {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            FCheckPointCounter++;
            string S = null;
            if (!string.IsNullOrEmpty(FCategory)) {
                S = SysUtils.Format("%s: Check Point #%d", new object[] { FCategory, FCheckPointCounter });
            }
            else {
                S = SysUtils.Format("%s: Check Point #%d", new object[] { CodeSiteManager.AppName, FCheckPointCounter });
            }
            SendCodeSiteMsg(csmCheckPoint, S, "");
        }
        
        /// <summary>
        /// Resets the counter with no enabled check, so it also works while the logger is disabled.
        /// </summary>
        public void ResetCheckPoint() {
            FCheckPointCounter = 0;
        }
        
        /// <summary>
        /// Separator markers carry no text; type 11 is a plain separator and 39 the reset kind.
        /// </summary>
        public void AddSeparator() {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmSeparator, "", "");
        }
        
        public void AddResetSeparator() {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmResetSeparator, "", "");
        }
        
        /// <summary>
        /// The Write overloads send message type 14 with text in the form 'LineID@value' or
        /// 'LineID@Msg = value'. Example: LineID Pos, Msg X and value 5 give 'Pos@X = 5'.
        /// Obj.ToString is called directly, so a null object throws here.
        /// </summary>
        public void Write([In] string LineID, object Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s", new object[] { LineID, Obj.ToString() }), "");
        }
        
        public void Write([In] string LineID, [In] string Msg, object Obj) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %s", new object[] { LineID, Msg, Obj.ToString() }), "");
        }
        
        public void Write([In] string LineID, [In] string Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s", new object[] { LineID, Value }), "");
        }
        
        public void Write([In] string LineID, [In] string Msg, [In] string Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %s", new object[] { LineID, Msg, Value }), "");
        }
        
        /// <summary>
        /// The inner format runs first; an EConvertError from either Format call sends an error
        /// message instead.
        /// </summary>
        public void Write([In] string LineID, [In] string Fmt, [In] params object[] Args) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            try {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s", new object[] { LineID, SysUtils.Format(Fmt, Args) }), "");
            }
            catch (EConvertError) {
                SendError("WriteFmtMsg Error: Invalid Format Arguments");
            }
        }
        
        public void Write([In] string LineID, [In] string Msg, int Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %d", new object[] { LineID, Msg, Value }), "");
        }
        
        public void Write([In] string LineID, int Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%d", new object[] { LineID, Value }), "");
        }
        
        /// <summary>
        /// AsHex chooses between %u decimal and $-prefixed hex, the same as the Send overloads.
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, uint Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (AsHex == false) {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %u", new object[] { LineID, Msg, Value }), "");
            }
            else {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = $%x", new object[] { LineID, Msg, Value }), "");
            }
        }
        
        public void Write([In] string LineID, uint Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (AsHex == false) {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%u", new object[] { LineID, Value }), "");
            }
            else {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@$%x", new object[] { LineID, Value }), "");
            }
        }
        
        public void Write([In] string LineID, [In] string Msg, long Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %d", new object[] { LineID, Msg, Value }), "");
        }
        
        public void Write([In] string LineID, long Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%d", new object[] { LineID, Value }), "");
        }
        
        public void Write([In] string LineID, [In] string Msg, ulong Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (AsHex == false) {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %u", new object[] { LineID, Msg, Value }), "");
            }
            else {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = $%x", new object[] { LineID, Msg, Value }), "");
            }
        }
        
        public void Write([In] string LineID, ulong Value, [DefaultParameterValue(false)] bool AsHex) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            if (AsHex == false) {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%u", new object[] { LineID, Value }), "");
            }
            else {
                SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@$%x", new object[] { LineID, Value }), "");
            }
        }
        
        public void Write([In] string LineID, [In] string Msg, [Extended] double Value, [DefaultParameterValue(2)] int Precision) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %.*n", new object[] { LineID, Msg, Precision, Value }), "");
        }
        
        public void Write([In] string LineID, [Extended] double Value, [DefaultParameterValue(2)] int Precision) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%.*n", new object[] { LineID, Precision, Value }), "");
        }
        
        public void Write([In] string LineID, [In] string Msg, decimal Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %n", new object[] { LineID, Msg, Value }), "");
        }
        
        public void Write([In] string LineID, decimal Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%n", new object[] { LineID, Value }), "");
        }
        
        /// <summary>
        /// Uses the same suffix rule as the boolean Send, but an empty Msg gives just True or False
        /// after the '@'. Example: LineID id, Msg Ok and true give 'id@Ok = True'.
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, bool Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            string S = null;
            if (!string.IsNullOrEmpty(Msg)) {
                string Suffix = "";
                if (Msg[Msg.Length - 1] != '=') {
                    if (Msg[Msg.Length - 1] != ':') {
                        Suffix = " =";
                    }
                }
                if (Value) {
                    S = Msg + Suffix + " True";
                }
                else {
                    S = Msg + Suffix + " False";
                }
            }
            else {
                if (Value) {
                    S = "True";
                }
                else {
                    S = "False";
                }
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s", new object[] { LineID, S }), "");
        }
        
        public void Write([In] string LineID, bool Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            Write(LineID, "", Value);
        }
        
        /// <summary>
        /// The colour's text comes from its own ToString through %s.
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, System.Drawing.Color Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %s", new object[] { LineID, Msg, Value }), "");
        }
        
        public void Write([In] string LineID, System.Drawing.Color Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s", new object[] { LineID, Value }), "");
        }
        
        /// <summary>
        /// Uses GetColorDetails for the colour text, prefixed with 'Msg: ' when Msg is given.
        /// </summary>
        public void WriteColor([In] string LineID, [In] string Msg, TColor Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            string Details = null;
            if (string.IsNullOrEmpty(Msg)) {
                Details = GetColorDetails(Value);
            }
            else {
                Details = SysUtils.Format("%s: %s", new object[] { Msg, GetColorDetails(Value) });
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s", new object[] { LineID, Details }), "");
        }
        
        public void WriteColor([In] string LineID, TColor Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            WriteColor(LineID, "", Value);
        }
        
        /// <summary>
        /// %m renders the amount with the locale's currency format.
        /// </summary>
        public void WriteCurrency([In] string LineID, [In] string Msg, Currency Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %m", new object[] { LineID, Msg, Value }), "");
        }
        
        public void WriteCurrency([In] string LineID, Currency Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%m", new object[] { LineID, Value }), "");
        }
        
        /// <summary>
        /// Dates use the logger's DateTimeFormat, as SendDateTime does.
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, TDateTime Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = %s", new object[] { LineID, Msg, SysUtils.FormatDateTime(FDateTimeFormat, Value) }), "");
        }
        
        public void Write([In] string LineID, TDateTime Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s", new object[] { LineID, SysUtils.FormatDateTime(FDateTimeFormat, Value) }), "");
        }
        
        /// <summary>
        /// Points and rectangles use the same bracketed forms as the Send overloads, after the
        /// 'LineID@' prefix.
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, TPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = ( %d, %d )", new object[] { LineID, Msg, Value.X, Value.Y }), "");
        }
        
        public void Write([In] string LineID, TPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@( %d, %d )", new object[] { LineID, Value.X, Value.Y }), "");
        }
        
        public void Write([In] string LineID, [In] string Msg, TSmallPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = ( %d, %d )", new object[] { LineID, Msg, Value.X, Value.Y }), "");
        }
        
        public void Write([In] string LineID, TSmallPoint Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@( %d, %d )", new object[] { LineID, Value.X, Value.Y }), "");
        }
        
        public void Write([In] string LineID, [In] string Msg, TRect Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@%s = ( %d, %d, %d, %d )", new object[]{
                LineID, 
                Msg, 
                Value.Left, 
                Value.Top, 
                Value.Right, 
                Value.Bottom
            }), "");
        }
        
        public void Write([In] string LineID, TRect Value) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmScratchPad, SysUtils.Format("%s@( %d, %d, %d, %d )", new object[]{
                LineID, 
                Value.Left, 
                Value.Top, 
                Value.Right, 
                Value.Bottom
            }), "");
        }
        
        /// <summary>
        /// Writes an information entry to the Windows event log under the source from
        /// EventLogSourceName. This goes straight to the event log, bypassing the viewer connection
        /// and the OnSendMsg hook; the warning and error variants differ only in the entry type.
        /// </summary>
        public void LogEvent([In] string Msg, [DefaultParameterValue(0u)] uint EventId, [DefaultParameterValue((ushort)0)] ushort Category) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            System.Diagnostics.EventLog.WriteEntry(EventLogSourceName(), Msg, System.Diagnostics.EventLogEntryType.Information, (int)EventId, (short)Category);
        }
        
        public void LogWarning([In] string Msg, [DefaultParameterValue(0u)] uint EventId, [DefaultParameterValue((ushort)0)] ushort Category) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            System.Diagnostics.EventLog.WriteEntry(EventLogSourceName(), Msg, System.Diagnostics.EventLogEntryType.Warning, (int)EventId, (short)Category);
        }
        
        public void LogError([In] string Msg, [DefaultParameterValue(0u)] uint EventId, [DefaultParameterValue((ushort)0)] ushort Category) {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            System.Diagnostics.EventLog.WriteEntry(EventLogSourceName(), Msg, System.Diagnostics.EventLogEntryType.Error, (int)EventId, (short)Category);
        }
        
        /// <summary>
        /// Replaces any private connection with a new copy-data connection, freeing the old one
        /// first.
        /// </summary>
        public void ConnectUsingCopyData() {
            StopUsingCurrentConnection();
            FConnection = new TCodeSiteCopyDataConnection();
        }
        
        /// <summary>
        /// Replaces any private connection with a TCP connection to Host and Port. The shorter
        /// overloads use 3434 as the port, and the parameterless one also targets localhost.
        /// </summary>
        public void ConnectUsingTcp([In] string Host, int Port) {
            StopUsingCurrentConnection();
            FConnection = new TCodeSiteTcpConnection(Host, Port);
        }
        
        public void ConnectUsingTcp([In] string Host) {
            ConnectUsingTcp(Host, 3434);
        }
        
        public void ConnectUsingTcp() {
            ConnectUsingTcp("localhost", 3434);
        }
        
        /// <summary>
        /// Frees the private connection, so sends fall back to the manager's default connection.
        /// </summary>
        public void UseCodeSiteManagerConnection() {
            StopUsingCurrentConnection();
        }
        
        /// <summary>
        /// True when the file named by GetDispatcherFileName exists on disk; nothing is contacted.
        /// </summary>
        public bool Installed() {
            return SysUtils.FileExists(GetDispatcherFileName());
        }
        
        /// <summary>
        /// Picks the connection the same way sending does: the private one if set, otherwise the
        /// manager's default.
        /// </summary>
        public void CloseDispatcher() {
            if (FConnection == null) {
                CodeSiteManager.DefaultConnection.CloseDispatcher();
            }
            else {
                FConnection.CloseDispatcher();
            }
        }
        
        /// <summary>
        /// Sends a clear command, message type 13, with no text.
        /// </summary>
        public void Clear() {
            if (FEnabled == false || CodeSiteManager.Enabled == false) {
                return;
            }
            SendCodeSiteMsg(csmClear, "", "");
        }
        
        public TCodeSiteAboutInfo get_About() {
            return FAboutInfo;
        }
        
        public void set_About(TCodeSiteAboutInfo Value) {
            FAboutInfo = Value;
        }
        
        /// <summary>
        /// Always false, so the About property is never written to the component stream.
        /// </summary>
        public bool stored_About() {
            return false;
        }
        
        /// <summary>
        /// Goes into every message header, clipped to 40 characters, and is also used in the
        /// checkpoint label and the event log source name.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public string Category {
            get {
                return FCategory;
            }
            set {
                FCategory = value;
            }
        }
        
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(16777215)]
        public TColor CategoryColor {
            get {
                return FCategoryColor;
            }
            set {
                FCategoryColor = value;
            }
        }
        
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(0)]
        public TColor CategoryFontColor {
            get {
                return FCategoryFontColor;
            }
            set {
                FCategoryFontColor = value;
            }
        }
        
        /// <summary>
        /// Format string for date sends and writes; when empty, FormatDateTime's default layout is
        /// used.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public string DateTimeFormat {
            get {
                return FDateTimeFormat;
            }
            set {
                FDateTimeFormat = value;
            }
        }
        
        [System.ComponentModel.Browsable(true)]
        public TCodeSiteDestination Destination {
            get {
                return FDestination;
            }
            set {
                SetDestination(value);
            }
        }
        
        /// <summary>
        /// Per-logger switch, checked with the manager's flag by every send; the central send also
        /// clears it when a connection returns zero.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue((short)(-1))]
        public bool Enabled {
            get {
                return FEnabled;
            }
            set {
                FEnabled = value;
            }
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TCodeSiteSendMsgEvent get_OnSendMsg() {
            return FOnSendMsg;
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnSendMsg(TCodeSiteSendMsgEvent Value) {
            FOnSendMsg = Value;
        }
        
        /// <summary>
        /// Single-handler event: adding replaces whatever handler was set, and removing clears it
        /// only when the given delegate equals the current one. Access is synchronized on the
        /// instance.
        /// </summary>
        public event TCodeSiteSendMsgEvent OnSendMsg {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_OnSendMsg(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                if (FOnSendMsg == value) {
                    set_OnSendMsg(null);
                }
            }
        }
        
        /// <summary>
        /// The members from here on forward component naming, ownership, streaming, designer and
        /// action behaviour to TComponentHelper, TPersistentHelper and TObjectHelper. The explicit
        /// interface methods call the virtual versions so subclasses can override them.
        /// </summary>
        [return: TComponentName]
        protected internal string GetName() {
            return TComponentHelper.GetName(this);
        }
        
        [return: TComponentName]
        public string get_Name() {
            return GetName();
        }
        
        protected internal virtual void SetName([In] [TComponentName] string NewName) {
            TComponentHelper.SetName(this, NewName);
        }
        void IComponentHooks.SetName(string NewName) {
            SetName(NewName);
        }
        
        public void set_Name([In] [TComponentName] string NewName) {
            SetName(NewName);
        }
        
        public bool stored_Name() {
            return TComponentHelper.stored_Name(this);
        }
        
        [return: Variant]
        protected internal object GetTag() {
            return TComponentHelper.GetTag(this);
        }
        
        [Variant]
        [System.ComponentModel.Browsable(true)]
        public object Tag {
            get {
                return GetTag();
            }
            set {
                SetTag(value);
            }
        }
        
        protected internal void SetTag([Variant] object Value) {
            TComponentHelper.SetTag(this, Value);
        }
        
        protected internal void ChangeName([In] [TComponentName] string NewName) {
            TComponentHelper.ChangeName(this, NewName);
        }
        
        protected internal virtual void GetChildren(TGetChildProc Proc, System.ComponentModel.Component Root) {
            TComponentHelper.GetChildren(this, Proc, Root);
        }
        void IComponentHooks.GetChildren(TGetChildProc Proc, System.ComponentModel.Component Root) {
            GetChildren(Proc, Root);
        }
        
        protected internal virtual System.ComponentModel.Component GetChildOwner() {
            return TComponentHelper.GetChildOwner(this);
        }
        System.ComponentModel.Component IComponentHooks.GetChildOwner() {
            return GetChildOwner();
        }
        
        protected internal virtual System.ComponentModel.Component GetChildParent() {
            return TComponentHelper.GetChildParent(this);
        }
        System.ComponentModel.Component IComponentHooks.GetChildParent() {
            return GetChildParent();
        }
        
        protected internal virtual System.MarshalByRefObject GetOwner() {
            return TComponentHelper.GetOwner(this);
        }
        System.MarshalByRefObject IPersistent.GetOwner() {
            return GetOwner();
        }
        
        protected internal TComponentSite GetSiteObject() {
            return TComponentHelper.GetSiteObject(this);
        }
        
        protected internal void HandleDisposed(object Sender, EventArgs Args) {
            TComponentHelper.HandleDisposed(this, Sender, Args);
        }
        
        protected internal virtual void Loaded() {
            TComponentHelper.Loaded(this);
        }
        void IComponentHooks.Loaded() {
            Loaded();
        }
        
        protected internal virtual void PaletteCreated() {
            TComponentHelper.PaletteCreated(this);
        }
        void IComponentHooks.PaletteCreated() {
            PaletteCreated();
        }
        
        protected internal virtual void ReadState(TReader Reader) {
            TComponentHelper.ReadState(this, Reader);
        }
        void IComponentHooks.ReadState(TReader Reader) {
            ReadState(Reader);
        }
        
        protected internal void SetAncestor(bool Value) {
            TComponentHelper.SetAncestor(this, Value);
        }
        
        protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren) {
            TComponentHelper.SetDesigning(this, Value, SetChildren);
        }
        
        protected internal void SetInline(bool Value) {
            TComponentHelper.SetInline(this, Value);
        }
        
        protected internal void SetDesignInstance(bool Value) {
            TComponentHelper.SetDesignInstance(this, Value);
        }
        
        protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order) {
            TComponentHelper.SetChildOrder(this, Child, Order);
        }
        void IComponentHooks.SetChildOrder(System.ComponentModel.Component Child, int Order) {
            SetChildOrder(Child, Order);
        }
        
        protected internal virtual void Updating() {
            TComponentHelper.Updating(this);
        }
        void IComponentHooks.Updating() {
            Updating();
        }
        
        protected internal virtual void Updated() {
            TComponentHelper.Updated(this);
        }
        void IComponentHooks.Updated() {
            Updated();
        }
        
        protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [In] string CurName, [In] string NewName) {
            TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
        }
        void IComponentHooks.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName) {
            ValidateRename(AComponent, CurName, NewName);
        }
        
        protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent) {
            TComponentHelper.ValidateContainer(this, AComponent);
        }
        void IComponentHooks.ValidateContainer(System.ComponentModel.Component AComponent) {
            ValidateContainer(AComponent);
        }
        
        protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent) {
            TComponentHelper.ValidateInsert(this, AComponent);
        }
        void IComponentHooks.ValidateInsert(System.ComponentModel.Component AComponent) {
            ValidateInsert(AComponent);
        }
        
        protected internal virtual void WriteState(TWriter Writer) {
            TComponentHelper.WriteState(this, Writer);
        }
        void IComponentHooks.WriteState(TWriter Writer) {
            WriteState(Writer);
        }
        
        public void DestroyComponents() {
            TComponentHelper.DestroyComponents(this);
        }
        
        public void Destroying() {
            TComponentHelper.Destroying(this);
        }
        
        public virtual bool ExecuteAction(TBasicAction Action) {
            return TComponentHelper.ExecuteAction(this, Action);
        }
        
        public System.ComponentModel.Component FindComponent([In] string AName) {
            return TComponentHelper.FindComponent(this, AName);
        }
        
        public void FreeNotification(System.ComponentModel.Component AComponent) {
            TComponentHelper.FreeNotification(this, AComponent);
        }
        
        public void RemoveFreeNotification(System.ComponentModel.Component AComponent) {
            TComponentHelper.RemoveFreeNotification(this, AComponent);
        }
        
        public TComponentEnumerator GetEnumerator() {
            return TComponentHelper.GetEnumerator(this);
        }
        
        public virtual System.ComponentModel.Component GetParentComponent() {
            return TComponentHelper.GetParentComponent(this);
        }
        
        public virtual string GetNamePath() {
            return TComponentHelper.GetNamePath(this);
        }
        
        public virtual bool HasParent() {
            return TComponentHelper.HasParent(this);
        }
        
        public void InsertComponent(System.ComponentModel.Component AComponent) {
            TComponentHelper.InsertComponent(this, AComponent);
        }
        
        public void RemoveComponent(System.ComponentModel.Component AComponent) {
            TComponentHelper.RemoveComponent(this, AComponent);
        }
        
        public virtual void SetParentComponent(System.ComponentModel.Component Value) {
            TComponentHelper.SetParentComponent(this, Value);
        }
        
        public void SetSubComponent(bool IsSubComponent) {
            TComponentHelper.SetSubComponent(this, IsSubComponent);
        }
        
        public virtual bool UpdateAction(TBasicAction Action) {
            return TComponentHelper.UpdateAction(this, Action);
        }
        
        public bool IsImplementorOf([In] [IInterface] object I) {
            return TComponentHelper.IsImplementorOf(this, I);
        }
        
        public bool ReferenceInterface([In] [IInterface] object I, TOperation Operation) {
            return TComponentHelper.ReferenceInterface(this, I, Operation);
        }
        
        public static void ChangeComponentName(System.ComponentModel.Component Instance, [In] string NewName) {
            TComponentHelper.ChangeComponentName(Instance, NewName);
        }
        
        public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent) {
            TComponentHelper.SetComponentParent(Instance, Parent);
        }
        
        protected internal virtual void AssignTo(System.MarshalByRefObject Dest) {
            TPersistentHelper.AssignTo(this, Dest);
        }
        void IPersistent.AssignTo(System.MarshalByRefObject Dest) {
            AssignTo(Dest);
        }
        
        public virtual void Assign(System.MarshalByRefObject Source) {
            TPersistentHelper.Assign(this, Source);
        }
        
        public virtual IDesignerNotify GetRootDesigner() {
            return TPersistentHelper.GetRootDesigner(this);
        }
        
        public void Free() {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasType(typeof(ObjectClass))]
        public ObjectClass ClassType() {
            return TObjectHelper.ClassType(this);
        }
        
        /// <summary>
        /// Class-level queries that take a LoggerMetaclass in place of a class reference and forward
        /// to TObjectHelper.
        /// </summary>
        [TMethod(4u)]
        public static string ClassName(LoggerMetaclass Self) {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethod(4u)]
        public static bool ClassNameIs(LoggerMetaclass Self, [In] string Name) {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [TMethod(4u)]
        [return: TAliasType(typeof(ObjectClass))]
        public static ObjectClass ClassParent(LoggerMetaclass Self) {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethod(4u)]
        public static Type ClassInfo(LoggerMetaclass Self) {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethod(4u)]
        public static bool InheritsFrom(LoggerMetaclass Self, ObjectClass AClass) {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(LoggerMetaclass Self, [In] string AName) {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethod(4u)]
        public static string MethodName(LoggerMetaclass Self, System.Reflection.MemberInfo ACode) {
            return TObjectHelper.MethodName(Self, ACode);
        }
        
        public object FieldAddress([In] string AName) {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }

        #region Private Helpers
        /// <summary>
        /// Returns at most Count leading characters, or an empty string for null. Example:
        /// 'Application' with Count 4 gives 'Appl'.
        /// </summary>
        private static string CopyLeft(string S, int Count) {
            if (S == null) {
                return "";
            }
            return S.Length > Count ? S.Substring(0, Count) : S;
        }
        
        /// <summary>
        /// ColorToRGB gives red in the low byte and blue in the third byte; this repacks the colour
        /// with red in the third byte and blue in the low one. Example: red 0x12, green 0x34, blue
        /// 0x56 come in as 0x563412 and leave as 0x123456.
        /// </summary>
        private static int ColorToRgbValue(TColor C) {
            int CRef = Graphics.ColorToRGB(C);
            byte R = (byte)(CRef & 255);
            byte G = (byte)((CRef & 65280) >> 8);
            byte B = (byte)((CRef & 16711680) >> 16);
            return (R << 16) + (G << 8) + B;
        }
        
        /// <summary>
        /// Returns two uppercase hex digits for a byte by indexing the digit string with each
        /// nibble; the +1 and -1 cancel out. Example: 0xAF gives nibbles 10 and 15, so 'AF'.
        /// </summary>
        private static string ByteToHex(byte Value) {
            byte HiNib = (byte)((Value >> 4) + 1);
            byte LoNib = (byte)((Value & 15) + 1);
            return "0123456789ABCDEF"[HiNib - 1].ToString() + "0123456789ABCDEF"[LoNib - 1].ToString();
        }
        
        /// <summary>
        /// Lists the set styles in the fixed order bold, italic, underline, strike-out, each with a
        /// leading ', ' so the result can follow other text directly; no style at all gives ',
        /// Normal'.
        /// </summary>
        private static string FontStylesToString(TFontStyles Styles) {
            string Result = "";
            if (((int)Styles & 1) != 0) {
                Result += ", Bold";
            }
            if (((int)Styles & 2) != 0) {
                Result += ", Italic";
            }
            if (((int)Styles & 4) != 0) {
                Result += ", Underline";
            }
            if (((int)Styles & 8) != 0) {
                Result += ", StrikeOut";
            }
            if (string.IsNullOrEmpty(Result)) {
                Result = ", Normal";
            }
            return Result;
        }
        
        /// <summary>
        /// Formats one registry value as a padded 'name = data' line. The format string is built in
        /// two steps: with ValueLen 8, the first Format turns '%%-%ds = %%s' into '%-8s = %s',
        /// which left-aligns names in an 8-character column. An empty value name is the key's
        /// default value and shows as Default. Integers show as eight hex digits plus the decimal
        /// value, so 10 gives '0x0000000A (10)'. Binary data becomes a hex string twice the data
        /// size.
        /// </summary>
        private static void AddValueDetails([In] ref RegistryScan Scan, [In] string ValueName, int ValueLen) {
            string Value = null;
            int Len = 0;
            int I = 0;
            byte[] Data = null;
            byte[] Text = null;
            string FmtStr = SysUtils.Format("%%-%ds = %%s", new object[] { ValueLen });
            if (string.IsNullOrEmpty(ValueName)) {
                Value = SysUtils.Format(FmtStr, new object[] { "Default", Scan.Reg.ReadString(ValueName) });
            }
            else {
                switch (Scan.Reg.GetDataType(ValueName)) {
                    case TRegDataType.rdUnknown: {
                        Value = SysUtils.Format(FmtStr, new object[] { ValueName, "Unknown Data Type" });
                    }
                    break;
                    case TRegDataType.rdString:
                    case TRegDataType.rdExpandString: {
                        Value = SysUtils.Format(FmtStr, new object[] { ValueName, Scan.Reg.ReadString(ValueName) });
                    }
                    break;
                    case TRegDataType.rdInteger: {
                        I = Scan.Reg.ReadInteger(ValueName);
                        FmtStr = SysUtils.Format("%%-%ds = 0x%%.8x (%%d)", new object[] { ValueLen });
                        Value = SysUtils.Format(FmtStr, new object[] { ValueName, I, I });
                    }
                    break;
                    case TRegDataType.rdBinary: {
                        Len = Scan.Reg.GetDataSize(ValueName);
                        // A negative size gives empty buffers instead of a failed allocation.
                        Data = new byte[Len < 0 ? 0 : Len];
                        Text = new byte[Len < 0 ? 0 : Len * 2];
                        Scan.Reg.ReadBinaryData(ValueName, Data, Len);
                        Borland.Vcl.Units.Classes.BinToHex(Data, 0, ref Text, 0, Len);
                        Value = SysUtils.Format(FmtStr, new object[] { ValueName, Borland.Delphi.Units.System.StringOf(Text) });
                    }
                    break;
                }
            }
            Scan.Results.Add(Value);
        }
        
        /// <summary>
        /// Opens Key, adds a '[Key]' header and the key's values in name order, then, if subkeys
        /// are wanted, recurses into each subkey in name order with a blank line between sections.
        /// A key that cannot be opened adds nothing. The one registry object holds a single open
        /// key at a time, so the key is closed before each recursive call; the subkey names were
        /// captured beforehand, so the loop never needs the parent key reopened. Value names are
        /// padded to the key's longest value name.
        /// </summary>
        private static void GetKeyDetails([In] ref RegistryScan Scan, [In] string Key) {
            TStringList ValueNames = null;
            string SubKeyName = null;
            TStringList SubKeys = null;
            TRegKeyInfo KeyInfo = default(TRegKeyInfo);
            if (Scan.Reg.OpenKey(Key, false)) {
                ValueNames = new TStringList();
                ValueNames.Sorted = true;
                try {
                    Scan.Reg.GetKeyInfo(ref KeyInfo);
                    Scan.Results.Add("[" + Key + "]");
                    Scan.Reg.GetValueNames(ValueNames);
                    for (int i = 0; i < ValueNames.Count; i++) {
                        AddValueDetails(ref Scan, ValueNames[i], (int)KeyInfo.MaxValueLen);
                    }
                    if (Scan.ProcessSubKeys) {
                        SubKeys = new TStringList();
                        SubKeys.Sorted = true;
                        try {
                            Scan.Reg.GetKeyNames(SubKeys);
                            for (int n = 0; n < SubKeys.Count; n++) {
                                SubKeyName = Key + "\\" + SubKeys[n];
                                Scan.Reg.CloseKey();
                                Scan.Results.Add("");
                                GetKeyDetails(ref Scan, SubKeyName);
                            }
                        }
                        finally {
                            SubKeys.Free();
                        }
                    }
                }
                finally {
                    ValueNames.Free();
                }
            }
            Scan.Reg.CloseKey();
        }
        
        /// <summary>
        /// True only when every bit of StyleToCheck is set in Style, in which case the name is
        /// added; a zero mask always counts as set.
        /// </summary>
        private static bool AddStyle([In] ref DetailsData Data, int Style, uint StyleToCheck, string StyleName) {
            bool Result = (Style & (int)StyleToCheck) == (int)StyleToCheck;
            if (Result) {
                Data.Details.Add(StyleName);
            }
            return Result;
        }
        
        /// <summary>
        /// Adds a 'Name: Class' line indented by Level tabs and recurses into the child controls of
        /// windowed controls, one level deeper. A control with an empty name is left out together
        /// with everything below it.
        /// </summary>
        private static void AddControlDetails([In] ref ControlsData Data, TControl C, int Level) {
            if (!string.IsNullOrEmpty(C.Name)) {
                Data.Details.Add(Borland.Delphi.Units.System.StringOfChar('\t', Level) + C.Name + ": " + TObjectHelper.ClassName(TObjectHelper.ClassType(C)));
                if (C is TWinControl) {
                    TWinControl WinControl = C as TWinControl;
                    for (int I = 0; I < WinControl.ControlCount; I++) {
                        AddControlDetails(ref Data, WinControl.get_Controls(I), Level + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same walk over owned components: unnamed components and everything they own are skipped,
        /// and each level adds one tab.
        /// </summary>
        private static void AddComponentDetails([In] ref ComponentsData Data, System.ComponentModel.Component C, int Level) {
            if (!string.IsNullOrEmpty(TComponentHelper.get_Name(C))) {
                Data.Details.Add(Borland.Delphi.Units.System.StringOfChar('\t', Level) + TComponentHelper.get_Name(C) + ": " + TObjectHelper.ClassName(TObjectHelper.ClassType(C)));
                for (int I = 0; I < TComponentHelper.get_ComponentCount(C); I++) {
                    AddComponentDetails(ref Data, TComponentHelper.get_Components(C, I), Level + 1);
                }
            }
        }
        
        /// <summary>
        /// Builds the chain from the bottom up. At each step every line already in the list gets
        /// one more leading tab, the current control is inserted at the top, and the walk moves on
        /// to its parent. Example: a button on a panel on a form ends as 'Form1: TForm1', then one
        /// tab and 'Panel1: TPanel', then two tabs and 'Button1: TButton'.
        /// </summary>
        private static void GetParentDetails([In] ref ParentListHolder Holder, TControl C) {
            for (int i = 0; i < Holder.ParentList.Count; i++) {
                Holder.ParentList[i] = "\t" + Holder.ParentList[i];
            }
            Holder.ParentList.Insert(0, C.Name + ": " + TObjectHelper.ClassName(TObjectHelper.ClassType(C)));
            if (C.Parent != null) {
                GetParentDetails(ref Holder, C.Parent);
            }
        }

        #endregion

        #region Metaclass
        /// <summary>
        /// Class-reference type for the logger: its constructor records the logger's type handle,
        /// and CreateInstance builds a logger with the given owner.
        /// </summary>
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class LoggerMetaclass : ObjectClass {
            public LoggerMetaclass() {
                FInstanceTypeHandle = typeof(TCodeSiteLogger).TypeHandle;
            }
            
            public virtual object CreateInstance(System.ComponentModel.Component AOwner) {
                return new TCodeSiteLogger(AOwner);
            }

            protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID) {
                TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
            }
        }
        #endregion
    }
}
