using Borland.Delphi;
using Borland.Vcl;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static Borland.Delphi.Units.System;
using static Borland.Vcl.Units.Classes;
using static Borland.Vcl.Units.SysUtils;
using static Borland.Vcl.Units.Variants;
using static Borland.Vcl.Units.Windows;
using static Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging;

namespace Ralrevex.CodeSiteLogging.Vcl
{
    #region CodeSiteLogger
    /// <summary>
    /// A logging component that can be placed on a form. Per-instance state lives in the fields
    /// below: category text and colours, date format, enabled flag, checkpoint counter, an optional
    /// connection this logger owns, and a destination component it only references. Process-wide
    /// settings such as the global enabled flag, application name, timestamps and the default
    /// connection are read from CodeSiteManager each time a message is sent.
    /// </summary>
    [TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
    public class TCodeSiteLogger : System.ComponentModel.Component, System.IDisposable, Borland.Vcl.IComponentImplementor, Borland.Vcl.IPersistentImplementor
    {
        /// <summary>
        /// Message type codes written into TCodeSiteMessage.MsgType and passed through unchanged;
        /// they also decide how OnSendMsg and SendCodeSiteMsgObject treat a message. The codes are
        /// not contiguous, so a new code must avoid the values already used here and the 90..99
        /// band described below.
        /// </summary>
        private const int MsgTypeInfo = 0;
        private const int MsgTypeWarning = 1;
        private const int MsgTypeError = 2;
        private const int MsgTypeCheckPoint = 3;
        private const int MsgTypeObject = 4;
        private const int MsgTypeComponent = 5;
        private const int MsgTypeStringList = 6;
        private const int MsgTypeNote = 8;
        private const int MsgTypeEnterMethod = 9;
        private const int MsgTypeExitMethod = 10;
        private const int MsgTypeSeparator = 11;
        private const int MsgTypeClear = 13;
        private const int MsgTypeWrite = 14;
        private const int MsgTypeBitmap = 16;
        private const int MsgTypeTextFile = 17;
        private const int MsgTypeWindowHandle = 18;
        private const int MsgTypeStream = 19;
        private const int MsgTypeMemoryStatus = 20;
        private const int MsgTypeDefaultInspector = 21;
        private const int MsgTypeProperties = 22;
        private const int MsgTypeReminder = 23;
        private const int MsgTypeColor = 31;
        private const int MsgTypeRegistry = 32;
        private const int MsgTypeSystemInfo = 33;
        private const int MsgTypeXml = 35;
        private const int MsgTypeException = 37;
        private const int MsgTypeTable = 38;
        private const int MsgTypeResetSeparator = 39;
        private const int MsgTypeCollection = 41;
        private const int MsgTypeExitMethodCollapse = 43;
        private const int MsgTypeHierarchy = 44;
        /// <summary>
        /// Range markers rather than message kinds. DoOnSendMsg hides codes from
        /// MsgTypeInternalFirst up to, but not including, MsgTypeReserved (90..99) from the
        /// OnSendMsg handler. SendCodeSiteMsgObject routes codes above MsgTypeReserved to
        /// SendCustomData. SendCustomData reports an unregistered code as an offset from
        /// MsgTypePublic, MsgTypeUser or MsgTypeReserved, testing from the highest base down.
        /// </summary>
        private const int MsgTypeInternalFirst = 90;
        private const int MsgTypeReserved = 100;
        private const int MsgTypeUser = 1000;
        private const int MsgTypePublic = 33000;

        /// <summary>
        /// Value behind the About accessors; stored_About returns false, so it is not written when
        /// the component is streamed.
        /// </summary>
        private TCodeSiteAboutInfo FAboutInfo;
        /// <summary>
        /// Checked first by most public send methods. It starts as CodeSiteManager.Enabled at
        /// construction. SendCodeSiteMsgDetails sets it to false when a connection returns 0, after
        /// which sends are skipped until Enabled is set true again.
        /// </summary>
        private bool FEnabled;
        /// <summary>
        /// Included in every message after truncation to MaxCategoryLength. It is also the
        /// checkpoint label prefix when non-empty, and it is appended to the application name to
        /// form the event log source.
        /// </summary>
        private string FCategory;
        /// <summary>
        /// Converted with GetRGBColor on each send, so system colour constants are resolved when a
        /// message goes out, not when the property is set.
        /// </summary>
        private TColor FCategoryColor;
        private TColor FCategoryFontColor;
        /// <summary>
        /// Format string given to FormatDateTime by SendDateTime and by the TDateTime Write
        /// overloads; the constructor sets it empty.
        /// </summary>
        private string FDateTimeFormat;
        /// <summary>
        /// Incremented before each AddCheckPoint message, so the first checkpoint after
        /// construction or ResetCheckPoint is numbered 1.
        /// </summary>
        private int FCheckPointCounter;
        /// <summary>
        /// Connection owned by this logger, created by ConnectUsingCopyData or ConnectUsingTcp and
        /// freed by StopUsingCurrentConnection, which Dispose also calls. While it is null,
        /// messages go through CodeSiteManager.DefaultConnection.
        /// </summary>
        private TCodeSiteConnection FConnection;
        /// <summary>
        /// Passed by reference, together with FDispatchIDDate, to every SendCodeSiteMessage call,
        /// so the connection can read and update this per-logger state between messages. No other
        /// member of this class reads or writes the pair.
        /// </summary>
        private uint FDispatchID;
        private TTimeStamp FDispatchIDDate;
        /// <summary>
        /// Referenced, not owned. SetDestination registers this logger for free notification, and
        /// Notification clears the field when the destination is removed, so the reference does not
        /// outlive the destination's removal.
        /// </summary>
        private TCodeSiteDestination FDestination;
        /// <summary>
        /// A single handler, not a multicast list: the event's add accessor replaces it.
        /// DoOnSendMsg invokes it before a message is sent.
        /// </summary>
        private TCodeSiteSendMsgEvent FOnSendMsg;
        /// <summary>
        /// Guards Dispose, so the owned connection is freed and base.Dispose runs at most once.
        /// </summary>
        private bool Disposed_;

        /// <summary>
        /// These small structs bundle the output list so the static recursive helpers can share one
        /// accumulator through a ref parameter instead of instance fields. The registry variant
        /// also carries the open TRegistry and the subkey option.
        /// </summary>
        private struct HWndDetailsData
        {
            public TStrings Details;
        }

        private struct RegistryData
        {
            /// <summary>
            /// A single TRegistry is reused through the whole recursive walk. Only one key is open
            /// at a time, which is why DoSendRegKeyValues closes the current key before descending.
            /// </summary>
            public TRegistry Reg;
            public TStringList Results;
            /// <summary>
            /// When true, DoSendRegKeyValues also walks every subkey, depth first in sorted name
            /// order.
            /// </summary>
            public bool ProcessSubKeys;
        }

        private struct ControlsData
        {
            public TStrings Details;
        }

        private struct ComponentsData
        {
            public TStrings Details;
        }

        private struct ParentsData
        {
            public TStrings ParentList;
        }

        #region Internal Method Implementations
        /// <summary>
        /// Reads the streamed DestinationDetails value. It builds a new destination owned by this
        /// logger's owner, names it from the "CSDestination" prefix through GetNewComponentName,
        /// and loads its settings from the string. It then assigns the destination through the
        /// Destination setter so free notification is registered.
        /// </summary>
        internal void ReadDestinationDetails(TReader Reader)
        {
            TCodeSiteDestination NewDestination = new TCodeSiteDestination(TComponentHelper.get_Owner(this));
            NewDestination.Name = GetNewComponentName(TComponentHelper.get_Owner(this), "CSDestination", false);
            NewDestination.AsString = Reader.ReadString();
            Destination = NewDestination;
        }

        /// <summary>
        /// Reads a streamed string value and throws it away, so a form that still contains one of
        /// these property entries loads without error.
        /// </summary>
        internal void ReadOldStringProperty(TReader Reader)
        {
            Reader.ReadString();
        }

        /// <summary>
        /// Same as ReadOldStringProperty for integer entries: the reader has to move past the value
        /// even though nothing keeps it.
        /// </summary>
        internal void ReadOldIntegerProperty(TReader Reader)
        {
            Reader.ReadInteger();
        }
        #endregion

        #region Standard Component Implementations
        /// <summary>
        /// Registers filer entries that are only read: every writer is null, so these names are
        /// accepted when a form is loaded but never written back. DestinationDetails turns into a
        /// destination component; the other three values are read and dropped.
        /// </summary>
        protected internal virtual void DefineProperties(TFiler Filer)
        {
            TComponentHelper.DefineProperties(this, Filer);
            Filer.DefineProperty("DestinationDetails", new TReaderProc(ReadDestinationDetails), (TWriterProc)null, false);
            Filer.DefineProperty("HexNumPrefix", new TReaderProc(ReadOldStringProperty), (TWriterProc)null, false);
            Filer.DefineProperty("HexViewWidth", new TReaderProc(ReadOldIntegerProperty), (TWriterProc)null, false);
            Filer.DefineProperty("QuoteChar", new TReaderProc(ReadOldStringProperty), (TWriterProc)null, false);
        }

        /// <summary>
        /// Explicit interface members like this one forward to the protected virtual method, so a
        /// subclass override is reached whether the framework calls through the interface or calls
        /// the method directly.
        /// </summary>
        void Borland.Vcl.IPersistentImplementor.DefineProperties(TFiler Filer)
        {
            this.DefineProperties(Filer);
        }

        /// <summary>
        /// Runs the standard handling first, then clears the destination reference when that
        /// destination is the component being removed. Without this step the Destination property
        /// would still return the removed destination.
        /// </summary>
        protected internal virtual void Notification(System.ComponentModel.Component AComponent, TOperation Operation)
        {
            TComponentHelper.Notification(this, AComponent, Operation);
            if (Operation == TOperation.opRemove && object.Equals(AComponent, FDestination))
            {
                SetDestination(null);
            }
        }

        void Borland.Vcl.IComponentImplementor.Notification(System.ComponentModel.Component AComponent, TOperation Operation)
        {
            this.Notification(AComponent, Operation);
        }
        #endregion

        #region ICodeSiteLogger Methods
        /// <summary>
        /// Maps an inspector kind to the message type used to display the details. The three stock
        /// kinds give MsgTypeProperties (22), MsgTypeTable (38) and MsgTypeHierarchy (44). itCustom
        /// passes CustomMsgType through unchanged, so 1005 stays 1005. Any other kind falls back to
        /// MsgTypeDefaultInspector (21).
        /// </summary>
        protected internal int InspectorTypeToMsgType(TCodeSiteInspectorType InspectorType, int CustomMsgType)
        {
            int Result;

            switch (InspectorType)
            {
                case TCodeSiteInspectorType.itStockProperties:
                    Result = MsgTypeProperties;
                    break;


                case TCodeSiteInspectorType.itStockTable:
                    Result = MsgTypeTable;
                    break;


                case TCodeSiteInspectorType.itStockHierarchy:
                    Result = MsgTypeHierarchy;
                    break;


                case TCodeSiteInspectorType.itCustom:
                    Result = CustomMsgType;
                    break;

                default:
                    Result = MsgTypeDefaultInspector;
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Makes control characters visible in message text. Tab, line feed and carriage return
        /// become [TAB], [LF] and [CR]; other characters below a space become [#n] with the decimal
        /// code; everything else is copied. Example: "a\tb\x01" gives "a[TAB]b[#1]". It is called
        /// only when CodeSiteManager.EncodeNonvisibleCharacters is set.
        /// </summary>
        protected internal string TranslateSpecialCharacters([In] string S)
        {
            int i;
            string Result;

            Result = "";
            // One-based loop that reads S[i - 1]. A null S gives an upper bound of 0, so the
            // result is an empty string rather than an exception.
            for (i = 1; i <= (S?.Length ?? 0); i++)
                switch (S[i - 1])
                {
                    case '\t':
                        Result = Result + "[TAB]";
                        break;


                    case '\x0A':
                        Result = Result + "[LF]";
                        break;


                    case '\x0D':
                        Result = Result + "[CR]";
                        break;

                    default:
                        if (S[i - 1] >= ' ')
                            Result = Result + S[i - 1].ToString();
                        else
                            Result = Result + Borland.Vcl.Units.SysUtils.Format("[#%d]", (int)S[i - 1]);
                    break;
                }

            return Result;
        }

        /// <summary>
        /// Frees the logger's own connection and forgets it. Afterwards FConnection is null, so
        /// later sends fall back to CodeSiteManager.DefaultConnection. Calling it when there is no
        /// connection does nothing.
        /// </summary>
        protected internal void StopUsingCurrentConnection()
        {
            if (FConnection != null)
            {
                FConnection.Free(); FConnection = null;
            }
        }

        /// <summary>
        /// Ignores an assignment of the object already held. A new non-null destination is asked to
        /// notify this logger when it is freed, which is what lets Notification clear the field.
        /// </summary>
        protected internal void SetDestination(TCodeSiteDestination Value)
        {
            if (!object.Equals(FDestination, Value))
            {
                FDestination = Value;
                if (Value != null)
                    Value.FreeNotification(this);
            }
        }

        /// <summary>
        /// Gives the OnSendMsg handler a TCodeSiteMsgData copy of the outgoing message and returns
        /// true when the handler was invoked. Handled is passed through by reference, and
        /// SendCodeSiteMsgDetails drops the message when the handler sets it true. When no handler
        /// is assigned, or the type falls in the internal band, nothing happens and false is
        /// returned.
        /// </summary>
        protected internal bool DoOnSendMsg(int MsgType, string Msg, string Details, [In] string TypeName, TTimeStamp TimeStamp, ref bool Handled)
        {
            bool Result;
            TCodeSiteMsgData Data = default;

            Result = false;
            if (FOnSendMsg != null)
                if (MsgType < MsgTypeInternalFirst || MsgType >= MsgTypeReserved)
                {
                    // Setting Text splits the details string on line breaks into separate list
                    // entries. The list is freed in the finally block right after the handler
                    // returns, so a handler must copy the lines if it needs them later.
                    Data.MsgType = MsgType; Data.MsgText = Msg; Data.Details = new TStringList(); Data.Details.Text = Details;
                    try
                    {
                        Data.ProcessID = CodeSiteManager.ProcessID; Data.ThreadName = CodeSiteManager.GetCurrentThreadName(); Data.ComputerName = CodeSiteManager.ComputerName; Data.AppName = CodeSiteManager.AppName; Data.TypeName = TypeName; Data.Category = FCategory; Data.CategoryColor = FCategoryColor; Data.CategoryFontColor = FCategoryFontColor; Data.TimeStamp = TimeStamp;
                        FOnSendMsg(this, Data, ref Handled);
                    }
                    finally { Data.Details.Free(); }
                    // Set whenever the handler ran, whether or not it marked the message handled;
                    // the caller checks Handled separately.
                    Result = true;
                }

            return Result;
        }

        /// <summary>
        /// Central path reached by the message-sending methods of this class. It takes one
        /// timestamp, offers the message to OnSendMsg, and stops if the message was handled.
        /// Otherwise it fills a TCodeSiteMessage with text, details and truncated metadata, sends
        /// it, and returns the connection's result. It returns 0 both when the handler consumed the
        /// message and when the connection reports 0, but only the second case disables the logger.
        /// It does not check Enabled itself, so its callers do.
        /// </summary>
        protected internal virtual int SendCodeSiteMsgDetails(int MsgType, [In] string Msg, [In] string Details, [In] string TypeName)
        {
            int Result = default;
            TCodeSiteMessage Data;
            TTimeStamp TimeStamp;
            bool Handled;

            Data = new TCodeSiteMessage();
            try
            {
                Result = 0;
                // One timestamp is taken and reused for the handler data and the outgoing message,
                // so both carry the same time.
                TimeStamp = CodeSiteManager.GetTimeStamp();
                Handled = false;
                if (DoOnSendMsg(MsgType, Msg, Details, TypeName, TimeStamp, ref Handled))
                {
                    Result = 0;
                    // Returning inside the try still runs the finally that frees Data, and it
                    // skips the Enabled reset below.
                    if (Handled)
                        return Result;
                }

                Data.MsgType = MsgType;
                // Only the message text is encoded; Details is sent as given, so multi-line
                // details keep their line breaks.
                if (CodeSiteManager.EncodeNonvisibleCharacters)
                    Data.MsgText = TranslateSpecialCharacters(Msg);
                else
                    Data.MsgText = Msg;
                Data.Details = Details;
                Data.TimeStamp = (System.DateTime)Borland.Vcl.Units.SysUtils.TimeStampToDateTime(TimeStamp);
                Data.TimeBias = CodeSiteManager.TimeBias;
                Data.ProcessID = CodeSiteManager.ProcessID;
                // Each metadata string is cut to its limit from CodeSiteGlobal, and Truncate turns
                // null values into empty strings. For example, a thread name longer than
                // MaxThreadNameLength keeps only its first MaxThreadNameLength characters.
                Data.ThreadName = Truncate(CodeSiteManager.GetCurrentThreadName(), Units.CodeSiteGlobal.MaxThreadNameLength);
                Data.AppName = Truncate(CodeSiteManager.AppName, Units.CodeSiteGlobal.MaxAppNameLength);
                Data.ComputerName = Truncate(CodeSiteManager.ComputerName, Units.CodeSiteGlobal.MaxComputerNameLength);
                Data.TypeName = Truncate(TypeName, Units.CodeSiteGlobal.MaxTypeNameLength);
                Data.Category = Truncate(FCategory, Units.CodeSiteGlobal.MaxCategoryLength);
                // TColor keeps red in the low byte; GetRGBColor moves red to the high byte of the
                // 24-bit value sent here (see the worked example there).
                Data.CategoryColor = GetRGBColor(FCategoryColor);
                Data.CategoryFontColor = GetRGBColor(FCategoryFontColor);
                {
                    // The connection is chosen per message, so switching with the ConnectUsing
                    // methods or UseCodeSiteManagerConnection takes effect on the next send.
                    TCodeSiteConnection CurrentConnection = (FConnection == null) ? CodeSiteManager.DefaultConnection : FConnection;
                    Result = CurrentConnection.SendCodeSiteMessage(this, ref FDispatchID, ref FDispatchIDDate, Data);
                }
                // A zero result turns this logger off through the Enabled property. Later sends
                // check FEnabled first and are skipped until Enabled is set true again. Only this
                // instance's flag is changed; CodeSiteManager is not touched.
                if (Result == 0)
                {
                    Enabled = false;
                }

            }
            finally { Data.Free(); }

            return Result;
        }

        /// <summary>
        /// Shortcut for messages without details; it passes an empty details string.
        /// </summary>
        protected internal void SendCodeSiteMsg(int MsgType, [In] string Msg, [In] string TypeName)
        {
            SendCodeSiteMsgDetails(MsgType, Msg, "", TypeName);
        }

        /// <summary>
        /// Lets an object format itself. The object fills the details list, names its inspector
        /// kind and type name, and supplies the message type used when the kind is itCustom. The
        /// type name is cut to MaxTypeNameLength. A null CustomData sends nothing.
        /// </summary>
        protected internal void SendCustomFormattedObject(string Msg, ICodeSiteCustomData CustomData)
        {
            TStringList Details;
            int MsgType;
            string TypeName;

            if (CustomData != null)
            {
                Details = new TStringList();
                try
                {
                    CustomData.GetFormattedData(Details);
                    MsgType = InspectorTypeToMsgType(CustomData.InspectorType(), CustomData.MsgType()); TypeName = Truncate(CustomData.TypeName(), Units.CodeSiteGlobal.MaxTypeNameLength);
                    SendMsgDetails(MsgType, Msg, Details, TypeName);
                }
                finally { Details.Free(); }
            }
        }

        /// <summary>
        /// Produces a hex dump from the stream's current position to its end, eight bytes per row.
        /// Each row has an eight-digit hex offset, the hex bytes, " | ", and then the bytes as
        /// characters. Rows are aligned to offsets that are multiples of 8, so a dump that starts
        /// mid-row is padded on the left. The stream position is put back afterwards, so the caller
        /// can keep using the stream.
        /// </summary>
        protected internal void GetHexViewFromStream(TStream Stream, TStrings View)
        {
            int b;
            int Col = default;
            int PrefixLen;
            int Size;
            int StartPos;
            int Count;
            byte[] Data;
            string HexStr;
            Data = new byte[8];

            // Saved before reading and restored after the loop.
            StartPos = (int)Stream.Position;
            Size = (int)Stream.Size;
            while (Stream.Position < Size)
            {
                Count = 8;
                PrefixLen = 0;
                // Alignment step. Example: starting at position 3 gives b = 3, so PrefixLen = 3
                // and only 5 bytes are read. That row is labelled 00000000 and shows three blank
                // columns before the first byte. The next row starts at position 8 with b = 0 and
                // a full 8 bytes.
                b = (int)(Stream.Position % 8);
                if (b != 0)
                {
                    PrefixLen = b;
                    Count = 8 - b;
                    for (int i = 1; i <= PrefixLen; i++)
                        Data[i - 1] = 32;
                }

                // Uses the offset of the row's first column, not of the first byte read, so a
                // padded row still carries an aligned label.
                HexStr = Borland.Vcl.Units.SysUtils.IntToHex(Stream.Position - PrefixLen, 8) + ": ";
                // Bytes are stored after the padding slots. Col holds the number of bytes actually
                // read, which is smaller than Count on a short last row.
                Col = Stream.Read(ref Data, PrefixLen, Count);
                if (PrefixLen > 0)
                    for (int i = 1; i <= PrefixLen; i++)
                        HexStr = HexStr + "   ";
                for (int i = 1; i <= Col; i++)
                    HexStr = HexStr + HexByte(Data[i + PrefixLen - 1]) + " ";
                // Pads short rows to eight columns so the character column lines up. Example: a
                // 20-byte stream read from position 0 gives rows at 0, 8 and 16; the last row has
                // Col = 4, so columns 4 to 7 become blanks.
                for (b = Col + PrefixLen; b <= 7; b++)
                    HexStr = HexStr + "   ";
                HexStr = HexStr + " | ";
                if (PrefixLen > 0)
                    for (int i = 1; i <= PrefixLen; i++)
                        HexStr = HexStr + " ";
                // Bytes below 32 print as '.'; every other byte becomes the character with that
                // code point (0..255).
                for (int i = 1; i <= Col; i++)
                    if (Data[i + PrefixLen - 1] < ' ')
                        HexStr = HexStr + ".";
                    else
                        HexStr = HexStr + System.Char.ConvertFromUtf32(Data[i + PrefixLen - 1]);
                View.Add(HexStr);
            }

            Stream.Position = StartPos;
        }

        /// <summary>
        /// Loads the stream's text into View through TStrings.LoadFromStream, which does the
        /// decoding and line splitting. Unlike GetHexViewFromStream, this method does not save or
        /// restore Stream.Position itself.
        /// </summary>
        protected internal void GetTextFromStream(TStream Stream, TStrings View)
        {
            View.LoadFromStream(Stream);
        }

        /// <summary>
        /// Adds seven name=value lines from GlobalMemoryStatus. The first is the load percentage;
        /// the rest are totals and available amounts, converted from bytes to kilobytes by shifting
        /// right 10 bits and formatted with thousands separators. Example: 2147483648 bytes of
        /// physical memory gives "Total Physical Memory=2,097,152" when the separator is a comma.
        /// </summary>
        protected internal void GetMemoryStatus(TStrings StatusList)
        {
            _MEMORYSTATUS Buffer;

            GlobalMemoryStatus(out Buffer);
            StatusList.Add("Memory Load=" + Borland.Vcl.Units.SysUtils.IntToStr(Buffer.dwMemoryLoad) + "%");
            StatusList.Add("Total Physical Memory=" + Borland.Vcl.Units.SysUtils.FormatFloat("#,#0", Buffer.dwTotalPhys >> 10));
            StatusList.Add("Avail Physical Memory=" + Borland.Vcl.Units.SysUtils.FormatFloat("#,#0", Buffer.dwAvailPhys >> 10));
            StatusList.Add("Total Page File=" + Borland.Vcl.Units.SysUtils.FormatFloat("#,#0", Buffer.dwTotalPageFile >> 10));
            StatusList.Add("Avail Page File=" + Borland.Vcl.Units.SysUtils.FormatFloat("#,#0", Buffer.dwAvailPageFile >> 10));
            StatusList.Add("Total Virtual Memory=" + Borland.Vcl.Units.SysUtils.FormatFloat("#,#0", Buffer.dwTotalVirtual >> 10));
            StatusList.Add("Avail Virtual Memory=" + Borland.Vcl.Units.SysUtils.FormatFloat("#,#0", Buffer.dwAvailVirtual >> 10));
        }

        /// <summary>
        /// Adds name=value lines for the OS version, machine and user names, screen size, pixels
        /// per inch and colour depth. The lines that consist of "=" alone are spacer entries
        /// between these groups.
        /// </summary>
        protected internal void GetSystemInfo(TStrings InfoList)
        {
            uint DC;
            int DPI;
            int BPP;
            _OSVERSIONINFO VersionInfo = new _OSVERSIONINFO();
            // GetVersionEx needs the structure size filled in before the call. Marshal.SizeOf
            // computes it from the marshalled layout of the structure.
            VersionInfo.dwOSVersionInfoSize = (uint)(Marshal.SizeOf(typeof(_OSVERSIONINFO)));

            string Major = default; string Minor = default; string OS = default; string Build = default; string CSDVersion = default;
            // If the call fails, the version strings stay null and the lines below are written
            // with empty values.
            if (GetVersionEx(ref VersionInfo))
            {
                Major = Borland.Vcl.Units.SysUtils.IntToStr(VersionInfo.dwMajorVersion);
                Minor = Borland.Vcl.Units.SysUtils.IntToStr(VersionInfo.dwMinorVersion);

                // Maps the platform id and version numbers to a display name. A platform or major
                // version not listed leaves OS null, so "Platform=" is written with nothing after
                // it.
                switch (VersionInfo.dwPlatformId)
                {
                    case VER_PLATFORM_WIN32_WINDOWS:
                        if (VersionInfo.dwMinorVersion >= 90)
                        {
                            OS = "Windows ME";
                        }
                        else if (VersionInfo.dwMinorVersion >= 10)
                        {
                            OS = "Windows 98";
                        }
                        else
                        {
                            OS = "Windows 95";
                        }

                        break;

                    case VER_PLATFORM_WIN32_NT:
                        if (VersionInfo.dwMajorVersion == 3)
                        {
                            OS = "Windows NT 3.51";
                        }
                        else if (VersionInfo.dwMajorVersion == 4)
                        {
                            OS = "Windows NT 4.0";
                        }
                        else if (VersionInfo.dwMajorVersion == 5)
                        {
                            if (VersionInfo.dwMinorVersion >= 2)
                            {
                                OS = "Windows 2003";
                            }
                            else if (VersionInfo.dwMinorVersion >= 1)
                            {
                                OS = "Windows XP";
                            }
                            else
                            {
                                OS = "Windows 2000";
                            }
                        }
                        else if (VersionInfo.dwMajorVersion == 6)
                        {
                            OS = "Longhorn";
                        }

                        break;
                }


                Build = Borland.Vcl.Units.SysUtils.IntToStr(VersionInfo.dwBuildNumber);
                CSDVersion = VersionInfo.szCSDVersion;
            }

            InfoList.Add("Platform=" + OS);
            InfoList.Add("Major Version=" + Major);
            InfoList.Add("Minor Version=" + Minor);
            InfoList.Add("Build Number=" + Build);
            InfoList.Add("Other Info=" + CSDVersion);
            InfoList.Add("=");
            InfoList.Add("Computer Name=" + System.Environment.MachineName);
            InfoList.Add("User Name=" + System.Environment.UserName);
            InfoList.Add("=");
            InfoList.Add("Screen Width=" + Borland.Vcl.Units.SysUtils.IntToStr(GetSystemMetrics(SM_CXSCREEN)));
            InfoList.Add("Screen Height=" + Borland.Vcl.Units.SysUtils.IntToStr(GetSystemMetrics(SM_CYSCREEN)));
            // Screen device context (window handle 0), released in the finally block even if a
            // GetDeviceCaps call throws.
            DC = GetDC(0u);
            try
            {
                DPI = GetDeviceCaps(DC, LOGPIXELSX);
                InfoList.Add("Pixels Per Inch=" + Borland.Vcl.Units.SysUtils.IntToStr(DPI));
                // 96 pixels per inch is reported as small fonts; any other value is reported as
                // not.
                if (DPI == 96)
                    InfoList.Add("Small Fonts=True");
                else
                    InfoList.Add("Small Fonts=False");
                BPP = GetDeviceCaps(DC, BITSPIXEL);
                {
                    string ColorDepth;
                    // Bits per pixel mapped to a label; any value other than 8, 16, 24 or 32
                    // reports "Unknown".
                    switch (BPP)
                    {
                        case 8:
                            ColorDepth = "256 Colors";
                            break;

                        case 16:
                            ColorDepth = "High Color (16-bit)";
                            break;

                        case 24:
                            ColorDepth = "True Color (24-bit)";
                            break;

                        case 32:
                            ColorDepth = "True Color (32-bit)";
                            break;

                        default:
                            ColorDepth = "Unknown";
                            break;
                    }
                    InfoList.Add("Color Depth=" + ColorDepth);
                }
            }
            finally { ReleaseDC(0u, DC); }
        }

        /// <summary>
        /// Adds one line per collection item in the form "index - DisplayName|props". The props are
        /// the item's property lines from GetPropertyValues, joined with ';' through DelimitedText.
        /// Example: item 0 with display name "Col" gives "0 - Col|" followed by its sorted
        /// Name=Value pairs. The shared PropertyValues list is cleared for each item so values do
        /// not carry over.
        /// </summary>
        protected internal void GetCollectionItems(TCollection Collection, TStrings Details)
        {
            int I;
            TCodeSiteStringList PropertyValues;

            PropertyValues = new TCodeSiteStringList(); PropertyValues.Delimiter = ';';
            try
            {
                for (I = 0; I <= Collection.Count - 1; I++)
                {
                    PropertyValues.Clear();
                    GetPropertyValues(Collection.Items[I], PropertyValues);
                    Details.Add(Borland.Vcl.Units.SysUtils.Format("%d - %s|%s", I, Collection.Items[I].DisplayName, PropertyValues.DelimitedText));
                }
            }
            finally { PropertyValues.Free(); }
        }

        /// <summary>
        /// Guard for object sends. A null object produces an error message that contains Msg, and
        /// the method returns false. Any non-null object returns true without further checks.
        /// </summary>
        protected internal bool CheckObject([In] string Msg, [In] object Obj)
        {
            bool Result = false;

            if (Obj == null)
                SendError("Send Data Error:  %s: Object is nil", Msg);
            else
                Result = true;

            return Result;
        }

        /// <summary>
        /// Sends the object's property dump (see GetPropertyValues) as an object message. The type
        /// name is the class name obtained from TObjectHelper.
        /// </summary>
        protected internal void SendObjectProperties([In] string Msg, object Obj, [In] string TypeName)
        {
            TStringList Details;

            Details = new TStringList();
            try
            {
                GetPropertyValues(Obj, Details);
                SendMsgDetails(MsgTypeObject, Msg, Details, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
            }
            finally { Details.Free(); }
        }

        /// <summary>
        /// Chooses how to send an object once the enabled and null checks pass. A type code above
        /// MsgTypeReserved (100) goes to the formatter registered for that code. Otherwise, an
        /// object implementing ICodeSiteCustomData formats itself, a boxed value type is sent as
        /// one line "Msg = value" with its full type name, and anything else gets a property dump.
        /// Example: Send("Count", (object)5) sends "Count = 5" with type name System.Int32.
        /// </summary>
        protected internal void SendCodeSiteMsgObject(int MsgType, [In] string Msg, [In] object Obj)
        {
            bool Supports;
            ICodeSiteCustomData CustomData;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    if (CheckObject(Msg, Obj))
                    {
                        // The test is strictly greater, so code 100 itself is not routed to a
                        // formatter and takes the branches below.
                        if (MsgType > MsgTypeReserved)
                            SendCustomData(MsgType, Msg, ref Obj);
                        else
                        {
                            // Supports also returns the interface reference; CustomData is used
                            // only when Supports is true.
                            Supports = Borland.Vcl.Units.SysUtils.Supports(Obj, typeof(ICodeSiteCustomData).TypeHandle, out object Intf);
                            CustomData = Intf as ICodeSiteCustomData;
                            if (Supports)
                            {
                                SendCustomFormattedObject(Msg, CustomData);
                            }
                            else if (Obj is ValueType)
                                SendCodeSiteMsg(MsgType, Msg + " = " + Obj.ToString(), Obj.GetType().FullName);
                            else
                                SendObjectProperties(Msg, Obj, Obj.GetType().FullName);
                        }
                    }
        }

        /// <summary>
        /// Writes the component with the VCL streaming system into a binary stream and rewinds it.
        /// ObjectBinaryToText then converts it to the textual form, which is rewound in turn and
        /// loaded into S as lines. Each rewind puts the next reader at the start of the data just
        /// written.
        /// </summary>
        protected internal void ComponentToText(System.ComponentModel.Component Component, TStrings S)
        {
            TMemoryStream BinaryStream;
            TMemoryStream TextStream;

            BinaryStream = new TMemoryStream();
            BinaryStream.WriteComponent(Component);
            BinaryStream.Seek(0L, TSeekOrigin.soBeginning);
            TextStream = new TMemoryStream();
            try
            {
                Borland.Vcl.Units.Classes.ObjectBinaryToText(BinaryStream, TextStream);
                TextStream.Seek(0L, TSeekOrigin.soBeginning);
                S.LoadFromStream(TextStream);
            }
            finally
            {
                BinaryStream.Free();
                TextStream.Free();
            }
        }

        /// <summary>
        /// Builds sorted Name=Value lines for an object's properties through TypeDescriptor.
        /// Browsable properties are listed, plus a property called Name even when it is not
        /// browsable. Common structures get compact formats and null values show as "nil". Fonts
        /// and other non-string objects also list their browsable child properties as
        /// "Parent.Child". Values are gathered in a SortedList keyed by name, which orders the
        /// output; SortedList.Add throws ArgumentException if the same key is added twice.
        /// </summary>
        protected internal void GetPropertyValues(object Obj, TStrings PropertyValues)
        {
            System.ComponentModel.PropertyDescriptor Member;
            System.Collections.SortedList Values;
            System.ComponentModel.PropertyDescriptorCollection PropertyList;
            System.ComponentModel.PropertyDescriptor ListItem;
            int i;
            bool NewPropertyDescs;
            object Data;
            System.Attribute[] ArgList;
            TRect R;
            System.Drawing.Rectangle DrawingRect;
            TPoint P;
            TSmallPoint SP;
            System.Drawing.Point DrawingPoint;
            TSize S;
            System.Drawing.Size DrawingSize;
            TFont F;
            System.Drawing.Font DrawingFont;
            System.Drawing.Color C;

            Values = new System.Collections.SortedList();
            // Uses TypeDescriptor rather than plain reflection, so custom type descriptors and
            // description providers can change which properties are listed.
            PropertyList = System.ComponentModel.TypeDescriptor.GetProperties(Obj);
            foreach (object PropertyItem in PropertyList)
            {
                Member = PropertyItem as System.ComponentModel.PropertyDescriptor;
                // The comparison is ordinal, so only a property spelled exactly "Name" bypasses
                // the browsable filter.
                if (Member.IsBrowsable || System.String.CompareOrdinal(Member.Name, "Name") == 0)
                {
                    Data = Member.GetValue(Obj);
                    NewPropertyDescs = false;
                    // A null value skips every branch below and is listed as "nil".
                    if (Data != null)
                        if (Data is TRect)
                        {
                            // VCL rectangles are shown as Left, Top, Right, Bottom, for example "(
                            // 10, 10, 110, 60 )". The System.Drawing.Rectangle branch below shows
                            // Left, Top, Width, Height instead, giving "( 10, 10, 100, 50 )" for
                            // the same area.
                            R = (TRect)Data;
                            Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("( %d, %d, %d, %d )", R.Left, R.Top, R.Right, R.Bottom));
                        }
                        else
                        {
                            if (Data is System.Drawing.Rectangle)
                            {
                                DrawingRect = (System.Drawing.Rectangle)(Data);
                                Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("( %d, %d, %d, %d )", DrawingRect.Left, DrawingRect.Top, DrawingRect.Width, DrawingRect.Height));
                            }
                            else
                            {
                                if (Data is TSize)
                                {
                                    S = (TSize)Data;
                                    Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%d, %d", S.Width, S.Height));
                                }
                                else
                                {
                                    if (Data is System.Drawing.Size)
                                    {
                                        DrawingSize = (System.Drawing.Size)(Data);
                                        Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%d, %d", DrawingSize.Width, DrawingSize.Height));
                                    }
                                    else
                                    {
                                        if (Data is TPoint)
                                        {
                                            P = (TPoint)Data;
                                            Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%d, %d", P.X, P.Y));
                                        }
                                        else
                                        {
                                            if (Data is TSmallPoint)
                                            {
                                                SP = (TSmallPoint)Data;
                                                Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%d, %d", SP.X, SP.Y));
                                            }
                                            else
                                            {
                                                if (Data is System.Drawing.Point)
                                                {
                                                    DrawingPoint = (System.Drawing.Point)(Data);
                                                    Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%d, %d", DrawingPoint.X, DrawingPoint.Y));
                                                }
                                                else
                                                {
                                                    if (Data is TFont)
                                                    {
                                                        F = Data as TFont;
                                                        // The font line is "Name, Size " followed by
                                                        // CreateFontStylesString's text, which itself begins
                                                        // with ", ". A 10-point bold font therefore gives
                                                        // "Name, 10 , Bold".
                                                        Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%s, %d %s", F.Name, F.Size, CreateFontStylesString(F.Style)));
                                                        NewPropertyDescs = true;
                                                    }
                                                    else
                                                    {
                                                        if (Data is System.Drawing.Font)
                                                        {
                                                            DrawingFont = Data as System.Drawing.Font;
                                                            // The size uses %g, so a fractional point size such
                                                            // as 8.25 keeps its decimals.
                                                            Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%s, %g, %s", DrawingFont.Name, DrawingFont.Size, DrawingFont.Style));
                                                            NewPropertyDescs = true;
                                                        }
                                                        else
                                                        {
                                                            if (Data is System.Drawing.Color)
                                                            {
                                                                C = (System.Drawing.Color)(Data);
                                                                // Known colours appear by name, such as "Red"; other
                                                                // colours appear as "r, g, b", without alpha.
                                                                if (C.IsNamedColor)
                                                                    Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%s", C.Name));
                                                                else
                                                                    Values.Add(Member.Name, Borland.Vcl.Units.SysUtils.Format("%d, %d, %d", C.R, C.G, C.B));
                                                            }
                                                            else
                                                            {
                                                                // A character value of 0 is shown as an empty string
                                                                // instead of a NUL character.
                                                                if (Data is char && ((char)Data == 0))
                                                                    Values.Add(Member.Name, "");
                                                                else
                                                                {
                                                                    if (Data is string)
                                                                        Values.Add(Member.Name, Data);
                                                                    else
                                                                    {
                                                                        // Any other non-null value is stored as the object
                                                                        // itself, to be formatted later by %s, and its
                                                                        // browsable child properties are expanded as well.
                                                                        Values.Add(Member.Name, Data); NewPropertyDescs = true;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    else
                        Values.Add(Member.Name, "nil");
                    // Expansion goes one level deep. Children are read from the parent value with
                    // GetValue and added under "Parent.Child" keys without recursing further, and
                    // BrowsableAttribute.Yes limits them to browsable properties.
                    if (NewPropertyDescs)
                    {
                        ArgList = new System.Attribute[1];
                        ArgList[0] = System.ComponentModel.BrowsableAttribute.Yes;
                        foreach (object ChildItem in Member.GetChildProperties(ArgList))
                        {
                            ListItem = ChildItem as System.ComponentModel.PropertyDescriptor;
                            Values.Add(Member.Name + "." + ListItem.Name, ListItem.GetValue(Data));
                        }
                    }
                }
            }
            // Emits the pairs in the SortedList's key order; an object with no listed properties
            // adds nothing.
            for (i = 0; i <= (Values?.Count ?? 0) - 1; i++)
                PropertyValues.Add(Borland.Vcl.Units.SysUtils.Format("%s=%s", Values.GetKey(i), Values.GetByIndex(i)));
        }

        /// <summary>
        /// Adds a text description of a window. It lists the caption, the screen rectangle as
        /// Top/Left/Width/Height, the class name and the GWL_USERDATA value. It then lists the
        /// names of the style flags and extended style flags whose bits are fully set, each group
        /// under its own heading with empty lines between groups.
        /// </summary>
        protected internal void GetHWndDetails([HWND] uint Wnd, TStrings Details)
        {
            HWndDetailsData Data;
            Data.Details = Details;

            int Style;
            int ExStyle;
            System.Text.StringBuilder S;
            TRect R;
            int UserData;
            System.Text.StringBuilder WndClassName;

            // The buffer capacity is larger than the count passed to the API, so the call cannot
            // write past it.
            S = new System.Text.StringBuilder(256);
            GetWindowText(Wnd, S, 255);
            GetWindowRect(Wnd, out R);
            Data.Details.Add("Caption = " + S.ToString());
            Data.Details.Add("Top = " + Borland.Vcl.Units.SysUtils.IntToStr(R.Top));
            Data.Details.Add("Left = " + Borland.Vcl.Units.SysUtils.IntToStr(R.Left));
            // Width and height are derived from the screen rectangle; for example, Left 100 and
            // Right 420 give Width 320.
            Data.Details.Add("Width = " + Borland.Vcl.Units.SysUtils.IntToStr(R.Right - R.Left));
            Data.Details.Add("Height = " + Borland.Vcl.Units.SysUtils.IntToStr(R.Bottom - R.Top));
            Data.Details.Add("");
            WndClassName = new System.Text.StringBuilder(256);
            GetClassName(Wnd, WndClassName, 255);
            Data.Details.Add("Class Name = " + WndClassName.ToString());
            UserData = GetWindowLong(Wnd, GWL_USERDATA);
            Data.Details.Add("User Data = " + Borland.Vcl.Units.SysUtils.IntToStr(UserData));
            Data.Details.Add("");
            Style = GetWindowLong(Wnd, GWL_STYLE);
            ExStyle = GetWindowLong(Wnd, GWL_EXSTYLE);
            Data.Details.Add("Styles:");
            // Composite styles are tested first. When every bit of WS_OVERLAPPEDWINDOW is set,
            // only the composite name is listed in this block; otherwise its parts are tested one
            // by one. WS_POPUPWINDOW below is handled the same way.
            if (!CheckStyle(ref Data, Style, WS_OVERLAPPEDWINDOW, "WS_OVERLAPPEDWINDOW"))
            {
                CheckStyle(ref Data, Style, WS_OVERLAPPED, "WS_OVERLAPPED");
                CheckStyle(ref Data, Style, WS_CAPTION, "WS_CAPTION");
                CheckStyle(ref Data, Style, WS_THICKFRAME, "WS_THICKFRAME");
                CheckStyle(ref Data, Style, WS_MINIMIZEBOX, "WS_MINIMIZEBOX");
                CheckStyle(ref Data, Style, WS_MAXIMIZEBOX, "WS_MAXIMIZEBOX");
            }

            if (!CheckStyle(ref Data, Style, WS_POPUPWINDOW, "WS_POPUPWINDOW"))
            {
                CheckStyle(ref Data, Style, WS_POPUP, "WS_POPUP");
                CheckStyle(ref Data, Style, WS_BORDER, "WS_BORDER");
            }

            // WS_SYSMENU is listed here only if neither composite name was added above; the check
            // searches the details list for those names.
            if ((Style & WS_SYSMENU) == WS_SYSMENU)
                if (Data.Details.IndexOf("WS_OVERLAPPEDWINDOW") < 0 && Data.Details.IndexOf("WS_POPUPWINDOW") < 0)
                    Data.Details.Add("WS_SYSMENU");
            CheckStyle(ref Data, Style, WS_CHILD, "WS_CHILD");
            CheckStyle(ref Data, Style, WS_MINIMIZE, "WS_MINIMIZE");
            CheckStyle(ref Data, Style, WS_VISIBLE, "WS_VISIBLE");
            CheckStyle(ref Data, Style, WS_DISABLED, "WS_DISABLED");
            CheckStyle(ref Data, Style, WS_CLIPSIBLINGS, "WS_CLIPSIBLINGS");
            CheckStyle(ref Data, Style, WS_CLIPCHILDREN, "WS_CLIPCHILDREN");
            CheckStyle(ref Data, Style, WS_MAXIMIZE, "WS_MAXIMIZE");
            CheckStyle(ref Data, Style, WS_CAPTION, "WS_CAPTION");
            CheckStyle(ref Data, Style, WS_BORDER, "WS_BORDER");
            CheckStyle(ref Data, Style, WS_DLGFRAME, "WS_DLGFRAME");
            CheckStyle(ref Data, Style, WS_VSCROLL, "WS_VSCROLL");
            CheckStyle(ref Data, Style, WS_HSCROLL, "WS_HSCROLL");
            CheckStyle(ref Data, Style, WS_SYSMENU, "WS_SYSMENU");
            CheckStyle(ref Data, Style, WS_THICKFRAME, "WS_THICKFRAME");
            CheckStyle(ref Data, Style, WS_GROUP, "WS_GROUP");
            CheckStyle(ref Data, Style, WS_TABSTOP, "WS_TABSTOP");
            CheckStyle(ref Data, Style, WS_MINIMIZEBOX, "WS_MINIMIZEBOX");
            CheckStyle(ref Data, Style, WS_MAXIMIZEBOX, "WS_MAXIMIZEBOX");
            Data.Details.Add("");
            // Extended styles are tested against ExStyle with the same all-bits rule.
            Data.Details.Add("ExStyles:");
            CheckStyle(ref Data, ExStyle, WS_EX_ACCEPTFILES, "WS_EX_ACCEPTFILES");
            CheckStyle(ref Data, ExStyle, WS_EX_CLIENTEDGE, "WS_EX_CLIENTEDGE");
            CheckStyle(ref Data, ExStyle, WS_EX_CONTEXTHELP, "WS_EX_CONTEXTHELP");
            CheckStyle(ref Data, ExStyle, WS_EX_CONTROLPARENT, "WS_EX_CONTROLPARENT");
            CheckStyle(ref Data, ExStyle, WS_EX_DLGMODALFRAME, "WS_EX_DLGMODALFRAME");
            CheckStyle(ref Data, ExStyle, WS_EX_LEFT, "WS_EX_LEFT");
            CheckStyle(ref Data, ExStyle, WS_EX_LEFTSCROLLBAR, "WS_EX_LEFTSCROLLBAR");
            CheckStyle(ref Data, ExStyle, WS_EX_LTRREADING, "WS_EX_LTRREADING");
            CheckStyle(ref Data, ExStyle, WS_EX_MDICHILD, "WS_EX_MDICHILD");
            CheckStyle(ref Data, ExStyle, WS_EX_NOPARENTNOTIFY, "WS_EX_NOPARENTNOTIFY");
            CheckStyle(ref Data, ExStyle, WS_EX_OVERLAPPEDWINDOW, "WS_EX_OVERLAPPEDWINDOW");
            CheckStyle(ref Data, ExStyle, WS_EX_PALETTEWINDOW, "WS_EX_PALETTEWINDOW");
            CheckStyle(ref Data, ExStyle, WS_EX_RIGHT, "WS_EX_RIGHT");
            CheckStyle(ref Data, ExStyle, WS_EX_RIGHTSCROLLBAR, "WS_EX_RIGHTSCROLLBAR");
            CheckStyle(ref Data, ExStyle, WS_EX_RTLREADING, "WS_EX_RTLREADING");
            CheckStyle(ref Data, ExStyle, WS_EX_STATICEDGE, "WS_EX_STATICEDGE");
            CheckStyle(ref Data, ExStyle, WS_EX_TOOLWINDOW, "WS_EX_TOOLWINDOW");
            CheckStyle(ref Data, ExStyle, WS_EX_TOPMOST, "WS_EX_TOPMOST");
            CheckStyle(ref Data, ExStyle, WS_EX_TRANSPARENT, "WS_EX_TRANSPARENT");
            CheckStyle(ref Data, ExStyle, WS_EX_WINDOWEDGE, "WS_EX_WINDOWEDGE");
        }

        /// <summary>
        /// Sends a one-dimensional variant array as a string list message with type name
        /// "varArray", one element per line converted to a string. A non-array value sends nothing,
        /// and an array with more than one dimension sends an error message instead. The message
        /// type is MsgTypeStringList whatever the caller used.
        /// </summary>
        protected internal void SendVarArray([In] string Msg, [Variant] object Value)
        {
            int I;
            TStringList VarArray;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (VarIsArray(Value))
                    {
                        VarArray = new TStringList();
                        try
                        {
                            if (VarArrayDimCount(Value) == 1)
                            {
                                // The bounds are inclusive and need not start at 0; bounds 1..3,
                                // for example, give three lines.
                                for (I = VarArrayLowBound(Value, 1); I <= VarArrayHighBound(Value, 1); I++)
                                {
                                    VarArray.Add(VariantHelper.op_Implicit(VariantHelper.get_Items(Value, new int[] { I })));
                                }
                                SendMsgDetails(MsgTypeStringList, Msg, VarArray, "varArray");
                            }
                            else
                                SendError("SendVariant Error: Multi-dimensional variant arrays not supported");
                        }
                        finally { VarArray.Free(); }
                    }
                }
            }
        }

        /// <summary>
        /// The event log source is "AppName:Category", which becomes "MyApp:" when the category is
        /// empty. When AppName is empty the result is empty and the category is not used.
        /// </summary>
        protected internal string EventLogSourceName()
        {
            string Result;

            Result = CodeSiteManager.AppName;
            if (Result.Length != 0)
                Result = Result + ":" + FCategory;

            return Result;
        }

        /// <summary>
        /// Exposes the private connection only; null means messages use
        /// CodeSiteManager.DefaultConnection.
        /// </summary>
        protected internal TCodeSiteConnection Connection
        {
            get
            {
                return FConnection;
            }
        }

        #region Constructors & Destructors
        /// <summary>
        /// Registers the component with its owner through TComponentHelper first, then sets the
        /// defaults. The enabled state is copied from CodeSiteManager at this moment; the category
        /// is empty with a white background and black text. The date format is empty, the
        /// checkpoint count is 0, and there is no private connection and no destination.
        /// </summary>
        public TCodeSiteLogger(System.ComponentModel.Component AOwner) : base()
        {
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
        /// Frees the private connection before the base disposal and sets Disposed_ last, so a
        /// second call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                StopUsingCurrentConnection();
                base.Dispose();
                Disposed_ = true;
            }
        }
        #endregion

        /// <summary>
        /// Joins the list through its Text property, with lines separated by line breaks, to form
        /// the details string. SendControls, SendComponents and SendParents rely on this method's
        /// enabled checks.
        /// </summary>
        public void SendMsgDetails(int MsgType, [In] string Msg, TStrings Details, [In] string TypeName)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsgDetails(MsgType, Msg, Details.Text, TypeName);
                }
        }

        /// <summary>
        /// Most public send methods repeat the two checks, the logger's own FEnabled and the
        /// process-wide CodeSiteManager.Enabled, even when the method they call checks again. If
        /// either flag is false the call does nothing, not even formatting.
        /// </summary>
        public void Send([In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeInfo, Msg, "");
                }
        }

        /// <summary>
        /// Formats with the VCL Format routine. If the arguments do not fit the format, the
        /// EConvertError is caught and an error message is sent instead, so the mistake does not
        /// reach the caller. Exceptions of other types are not caught.
        /// </summary>
        public void Send([In] string Fmt, [In] params object[] Args)
        {
            string Str;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    try
                    {
                        Str = Borland.Vcl.Units.SysUtils.Format(Fmt, Args); SendCodeSiteMsg(MsgTypeInfo, Str, "");
                    }
                    catch (EConvertError)
                    {
                        SendError("Send Error: Invalid Format Arguments");
                    }
        }

        /// <summary>
        /// The MsgType overload quotes the value, so ("Name", "Bob") gives "Name = 'Bob'".
        /// </summary>
        public void Send([In] string Msg, [In] string Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value);
                }
        }

        /// <summary>
        /// The character is round-tripped through Encoding.Default, so a character the default code
        /// page cannot represent may arrive as a substitute character. It is then sent like a
        /// string value.
        /// </summary>
        public void Send([In] string Msg, char Value)
        {
            byte[] Buffer;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Buffer = System.Text.Encoding.Default.GetBytes(new string(Value, 1));
                    Send(Msg, System.Text.Encoding.Default.GetString(Buffer));
                }
        }

        /// <summary>
        /// These info overloads only fix the type to MsgTypeInfo and forward to the matching
        /// MsgType overload further down, where the text format is chosen.
        /// </summary>
        public void Send([In] string Msg, int Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value);
                }
        }

        public void Send([In] string Msg, ushort Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value);
                }
        }

        /// <summary>
        /// AsHex switches the text from decimal to "$" followed by hex digits; 255, for example,
        /// gives "$FF".
        /// </summary>
        public void Send([In] string Msg, uint Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value, AsHex);
                }
        }

        public void Send([In] string Msg, long Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value);
                }
        }

        public void Send([In] string Msg, ulong Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value, AsHex);
                }
        }

        /// <summary>
        /// Precision sets the number of decimal places and defaults to 2; with US-style separators,
        /// 1234.5 gives "1,234.50".
        /// </summary>
        public void Send([In] string Msg, [Extended] double Value, [DefaultParameterValue(2)] int Precision)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value, Precision);
                }
        }

        /// <summary>
        /// AsCurrency chooses %m, which uses the currency format settings, over %n, a number with
        /// thousands separators.
        /// </summary>
        public void Send([In] string Msg, decimal Value, [DefaultParameterValue(false)] bool AsCurrency)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value, AsCurrency);
                }
        }

        public void Send([In] string Msg, bool Expression)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Expression);
                }
        }

        /// <summary>
        /// Sends a .NET colour as a colour message. The text shows the name for known colours plus
        /// RGB and alpha, e.g. "Back: Red = RGB( 255, 0, 0 )  Alpha( 255 )". The details carry R,
        /// G, B and A as four decimal lines in that order.
        /// </summary>
        public void Send([In] string Msg, System.Drawing.Color Value)
        {
            TStringList Details;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Details = new TStringList();
                    try
                    {
                        string ColorStr;
                        if (Value.IsNamedColor)
                            ColorStr = Borland.Vcl.Units.SysUtils.Format("%s: %s = RGB( %d, %d, %d )  Alpha( %d )", Msg, Value.Name, Value.R, Value.G, Value.B, Value.A);
                        else
                            ColorStr = Borland.Vcl.Units.SysUtils.Format("%s: RGB( %d, %d, %d )  Alpha( %d )", Msg, Value.R, Value.G, Value.B, Value.A);
                        Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Value.R)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Value.G)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Value.B)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Value.A));
                        SendMsgDetails(MsgTypeColor, ColorStr, Details, "Color");
                    }
                    finally { Details.Free(); }
                }
        }

        public void Send([In] string Msg, TPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value);
                }
        }

        public void Send([In] string Msg, TSmallPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value);
                }
        }

        public void Send([In] string Msg, TRect Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeInfo, Msg, Value);
                }
        }

        /// <summary>
        /// The details are the list's own lines, and the type name is the list's runtime class
        /// name.
        /// </summary>
        public void Send([In] string Msg, TStrings List)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendMsgDetails(MsgTypeStringList, Msg, List, TStrings.ClassName(TObjectHelper.ClassType(List) as TStrings.TClass));
                }
        }

        /// <summary>
        /// Appends each element's ToString result, followed by a separator sequence, to one text.
        /// That text becomes the details of a string list message with type name "IEnumerable".
        /// </summary>
        public void Send([In] string Msg, System.Collections.IEnumerable List)
        {
            System.Text.StringBuilder SB;
            System.Collections.IEnumerator Enumerator;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    SB = new System.Text.StringBuilder();
                    Enumerator = List.GetEnumerator();
                    while (Enumerator.MoveNext())
                    {
                        SB.AppendFormat("{0}\\n", Enumerator.Current.ToString());
                    }

                    SendCodeSiteMsgDetails(MsgTypeStringList, Msg, SB.ToString(), "IEnumerable");
                }
            }
        }

        /// <summary>
        /// Works like the TCollection overload but on any IEnumerable. Each item gives "index -
        /// ToString()|props", with a running index from 0 and the properties from GetPropertyValues
        /// joined with ';'. Both lists are freed in the finally block.
        /// </summary>
        public void SendCollection([In] string Msg, System.Collections.IEnumerable Collection)
        {
            int i;
            TStringList Details;
            TStringList Props;
            System.Collections.IEnumerator Enumerator;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    Details = new TStringList();
                    Props = new TStringList(); Props.Delimiter = ';';
                    try
                    {
                        Enumerator = Collection.GetEnumerator();
                        i = -1;
                        while (Enumerator.MoveNext())
                        {
                            i++;
                            Props.Clear();
                            GetPropertyValues(Enumerator.Current, Props);
                            Details.Add(Borland.Vcl.Units.SysUtils.Format("%d - %s|%s", i, Enumerator.Current.ToString(), Props.DelimitedText));
                        }

                        SendMsgDetails(MsgTypeCollection, Msg, Details, "Collection");
                    }
                    finally { Details.Free(); Props.Free(); }
                }
            }
        }

        /// <summary>
        /// Uses GetCollectionItems, so items are labelled with their DisplayName; the type name is
        /// the collection's class name.
        /// </summary>
        public void Send([In] string Msg, TCollection Collection)
        {
            TStringList Details;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Details = new TStringList();
                    try
                    {
                        GetCollectionItems(Collection, Details);
                        SendMsgDetails(MsgTypeCollection, Msg, Details, TCollection.ClassName(TObjectHelper.ClassType(Collection) as TCollection.TClass));
                    }
                    finally { Details.Free(); }
                }
        }

        /// <summary>
        /// Saves the bitmap in its stream format and sends every byte as two hex characters in the
        /// details, with type name "Bitmap". A null bitmap sends an error message instead.
        /// </summary>
        public void Send([In] string Msg, TBitmap Bitmap)
        {
            TMemoryStream MemoryStream;
            byte[] Buf;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Bitmap == null)
                        SendError("Send Data Error: Bitmap is Not Assigned");
                    else
                    {
                        MemoryStream = new TMemoryStream();
                        Bitmap.SaveToStream(MemoryStream);
                        try
                        {
                            MemoryStream.Position = 0;
                            // Two output bytes per input byte, so a 3-byte stream needs a 6-byte
                            // buffer.
                            Buf = new byte[(int)(MemoryStream.Size << 1)];
                            BinToHex(MemoryStream.Memory, 0, ref Buf, 0, (int)(MemoryStream.Size));
                            SendCodeSiteMsgDetails(MsgTypeBitmap, Msg, Borland.Delphi.Units.System.StringOf(Buf), "Bitmap");
                        }
                        finally { MemoryStream.Free(); }
                    }
                }
            }
        }

        /// <summary>
        /// Fills a bitmap of the icon's size with clWindow, draws the icon on it, and sends that
        /// bitmap. Areas the icon leaves transparent therefore show the window colour.
        /// </summary>
        public void Send([In] string Msg, TIcon Icon)
        {
            TBitmap Bitmap;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Icon == null)
                        SendError("Send Data Error: Icon is Not Assigned");
                    else
                    {
                        Bitmap = new TBitmap();
                        try
                        {
                            Bitmap.Width = Icon.Width; Bitmap.Height = Icon.Height; Bitmap.Canvas.Brush.Color = TColor.clWindow;
                            Bitmap.Canvas.FillRect(Borland.Vcl.Units.Types.Rect(0, 0, Bitmap.Width, Bitmap.Height));
                            Bitmap.Canvas.Draw(0, 0, Icon);
                            Send(Msg, Bitmap);
                        }
                        finally { Bitmap.Free(); }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the picture and its Graphic separately so the error text says which one was
        /// missing, then delegates to the TGraphic overload.
        /// </summary>
        public void Send([In] string Msg, TPicture Picture)
        {
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Picture == null)
                        SendError("Send Data Error: Picture is Not Assigned");
                    else
                    {
                        if (Picture.Graphic == null)
                            SendError("Send Data Error: Picture.Graphic is Not Assigned");
                        else
                        {
                            Send(Msg, Picture.Graphic);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws any graphic onto a new bitmap of the same size and sends it through the bitmap
        /// overload. Unlike the icon overload, it does no background fill.
        /// </summary>
        public void Send([In] string Msg, TGraphic Graphic)
        {
            TBitmap Bitmap;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Graphic == null)
                        SendError("Send Data Error: Graphic is Not Assigned");
                    else
                    {
                        Bitmap = new TBitmap();
                        try
                        {
                            Bitmap.Width = Graphic.Width; Bitmap.Height = Graphic.Height; Bitmap.Canvas.Draw(0, 0, Graphic);
                            Send(Msg, Bitmap);
                        }
                        finally { Bitmap.Free(); }
                    }
                }
            }
        }

        /// <summary>
        /// Object sends go through SendCodeSiteMsgObject, which picks the formatting from the
        /// object's kind.
        /// </summary>
        public void Send([In] string Msg, [In] object Obj)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsgObject(MsgTypeInfo, Msg, Obj);
                }
        }

        /// <summary>
        /// The MsgType overloads below carry the caller's type code into SendCodeSiteMsg; their
        /// format strings define the text shown for each value type.
        /// </summary>
        public void Send(int MsgType, [In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgType, Msg, "");
                }
        }

        public void Send(int MsgType, [In] string Fmt, [In] params object[] Args)
        {
            string Str;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    try
                    {
                        Str = Borland.Vcl.Units.SysUtils.Format(Fmt, Args); SendCodeSiteMsg(MsgType, Str, "");
                    }
                    catch (EConvertError)
                    {
                        SendError("Send Error: Invalid Format Arguments");
                    }
        }

        /// <summary>
        /// Example: (0, "Name", "Bob") sends "Name = 'Bob'" as an info message.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, [In] string Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = '%s'", Msg, Value);
                }
        }

        public void Send(int MsgType, [In] string Msg, char Value)
        {
            byte[] Buffer;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Buffer = System.Text.Encoding.Default.GetBytes(new string(Value, 1));
                    Send(MsgType, Msg, System.Text.Encoding.Default.GetString(Buffer));
                }
        }

        public void Send(int MsgType, [In] string Msg, int Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = %d", Msg, Value);
                }
        }

        public void Send(int MsgType, [In] string Msg, ushort Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = %d", Msg, Value);
                }
        }

        /// <summary>
        /// Decimal output uses %d; hex output is "$" followed by the digits, so 4096 becomes
        /// "$1000".
        /// </summary>
        public void Send(int MsgType, [In] string Msg, uint Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (!AsHex)
                        SendFmtMsg(MsgType, "%s = %d", Msg, Value);
                    else
                        SendFmtMsg(MsgType, "%s = $%x", Msg, Value);
                }
        }

        public void Send(int MsgType, [In] string Msg, long Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = %d", Msg, Value);
                }
        }

        /// <summary>
        /// Decimal output uses %u here, whereas the uint overload uses %d.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, ulong Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (!AsHex)
                        SendFmtMsg(MsgType, "%s = %u", Msg, Value);
                    else
                        SendFmtMsg(MsgType, "%s = $%x", Msg, Value);
                }
        }

        /// <summary>
        /// "%.*n" takes the precision from the argument list ahead of the value, which is why
        /// Precision is passed before Value.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, [Extended] double Value, [DefaultParameterValue(2)] int Precision)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = %.*n", Msg, Precision, Value);
                }
        }

        public void Send(int MsgType, [In] string Msg, decimal Value, [DefaultParameterValue(false)] bool AsCurrency)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (AsCurrency)
                        SendFmtMsg(MsgType, "%s = %m", Msg, Value);
                    else
                        SendFmtMsg(MsgType, "%s = %n", Msg, Value);
                }
        }

        /// <summary>
        /// Puts " =" between Msg and the value unless Msg already ends with '=' or ':'. "Ready"
        /// gives "Ready = True", "Ready:" gives "Ready: True" and "Ready=" gives "Ready= True". An
        /// empty or null Msg leaves Delim null, so the text is just " True" with a leading space.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, bool Expression)
        {
            string Delim = default;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (!string.IsNullOrEmpty(Msg))
                    {
                        Delim = "";
                        if (Msg[(Msg?.Length ?? 0) - 1] != '=')
                        {
                            if (Msg[(Msg?.Length ?? 0) - 1] != ':')
                            {
                                Delim = " =";
                            }
                        }
                    }

                    if (Expression)
                    {
                        Send(MsgType, Msg + Delim + " True");
                    }
                    else
                    {
                        Send(MsgType, Msg + Delim + " False");
                    }
                }
            }
        }

        /// <summary>
        /// Points and small points share the "( x, y )" layout.
        /// </summary>
        public void Send(int MsgType, [In] string Msg, TPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = ( %d, %d )", Msg, Value.X, Value.Y);
                }
        }

        public void Send(int MsgType, [In] string Msg, TSmallPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = ( %d, %d )", Msg, Value.X, Value.Y);
                }
        }

        /// <summary>
        /// Rectangles are written as Left, Top, Right, Bottom, e.g. "R = ( 0, 0, 640, 480 )".
        /// </summary>
        public void Send(int MsgType, [In] string Msg, TRect Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = ( %d, %d, %d, %d )", Msg, Value.Left, Value.Top, Value.Right, Value.Bottom);
                }
        }

        public void Send(int MsgType, [In] string Msg, TStrings List)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendMsgDetails(MsgType, Msg, List, TStrings.ClassName(TObjectHelper.ClassType(List) as TStrings.TClass));
                }
        }

        public void Send(int MsgType, [In] string Msg, [In] object Obj)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsgObject(MsgType, Msg, Obj);
                }
        }

        /// <summary>
        /// Sends Msg unchanged as an info message, taking the same path as Send(string).
        /// </summary>
        public void SendMsg([In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeInfo, Msg, "");
                }
        }

        public void SendMsg(int MsgType, [In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgType, Msg, "");
                }
        }

        /// <summary>
        /// On a format error the failing format string is appended to the error text, so the
        /// message shows which format failed.
        /// </summary>
        public void SendFmtMsg([In] string Fmt, [In] params object[] Args)
        {
            string Str;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    try
                    {
                        Str = Borland.Vcl.Units.SysUtils.Format(Fmt, Args); SendCodeSiteMsg(MsgTypeInfo, Str, "");
                    }
                    catch (EConvertError)
                    {
                        SendError("SendFmtMsg Error: Invalid Format Arguments - " + Fmt);
                    }
        }

        public void SendFmtMsg(int MsgType, [In] string Fmt, [In] params object[] Args)
        {
            string Str;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    try
                    {
                        Str = Borland.Vcl.Units.SysUtils.Format(Fmt, Args); SendCodeSiteMsg(MsgType, Str, "");
                    }
                    catch (EConvertError)
                    {
                        SendError("SendFmtMsg Error: Invalid Format Arguments - " + Fmt);
                    }
        }

        /// <summary>
        /// SendNote, SendError, SendWarning and SendReminder only fix the message type (8, 2, 1 and
        /// 23) and reuse Send or SendFmtMsg. A bad format argument is therefore handled as in
        /// SendFmtMsg.
        /// </summary>
        public void SendNote([In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeNote, Msg);
                }
        }

        public void SendNote([In] string Fmt, [In] params object[] Args)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgTypeNote, Fmt, Args);
                }
        }

        public void SendError([In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeError, Msg);
                }
        }

        public void SendError([In] string Fmt, [In] params object[] Args)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgTypeError, Fmt, Args);
                }
        }

        public void SendWarning([In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeWarning, Msg);
                }
        }

        public void SendWarning([In] string Fmt, [In] params object[] Args)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgTypeWarning, Fmt, Args);
                }
        }

        public void SendReminder([In] string Reminder)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Send(MsgTypeReminder, Reminder);
                }
        }

        public void SendReminder([In] string Fmt, [In] params object[] Args)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgTypeReminder, Fmt, Args);
                }
        }

        /// <summary>
        /// Sends only whether Value is null, as "Msg is Assigned." or "Msg is *NOT* Assigned."; the
        /// value itself is not inspected.
        /// </summary>
        public void SendAssigned([In] string Msg, object Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendAssigned(MsgTypeInfo, Msg, Value);
                }
        }

        public void SendAssigned(int MsgType, [In] string Msg, object Value)
        {
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Value != null)
                        Send(MsgType, Msg + " is Assigned.");
                    else
                        Send(MsgType, Msg + " is *NOT* Assigned.");
                }
            }
        }

        /// <summary>
        /// Sends a VCL colour as a colour message. ColorToRGB first resolves system colours to RGB.
        /// The text then gives ColorToString's name plus RGB( r, g, b ), and the details carry R, G
        /// and B as three decimal lines.
        /// </summary>
        public void SendColor([In] string Msg, TColor Value)
        {
            TStringList Details;
            int Clr;
            int R;
            int G;
            int B;
            string ColorStr;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Details = new TStringList();
                    try
                    {
                        Clr = Borland.Vcl.Units.Graphics.ColorToRGB(Value);
                        // The RGB value keeps red in the low byte: 0x00336699 gives R = 0x99
                        // (153), G = 0x66 (102), B = 0x33 (51).
                        R = (Clr & 0xFF);
                        G = ((Clr & 0xFF00) >> 8);
                        B = ((Clr & 0xFF0000) >> 16);
                        ColorStr = Borland.Vcl.Units.SysUtils.Format("%s: %s = RGB( %d, %d, %d )", Msg, Borland.Vcl.Units.Graphics.ColorToString(Value), R, G, B);
                        Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(R)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(G)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(B));
                        SendMsgDetails(MsgTypeColor, ColorStr, Details, "TColor");
                    }
                    finally { Details.Free(); }
                }
        }

        /// <summary>
        /// Reads a 32-bit ARGB value, with alpha in the top byte and blue in the bottom, and sends
        /// it like SendColor plus an alpha line. Example: 0x80FF8000 gives Alpha 128, Red 255,
        /// Green 128, Blue 0, and four detail lines in R, G, B, A order.
        /// </summary>
        public void SendColorARGB([In] string Msg, uint Value)
        {
            int Alpha;
            int Green;
            int Red;
            int Blue;
            TStringList Details;
            string ColorStr;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Details = new TStringList();
                    try
                    {
                        Blue = (int)(Value) & 0xFF;
                        Green = ((int)(Value) & 0xFF00) >> 8;
                        Red = ((int)(Value) & 0xFF0000) >> 16;
                        Alpha = (int)((Value & 0xFF000000) >> 24);
                        // The name comes from RGBToWebColorName applied to a colour rebuilt with
                        // RGB(), so the alpha byte does not affect the name.
                        ColorStr = Borland.Vcl.Units.SysUtils.Format("%s: %s = RGB( %d, %d, %d )  Alpha( %d )", Msg, Borland.Vcl.Units.GraphUtil.RGBToWebColorName((int)(Borland.Vcl.Units.Windows.RGB((byte)(Red), (byte)(Green), (byte)(Blue)))), Red, Green, Blue, Alpha);
                        Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Red)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Green)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Blue)); Details.Add(Borland.Vcl.Units.SysUtils.IntToStr(Alpha));
                        SendMsgDetails(MsgTypeColor, ColorStr, Details, "ARGB_Color");
                    }
                    finally { Details.Free(); }
                }
        }

        public void SendCurrency([In] string Msg, Currency Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCurrency(MsgTypeInfo, Msg, Value);
                }
        }

        public void SendCurrency(int MsgType, [In] string Msg, Currency Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = %m", Msg, Value);
                }
        }

        /// <summary>
        /// The date text comes from FormatDateTime using the DateTimeFormat property.
        /// </summary>
        public void SendDateTime([In] string Msg, TDateTime Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendDateTime(MsgTypeInfo, Msg, Value);
                }
        }

        public void SendDateTime(int MsgType, [In] string Msg, TDateTime Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendFmtMsg(MsgType, "%s = %s", Msg, Borland.Vcl.Units.SysUtils.FormatDateTime(FDateTimeFormat, Value));
                }
        }

        /// <summary>
        /// Sizes a bitmap to the window rectangle and copies that area from the screen device
        /// context, not from the window itself. Anything covering the window on screen is captured
        /// too. The bitmap is then sent through the bitmap overload.
        /// </summary>
        public void SendScreenShot([In] string Msg, [HWND] uint Wnd)
        {
            TBitmap Bmp;
            uint DC;
            TRect R;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Bmp = new TBitmap();
                    try
                    {
                        GetWindowRect(Wnd, out R);
                        Bmp.Width = R.Right - R.Left; Bmp.Height = R.Bottom - R.Top;
                        DC = GetDC(0u);
                        try
                        {
                            BitBlt(Bmp.Canvas.Handle, 0, 0, Bmp.Width, Bmp.Height, DC, R.Left, R.Top, SRCCOPY);
                        }
                        finally { ReleaseDC(0u, DC); }
                        Send(Msg, Bmp);
                    }
                    finally { Bmp.Free(); }
                }
        }

        /// <summary>
        /// Sends the component in its textual streamed form (see ComponentToText) as a component
        /// message, with the class name as the type name.
        /// </summary>
        public void SendComponentAsText([In] string Msg, System.ComponentModel.Component Obj)
        {
            TStringList S;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    S = new TStringList();
                    try
                    {
                        ComponentToText(Obj, S);
                        SendMsgDetails(MsgTypeComponent, Msg, S, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                    }
                    finally { S.Free(); }
                }
        }

        public void SendKey([In] string Msg, ushort Key, TShiftState Shift)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendKey(MsgTypeInfo, Msg, Key, Shift);
                }
        }

        /// <summary>
        /// Builds "KeyName ($hhhh, [shift names])" and sends it through the string overload, which
        /// quotes it. Example: VK_RETURN with no shift keys gives "Msg = 'VK_RETURN ($000D, [])'".
        /// A key not matched by the switch leaves the name empty before the parentheses.
        /// </summary>
        public void SendKey(int MsgType, [In] string Msg, ushort Key, TShiftState Shift)
        {
            string KeyStr;
            string KeyName;
            int i;
            string ShiftStates;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    // Always four hex digits; key 13, for example, gives "000D".
                    KeyStr = Borland.Vcl.Units.SysUtils.IntToHex((int)Key, 4);
                    switch (Key)
                    {
                        case VK_LBUTTON:
                            KeyName = "VK_LBUTTON";
                            break;


                        case VK_RBUTTON:
                            KeyName = "VK_RBUTTON";
                            break;


                        case VK_CANCEL:
                            KeyName = "VK_CANCEL";
                            break;


                        case VK_MBUTTON:
                            KeyName = "VK_MBUTTON";
                            break;


                        case VK_BACK:
                            KeyName = "VK_BACK";
                            break;


                        case VK_TAB:
                            KeyName = "VK_TAB";
                            break;


                        case VK_CLEAR:
                            KeyName = "VK_CLEAR";
                            break;


                        case VK_RETURN:
                            KeyName = "VK_RETURN";
                            break;


                        case VK_SHIFT:
                            KeyName = "VK_SHIFT";
                            break;


                        case VK_CONTROL:
                            KeyName = "VK_CONTROL";
                            break;


                        case VK_MENU:
                            KeyName = "VK_MENU";
                            break;


                        case VK_PAUSE:
                            KeyName = "VK_PAUSE";
                            break;


                        case VK_CAPITAL:
                            KeyName = "VK_CAPITAL";
                            break;


                        case VK_KANA:
                            KeyName = "VK_KANA or VK_HANGUL";
                            break;


                        case VK_JUNJA:
                            KeyName = "VK_JUNJA";
                            break;


                        case VK_FINAL:
                            KeyName = "VK_FINAL";
                            break;


                        case VK_KANJI:
                            KeyName = "VK_HANJA or VK_KANJI";
                            break;


                        case VK_CONVERT:
                            KeyName = "VK_CONVERT";
                            break;


                        case VK_NONCONVERT:
                            KeyName = "VK_NONCONVERT";
                            break;


                        case VK_ACCEPT:
                            KeyName = "VK_ACCEPT";
                            break;


                        case VK_MODECHANGE:
                            KeyName = "VK_MODECHANGE";
                            break;


                        case VK_ESCAPE:
                            KeyName = "VK_ESCAPE";
                            break;


                        case VK_SPACE:
                            KeyName = "VK_SPACE";
                            break;


                        case VK_PRIOR:
                            KeyName = "VK_PRIOR";
                            break;


                        case VK_NEXT:
                            KeyName = "VK_NEXT";
                            break;


                        case VK_END:
                            KeyName = "VK_END";
                            break;


                        case VK_HOME:
                            KeyName = "VK_HOME";
                            break;


                        case VK_LEFT:
                            KeyName = "VK_LEFT";
                            break;


                        case VK_UP:
                            KeyName = "VK_UP";
                            break;


                        case VK_RIGHT:
                            KeyName = "VK_RIGHT";
                            break;


                        case VK_DOWN:
                            KeyName = "VK_DOWN";
                            break;


                        case VK_SELECT:
                            KeyName = "VK_SELECT";
                            break;


                        case VK_PRINT:
                            KeyName = "VK_PRINT";
                            break;


                        case VK_EXECUTE:
                            KeyName = "VK_EXECUTE";
                            break;


                        case VK_SNAPSHOT:
                            KeyName = "VK_SNAPSHOT";
                            break;


                        case VK_INSERT:
                            KeyName = "VK_INSERT";
                            break;


                        case VK_DELETE:
                            KeyName = "VK_DELETE";
                            break;


                        case VK_HELP:
                            KeyName = "VK_HELP";
                            break;


                        // Digit and letter keys have virtual-key values equal to their character
                        // codes, so the name is "VK_" plus that character; 0x41 gives "VK_A".
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                        case 'A':
                        case 'B':
                        case 'C':
                        case 'D':
                        case 'E':
                        case 'F':
                        case 'G':
                        case 'H':
                        case 'I':
                        case 'J':
                        case 'K':
                        case 'L':
                        case 'M':
                        case 'N':
                        case 'O':
                        case 'P':
                        case 'Q':
                        case 'R':
                        case 'S':
                        case 'T':
                        case 'U':
                        case 'V':
                        case 'W':
                        case 'X':
                        case 'Y':
                        case 'Z':
                            KeyName = "VK_" + System.Char.ConvertFromUtf32(Key);
                            break;


                        case VK_LWIN:
                            KeyName = "VK_LWIN";
                            break;


                        case VK_RWIN:
                            KeyName = "VK_RWIN";
                            break;


                        case VK_APPS:
                            KeyName = "VK_APPS";
                            break;


                        case VK_NUMPAD0:
                            KeyName = "VK_NUMPAD0";
                            break;


                        case VK_NUMPAD1:
                            KeyName = "VK_NUMPAD1";
                            break;


                        case VK_NUMPAD2:
                            KeyName = "VK_NUMPAD2";
                            break;


                        case VK_NUMPAD3:
                            KeyName = "VK_NUMPAD3";
                            break;


                        case VK_NUMPAD4:
                            KeyName = "VK_NUMPAD4";
                            break;


                        case VK_NUMPAD5:
                            KeyName = "VK_NUMPAD5";
                            break;


                        case VK_NUMPAD6:
                            KeyName = "VK_NUMPAD6";
                            break;


                        case VK_NUMPAD7:
                            KeyName = "VK_NUMPAD7";
                            break;


                        case VK_NUMPAD8:
                            KeyName = "VK_NUMPAD8";
                            break;


                        case VK_NUMPAD9:
                            KeyName = "VK_NUMPAD9";
                            break;


                        case VK_MULTIPLY:
                            KeyName = "VK_MULTIPLY";
                            break;


                        case VK_ADD:
                            KeyName = "VK_ADD";
                            break;


                        case VK_SEPARATOR:
                            KeyName = "VK_SEPARATOR";
                            break;


                        case VK_SUBTRACT:
                            KeyName = "VK_SUBTRACT";
                            break;


                        case VK_DECIMAL:
                            KeyName = "VK_DECIMAL";
                            break;


                        case VK_DIVIDE:
                            KeyName = "VK_DIVIDE";
                            break;


                        case VK_F1:
                            KeyName = "VK_F1";
                            break;


                        case VK_F2:
                            KeyName = "VK_F2";
                            break;


                        case VK_F3:
                            KeyName = "VK_F3";
                            break;


                        case VK_F4:
                            KeyName = "VK_F4";
                            break;


                        case VK_F5:
                            KeyName = "VK_F5";
                            break;


                        case VK_F6:
                            KeyName = "VK_F6";
                            break;


                        case VK_F7:
                            KeyName = "VK_F7";
                            break;


                        case VK_F8:
                            KeyName = "VK_F8";
                            break;


                        case VK_F9:
                            KeyName = "VK_F9";
                            break;


                        case VK_F10:
                            KeyName = "VK_F10";
                            break;


                        case VK_F11:
                            KeyName = "VK_F11";
                            break;


                        case VK_F12:
                            KeyName = "VK_F12";
                            break;


                        case VK_F13:
                            KeyName = "VK_F13";
                            break;


                        case VK_F14:
                            KeyName = "VK_F14";
                            break;


                        case VK_F15:
                            KeyName = "VK_F15";
                            break;


                        case VK_F16:
                            KeyName = "VK_F16";
                            break;


                        case VK_F17:
                            KeyName = "VK_F17";
                            break;


                        case VK_F18:
                            KeyName = "VK_F18";
                            break;


                        case VK_F19:
                            KeyName = "VK_F19";
                            break;


                        case VK_F20:
                            KeyName = "VK_F20";
                            break;


                        case VK_F21:
                            KeyName = "VK_F21";
                            break;


                        case VK_F22:
                            KeyName = "VK_F22";
                            break;


                        case VK_F23:
                            KeyName = "VK_F23";
                            break;


                        case VK_F24:
                            KeyName = "VK_F24";
                            break;


                        case VK_NUMLOCK:
                            KeyName = "VK_NUMLOCK";
                            break;


                        case VK_SCROLL:
                            KeyName = "VK_SCROLL";
                            break;


                        case VK_LMENU:
                            KeyName = "VK_LMENU";
                            break;


                        case VK_RMENU:
                            KeyName = "VK_RMENU";
                            break;


                        case VK_PROCESSKEY:
                            KeyName = "VK_PROCESSKEY";
                            break;


                        case VK_ATTN:
                            KeyName = "VK_ATTN";
                            break;


                        case VK_CRSEL:
                            KeyName = "VK_CRSEL";
                            break;


                        case VK_EXSEL:
                            KeyName = "VK_EXSEL";
                            break;


                        case VK_EREOF:
                            KeyName = "VK_EREOF";
                            break;


                        case VK_PLAY:
                            KeyName = "VK_PLAY";
                            break;


                        case VK_ZOOM:
                            KeyName = "VK_ZOOM";
                            break;


                        case VK_NONAME:
                            KeyName = "VK_NONAME";
                            break;


                        case VK_PA1:
                            KeyName = "VK_PA1";
                            break;


                        case VK_OEM_CLEAR:
                            KeyName = "VK_OEM_CLEAR";
                            break;

                        default:
                            KeyName = "";
                        break;
                    }
                    // The shift state is a bit set. Bits 0 to 6 are tested, and each set bit adds
                    // ShiftStateData.ShiftStateNames at that index, with ", " before every name
                    // after the first; bits 0 and 2 give "[name0, name2]". An empty set gives
                    // "[]".
                    ShiftStates = "[";
                    if ((int)Shift != 0)
                        for (i = 0; i <= 6; i++)
                            if (((int)Shift & (1 << i)) == (1 << i))
                            {
                                if ((ShiftStates?.Length ?? 0) > 1)
                                    ShiftStates = ShiftStates + ", ";
                                ShiftStates = ShiftStates + ShiftStateData.ShiftStateNames[i];
                            }
                    ShiftStates = ShiftStates + "]";
                    Send(MsgType, Msg, Borland.Vcl.Units.SysUtils.Format("%s ($%s, %s)", KeyName, KeyStr, ShiftStates));
                }
            }
        }

        public void SendMouseButton([In] string Msg, TMouseButton Button, TShiftState Shift)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendMouseButton(MsgTypeInfo, Msg, Button, Shift);
                }
        }

        /// <summary>
        /// Reuses SendKey by mapping the button through MouseButtonData.MouseKey, indexed by the
        /// button's ordinal, so mouse buttons appear in the same layout as keys.
        /// </summary>
        public void SendMouseButton(int MsgType, [In] string Msg, TMouseButton Button, TShiftState Shift)
        {
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    SendKey(MsgType, Msg, MouseButtonData.MouseKey[(int)Button], Shift);
                }
            }
        }

        /// <summary>
        /// Sends the GetMemoryStatus lines under the fixed title "Memory Status" with an empty type
        /// name.
        /// </summary>
        public void SendMemoryStatus()
        {
            TStringList Details;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Details = new TStringList();
                    try
                    {
                        GetMemoryStatus(Details);
                        SendMsgDetails(MsgTypeMemoryStatus, "Memory Status", Details, "");
                    }
                    finally { Details.Free(); }
                }
        }

        /// <summary>
        /// Uses HKEY_CURRENT_USER as the root key.
        /// </summary>
        public void SendRegistry([In] string Key, [DefaultParameterValue(false)] bool ProcessSubKeys)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendRegistry(HKEY_CURRENT_USER, Key, ProcessSubKeys);
                }
        }

        /// <summary>
        /// Opens the key once only to test that it exists, closes it, and lets DoSendRegKeyValues
        /// reopen and walk it. The message title is the root name, a backslash and the key path.
        /// The TRegistry and the result list are freed in the finally block whether or not the key
        /// existed.
        /// </summary>
        public void SendRegistry([HKEY] uint RootKey, [In] string Key, [DefaultParameterValue(false)] bool ProcessSubKeys)
        {
            RegistryData Data;
            Data.ProcessSubKeys = ProcessSubKeys;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Data.Reg = new TRegistry();
                    Data.Results = new TStringList();
                    try
                    {
                        Data.Reg.RootKey = RootKey;
                        if (Data.Reg.OpenKey(Key, false))
                        {
                            Data.Reg.CloseKey();
                            DoSendRegKeyValues(ref Data, Key);
                            SendMsgDetails(MsgTypeRegistry, RegKeyName(RootKey) + "\\" + Key, Data.Results, "Registry Key");
                        }
                        else
                            SendError("SendRegistry Error: Key does not exist (%s)", Key);
                    }
                    finally
                    {
                        Data.Reg.Free();
                        Data.Results.Free();
                    }
                }
        }

        /// <summary>
        /// Sends the GetSystemInfo lines under the fixed title "System Information".
        /// </summary>
        public void SendSystemInfo()
        {
            TStringList Details;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Details = new TStringList();
                    try
                    {
                        GetSystemInfo(Details);
                        SendMsgDetails(MsgTypeSystemInfo, "System Information", Details, "");
                    }
                    finally { Details.Free(); }
                }
        }

        /// <summary>
        /// A handle that IsWindow rejects produces an error naming Msg; a valid handle gets the
        /// GetHWndDetails lines.
        /// </summary>
        public void SendWindowHandle([In] string Msg, [HWND] uint Wnd)
        {
            TStringList Details;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (IsWindow(Wnd) == false)
                        SendError("SendWindowHandle Error: Not a valid HWND (%s)", Msg);
                    else
                    {
                        Details = new TStringList();
                        try
                        {
                            GetHWndDetails(Wnd, Details);
                            SendMsgDetails(MsgTypeWindowHandle, Msg, Details, "Window Handle");
                        }
                        finally { Details.Free(); }
                    }
                }
            }
        }

        public void SendVariant([In] string Msg, [Variant] object Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendVariant(MsgTypeInfo, Msg, Value);
                }
        }

        /// <summary>
        /// Checks the array flag first, because VarType combines it with the element type. Any
        /// array goes to SendVarArray, which has no MsgType parameter and uses the string list
        /// type. Scalars are dispatched on the exact VarType to the matching typed overload, while
        /// empty, null, varError and varVariant values are reported as text.
        /// </summary>
        public void SendVariant(int MsgType, [In] string Msg, [Variant] object Value)
        {
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if ((VarType(Value) & varArray) == varArray)
                    {
                        SendVarArray(Msg, Value);
                    }
                    else
                    {
                        switch (VarType(Value))
                        {
                            case varEmpty:
                                Send(MsgType, Msg + ": Variant is Not Assigned");
                                break;


                            case varNull:
                                Send(MsgType, Msg + ": Variant is Null");
                                break;


                            case varSmallInt:
                            case varInteger:
                                // Small and 32-bit integers both go to the int overload, giving
                                // "Msg = n".
                                Send(MsgType, Msg, VariantHelper.op_Implicit(Value));
                                break;


                            case varSingle:
                            case varDouble:
                                // Floating-point values go to the double overload with 2 decimal
                                // places.
                                Send(MsgType, Msg, VariantHelper.op_Implicit(Value), 2);
                                break;


                            case varCurrency:
                                SendCurrency(MsgType, Msg, VariantHelper.op_Implicit(Value));
                                break;


                            case varDate:
                                SendDateTime(MsgType, Msg, (TDateTime)VariantHelper.op_Implicit(Value));
                                break;


                            case varOleStr:
                                Send(MsgType, Msg, VarToStr(Value));
                                break;


                            case varDispatch:
                                break;


                            case varError:
                                Send(MsgType, Msg + ": Variant is of type varError");
                                break;


                            case varBoolean:
                                Send(MsgType, Msg, (bool)VariantHelper.op_Implicit(Value));
                                break;


                            case varVariant:
                                Send(MsgType, Msg + ": Variant is of type varVariant");
                                break;


                            case varUnknown:
                                break;


                            case varShortInt:
                                break;


                            case varWord:
                                break;


                            case varLongWord:
                                break;


                            case varInt64:
                                break;


                            case varByte:
                                // Byte variants are widened to uint and sent in hex, so 10 gives
                                // "Msg = $A".
                                Send(MsgType, Msg, (uint)((byte)(VariantHelper.op_Implicit(Value))), true);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks that the file exists before reading, so a missing file and an unreadable one give
        /// different error texts. Loading and sending share one try, so an exception thrown while
        /// sending is also reported as "Unable to read file".
        /// </summary>
        public void SendTextFile([In] string Msg, [In] string FileName)
        {
            TStringList Results;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (!FileExists(FileName))
                        SendError("SendTextFile Error: File does not exist (%s)", FileName);
                    else
                    {
                        Results = new TStringList();
                        try
                        {
                            try
                            {
                                Results.LoadFromFile(FileName);
                                SendMsgDetails(MsgTypeTextFile, Msg, Results, "Text File");
                            }
                            catch (System.Exception)
                            {
                                SendError("SendTextFile Error: Unable to read file (%s)", FileName);
                            }
                        }
                        finally { Results.Free(); }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the stream's text as a stream message with type name "Stream".
        /// </summary>
        public void SendStreamAsText([In] string Msg, TStream Stream)
        {
            TStringList Results;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Results = new TStringList();
                    try
                    {
                        GetTextFromStream(Stream, Results);
                        SendMsgDetails(MsgTypeStream, Msg, Results, "Stream");
                    }
                    finally { Results.Free(); }
                }
        }

        /// <summary>
        /// Uses the hex view from GetHexViewFromStream, which restores the stream's starting
        /// position, so the caller's stream is left where it was.
        /// </summary>
        public void SendStreamAsHex([In] string Msg, TStream Stream)
        {
            TStringList Results;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Results = new TStringList();
                    try
                    {
                        GetHexViewFromStream(Stream, Results);
                        SendMsgDetails(MsgTypeStream, Msg, Results, "Stream");
                    }
                    finally { Results.Free(); }
                }
        }

        /// <summary>
        /// Opens the file read-only and frees it in the inner finally. The outer catch covers
        /// opening, dumping and sending, so any exception in that span is reported as an unreadable
        /// file.
        /// </summary>
        public void SendFileAsHex([In] string Msg, [In] string FileName)
        {
            TFileStream Stream;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (!FileExists(FileName))
                        SendError("SendFileAsHex Error: File does not exist (%s)", FileName);
                    else
                    {
                        try
                        {
                            Stream = new TFileStream(FileName, fmOpenRead);
                            try
                            {
                                SendStreamAsHex(Msg, Stream);
                            }
                            finally
                            {
                                Stream.Free();
                            }
                        }
                        catch (System.Exception)
                        {
                            SendError("SendFileAsHex Error: Unable to read file (%s)", FileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same existence check and error handling as SendTextFile, but the lines go out as an XML
        /// message with type name "Xml File".
        /// </summary>
        public void SendXmlFile([In] string Msg, [In] string FileName)
        {
            TStringList Results;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (!FileExists(FileName))
                        SendError("SendXmlFile Error: File does not exist (%s)", FileName);
                    else
                    {
                        Results = new TStringList();
                        try
                        {
                            try
                            {
                                Results.LoadFromFile(FileName);
                                SendMsgDetails(MsgTypeXml, Msg, Results, "Xml File");
                            }
                            catch (System.Exception)
                            {
                                SendError("SendXmlFile Error: Unable to read file (%s)", FileName);
                            }
                        }
                        finally { Results.Free(); }
                    }
                }
            }
        }

        /// <summary>
        /// Sends XML that is already split into lines; SendMsgDetails joins the list with line
        /// breaks.
        /// </summary>
        public void SendXmlData([In] string Msg, TStrings XmlData)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    SendMsgDetails(MsgTypeXml, Msg, XmlData, "Xml Data");
        }

        /// <summary>
        /// String form: the text is sent unchanged as the details, without being split into lines
        /// here.
        /// </summary>
        public void SendXmlData([In] string Msg, [In] string XmlData)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    SendCodeSiteMsgDetails(MsgTypeXml, Msg, XmlData, "Xml Data");
        }

        /// <summary>
        /// Sends the control tree below Control as a hierarchy message, indented one tab per level.
        /// A null control produces an error message. SendMsgDetails applies the enabled checks
        /// after the tree has been built.
        /// </summary>
        public void SendControls([In] string Msg, TControl Control)
        {
            ControlsData Data;

            if (Control == null)
                SendError("SendControls Error: Control is Not Assigned");
            else
            {
                Data.Details = new TStringList();
                try
                {
                    DoSendControls(ref Data, Control, 0);
                    SendMsgDetails(MsgTypeHierarchy, Msg, Data.Details, "Controls");
                }
                finally { Data.Details.Free(); }
            }
        }

        /// <summary>
        /// Same as SendControls, but follows owned components (Components) instead of parented
        /// controls.
        /// </summary>
        public void SendComponents([In] string Msg, System.ComponentModel.Component Component)
        {
            ComponentsData Data;

            if (Component == null)
                SendError("SendComponents Error: Component is Not Assigned");
            else
            {
                Data.Details = new TStringList();
                try
                {
                    DoSendComponents(ref Data, Component, 0);
                    SendMsgDetails(MsgTypeHierarchy, Msg, Data.Details, "Components");
                }
                finally { Data.Details.Free(); }
            }
        }

        /// <summary>
        /// Sends the chain from the top-level parent down to Control, with the control itself
        /// deepest; DoSendParents shows how that order is built.
        /// </summary>
        public void SendParents([In] string Msg, TControl Control)
        {
            ParentsData Data;

            if (Control == null)
                SendError("SendParents Error: Control is Not Assigned");
            else
            {
                Data.ParentList = new TStringList();
                try
                {
                    DoSendParents(ref Data, Control);
                    SendMsgDetails(MsgTypeHierarchy, Msg, Data.ParentList, "Parents");
                }
                finally { Data.ParentList.Free(); }
            }
        }

        /// <summary>
        /// Sends the method name unchanged as an enter-method message with an empty type name; the
        /// ExitMethod overloads send the matching MsgTypeExitMethod.
        /// </summary>
        public virtual void EnterMethod([In] string MethodName)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeEnterMethod, MethodName, "");
                }
        }

        /// <summary>
        /// With an object, the name is qualified by its class, and for a component with a non-empty
        /// Name also by that name: "TMyForm( Form1 ).FormShow", otherwise "TMyClass.Run". The class
        /// name is also sent as the type name. A null object falls back to the plain overload.
        /// </summary>
        public virtual void EnterMethod(object Obj, [In] string MethodName)
        {
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Obj != null)
                    {
                        if (Obj is System.ComponentModel.Component && (TComponentHelper.get_Name(Obj as System.ComponentModel.Component)?.Length ?? 0) != 0)
                            SendCodeSiteMsg(MsgTypeEnterMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "( " + TComponentHelper.get_Name(Obj as System.ComponentModel.Component) + " )." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                        else
                            SendCodeSiteMsg(MsgTypeEnterMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                    }
                    else
                        EnterMethod(MethodName);
                }
            }
        }

        /// <summary>
        /// Counterpart of EnterMethod, using MsgTypeExitMethod.
        /// </summary>
        public virtual void ExitMethod([In] string MethodName)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeExitMethod, MethodName, "");
                }
        }

        /// <summary>
        /// Builds the same qualified name as EnterMethod(Obj, ...).
        /// </summary>
        public virtual void ExitMethod(object Obj, [In] string MethodName)
        {
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Obj != null)
                    {
                        if (Obj is System.ComponentModel.Component && (TComponentHelper.get_Name(Obj as System.ComponentModel.Component)?.Length ?? 0) != 0)
                            SendCodeSiteMsg(MsgTypeExitMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "( " + TComponentHelper.get_Name(Obj as System.ComponentModel.Component) + " )." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                        else
                            SendCodeSiteMsg(MsgTypeExitMethod, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                    }
                    else
                        ExitMethod(MethodName);
                }
            }
        }

        /// <summary>
        /// Appends the result to the method name before qualifying it; MethodName "Calc" with
        /// result 42 gives "Calc = 42".
        /// </summary>
        public virtual void ExitMethod(object Obj, [In] string MethodName, [Variant] object Result)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    ExitMethod(Obj, Borland.Vcl.Units.SysUtils.Format("%s = %s", MethodName, Result));
                }
        }

        /// <summary>
        /// Same as ExitMethod, but uses MsgTypeExitMethodCollapse.
        /// </summary>
        public virtual void ExitMethodCollapse([In] string MethodName)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeExitMethodCollapse, MethodName, "");
                }
        }

        public virtual void ExitMethodCollapse(object Obj, [In] string MethodName)
        {
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (Obj != null)
                    {
                        if (Obj is System.ComponentModel.Component && (TComponentHelper.get_Name(Obj as System.ComponentModel.Component)?.Length ?? 0) != 0)
                            SendCodeSiteMsg(MsgTypeExitMethodCollapse, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "( " + TComponentHelper.get_Name(Obj as System.ComponentModel.Component) + " )." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                        else
                            SendCodeSiteMsg(MsgTypeExitMethodCollapse, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)) + "." + MethodName, TObjectHelper.ClassName(TObjectHelper.ClassType(Obj)));
                    }
                    else
                        ExitMethodCollapse(MethodName);
                }
            }
        }

        public virtual void ExitMethodCollapse(object Obj, [In] string MethodName, [Variant] object Result)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    ExitMethodCollapse(Obj, Borland.Vcl.Units.SysUtils.Format("%s = %s", MethodName, Result));
                }
        }

        /// <summary>
        /// Sends Data through the formatter class registered for MsgType in
        /// CodeSiteManager.FormatterList. A formatter instance is created and freed on each call,
        /// and Data is passed to FormatData by reference. The formatter supplies the inspector
        /// kind, the formatted text and the type name. The outgoing type comes from
        /// InspectorTypeToMsgType, which keeps MsgType itself for itCustom.
        /// </summary>
        public void SendCustomData(int MsgType, [In] string Msg, ref object Data)
        {
            TCodeSiteFormatter Formatter;
            TCodeSiteInspectorType InspectorType;
            TStringList Details = default;
            int InspectorMsgType;
            string TypeName;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    TCodeSiteFormatter.TClass FormatterClass = CodeSiteManager.FormatterList.FindFormatterClass(MsgType);
                    if (FormatterClass == null)
                    {
                        // Tested from the highest base down, so the offset is reported from the
                        // nearest base below the code: 33002 gives "csmPublic + 2", 1005 gives
                        // "csmUser + 5" and 101 gives "csmReserved + 1".
                        if (MsgType >= MsgTypePublic)
                            SendError("SendCustomData Error: MsgType (csmPublic + %d) has no registered formatter", MsgType - MsgTypePublic);
                        else if (MsgType >= MsgTypeUser)
                            SendError("SendCustomData Error: MsgType (csmUser + %d) has no registered formatter", MsgType - MsgTypeUser);
                        else
                            SendError("SendCustomData Error: MsgType (csmReserved + %d) has no registered formatter", MsgType - MsgTypeReserved);
                    }
                    else
                    {
                        Formatter = FormatterClass.CreateInstance() as TCodeSiteFormatter;
                        Details = new TStringList();
                        try
                        {
                            // InspectorType is read before FormatData runs, and FormattedData only
                            // after it.
                            InspectorType = Formatter.InspectorType(); Formatter.FormatData(ref Data); Details.Text = Formatter.FormattedData; InspectorMsgType = InspectorTypeToMsgType(InspectorType, MsgType); TypeName = Truncate(Formatter.TypeName(), Units.CodeSiteGlobal.MaxTypeNameLength);
                            SendMsgDetails(InspectorMsgType, Msg, Details, TypeName);
                        }
                        finally
                        {
                            Details.Free(); Formatter.Free();
                        }
                    }
                }
        }

        /// <summary>
        /// Public entry for objects that format themselves; see SendCustomFormattedObject.
        /// </summary>
        public void SendCustomData([In] string Msg, ICodeSiteCustomData CustomData)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCustomFormattedObject(Msg, CustomData);
                }
        }

        #region Send If Expression

        /// <summary>
        /// Sends Msg as an error only when Expression is false; a true expression sends nothing.
        /// </summary>
        public void Assert(bool Expression, [In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    if (!Expression)
                    {
                        SendError(Msg);
                    }
        }

        /// <summary>
        /// The signature fits an exception event handler with a sender. Sender is not used, and E
        /// is sent with no prefix.
        /// </summary>
        public void ExceptionHandler(object Sender, System.Exception E)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                    SendException(E);
        }

        public void SendException(System.Exception E)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendException("", E);
                }
        }

        /// <summary>
        /// Sends an exception message whose title is "Msg: E.Message", or just the message when Msg
        /// is empty. The details hold the message, the type name and Source, followed by the target
        /// method, stack trace and inner exception when each is present. The exception's short type
        /// name is the type name. A null exception sends nothing.
        /// </summary>
        public void SendException([In] string Msg, System.Exception E)
        {
            System.Text.StringBuilder sb;
            string Header;
            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (E != null)
                    {
                        sb = new System.Text.StringBuilder();
                        sb.AppendFormat("{0}\\n\\n", E.Message);
                        sb.AppendFormat("{0} in {1}\\n", E.GetType().Name, E.Source);
                        if (E.TargetSite != null)
                        {
                            sb.Append("\\nMethod:\\n");
                            sb.AppendFormat("  {0}\\n", E.TargetSite);
                        }

                        if (!string.IsNullOrEmpty(E.StackTrace))
                        {
                            sb.Append("\\nStack Trace:\\n");
                            sb.AppendFormat("{0}\\n", E.StackTrace);
                        }

                        if (E.InnerException != null)
                        {
                            // The inner exception is added through its full ToString text, which
                            // includes its own type, message and stack trace.
                            sb.Append("\\nInner Exception:\\n");
                            sb.AppendFormat(" {0}\\n", E.InnerException);
                        }

                        if ((Msg?.Length ?? 0) != 0)
                            Header = Msg + ": " + E.Message;
                        else
                            Header = E.Message;
                        SendCodeSiteMsgDetails(MsgTypeException, Header, sb.ToString(), E.GetType().Name);
                    }
                }
            }
        }

        /// <summary>
        /// The SendIf overloads only put the Expression test in front of the matching Send,
        /// SendDateTime or object call; with a false expression nothing is formatted or sent.
        /// </summary>
        public void SendIf(bool Expression, [In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(Msg);
                }
        }

        public void SendIf(bool Expression, [In] string Fmt, [In] params object[] Args)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(Fmt, Args);
                }
        }

        public void SendIf(bool Expression, [In] string Msg, [In] string Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(Msg, Value);
                }
        }

        public void SendIf(bool Expression, [In] string Msg, int Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(Msg, Value);
                }
        }

        public void SendIf(bool Expression, [In] string Msg, TStrings List)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(Msg, List);
                }
        }

        /// <summary>
        /// Calls SendCodeSiteMsgObject directly, just as Send(string, object) does.
        /// </summary>
        public void SendIf(bool Expression, [In] string Msg, [In] object Obj)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        SendCodeSiteMsgObject(MsgTypeInfo, Msg, Obj);
                }
        }

        public void SendIf(bool Expression, [In] string Msg, TDateTime Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        SendDateTime(Msg, Value);
                }
        }

        public void SendIf(bool Expression, int MsgType, [In] string Msg)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(MsgType, Msg);
                }
        }

        public void SendIf(bool Expression, int MsgType, [In] string Fmt, [In] params object[] Args)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(MsgType, Fmt, Args);
                }
        }

        public void SendIf(bool Expression, int MsgType, [In] string Msg, [In] string Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(MsgType, Msg, Value);
                }
        }

        public void SendIf(bool Expression, int MsgType, [In] string Msg, int Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(MsgType, Msg, Value);
                }
        }

        public void SendIf(bool Expression, int MsgType, [In] string Msg, TStrings List)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        Send(MsgType, Msg, List);
                }
        }

        public void SendIf(bool Expression, int MsgType, [In] string Msg, [In] object Obj)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        SendCodeSiteMsgObject(MsgType, Msg, Obj);
                }
        }

        public void SendIf(bool Expression, int MsgType, [In] string Msg, TDateTime Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (Expression)
                        SendDateTime(MsgType, Msg, Value);
                }
        }

        #endregion

        /// <summary>
        /// Increments the counter before sending, so numbering starts at 1. The label is the
        /// category when one is set, otherwise the application name; with category "Net", the third
        /// call gives "Net: Check Point #3".
        /// </summary>
        public void AddCheckPoint()
        {
            string Msg;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    FCheckPointCounter++;
                    if (!string.IsNullOrEmpty(FCategory))
                        Msg = Borland.Vcl.Units.SysUtils.Format("%s: Check Point #%d", FCategory, FCheckPointCounter);
                    else
                        Msg = Borland.Vcl.Units.SysUtils.Format("%s: Check Point #%d", CodeSiteManager.AppName, FCheckPointCounter);
                    SendCodeSiteMsg(MsgTypeCheckPoint, Msg, "");
                }
            }
        }

        /// <summary>
        /// Clears the counter without checking either enabled flag, so it works while logging is
        /// off as well.
        /// </summary>
        public void ResetCheckPoint()
        {
            FCheckPointCounter = 0;
        }

        /// <summary>
        /// Separator and reset-separator messages carry no text and no type name; only the type
        /// code matters.
        /// </summary>
        public void AddSeparator()
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeSeparator, "", "");
                }
        }

        public void AddResetSeparator()
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeResetSeparator, "", "");
                }
        }

        /// <summary>
        /// Write messages use MsgTypeWrite and join the line identifier and the value into one text
        /// with '@'. Write("fps", 60) sends "fps@60" and Write("fps", "Rate", 60) sends "fps@Rate =
        /// 60". Object overloads take the value's text from Obj.ToString.
        /// </summary>
        public void Write([In] string LineID, object Obj)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s", LineID, Obj.ToString()), "");
                }
        }

        public void Write([In] string LineID, [In] string Msg, object Obj)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %s", LineID, Msg, Obj.ToString()), "");
                }
        }

        public void Write([In] string LineID, [In] string Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s", LineID, Value), "");
                }
        }

        public void Write([In] string LineID, [In] string Msg, [In] string Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %s", LineID, Msg, Value), "");
                }
        }

        /// <summary>
        /// The formatted text becomes the part after '@'; if the arguments do not fit the format,
        /// an error message is sent instead of the line.
        /// </summary>
        public void Write([In] string LineID, [In] string Fmt, [In] params object[] Args)
        {
            string LineMsg;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    try
                    {
                        LineMsg = Borland.Vcl.Units.SysUtils.Format(Fmt, Args);
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s", LineID, LineMsg), "");
                    }
                    catch (EConvertError)
                    {
                        SendError("WriteFmtMsg Error: Invalid Format Arguments");
                    }
                }
            }
        }

        public void Write([In] string LineID, [In] string Msg, int Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %d", LineID, Msg, Value), "");
                }
        }

        public void Write([In] string LineID, int Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%d", LineID, Value), "");
                }
        }

        /// <summary>
        /// Hex mode uses "$" followed by the digits, so 255 gives "id@Mask = $FF".
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, uint Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (!AsHex)
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %u", LineID, Msg, Value), "");
                    else
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = $%x", LineID, Msg, Value), "");
                }
        }

        public void Write([In] string LineID, uint Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (!AsHex)
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%u", LineID, Value), "");
                    else
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@$%x", LineID, Value), "");
                }
        }

        public void Write([In] string LineID, [In] string Msg, long Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %d", LineID, Msg, Value), "");
                }
        }

        public void Write([In] string LineID, long Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%d", LineID, Value), "");
                }
        }

        public void Write([In] string LineID, [In] string Msg, ulong Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (!AsHex)
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %u", LineID, Msg, Value), "");
                    else
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = $%x", LineID, Msg, Value), "");
                }
        }

        public void Write([In] string LineID, ulong Value, [DefaultParameterValue(false)] bool AsHex)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (!AsHex)
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%u", LineID, Value), "");
                    else
                        SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@$%x", LineID, Value), "");
                }
        }

        /// <summary>
        /// Precision sets the decimal places, with thousands separators; Precision 1 with 3.14159
        /// gives "id@Pi = 3.1".
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, [Extended] double Value, [DefaultParameterValue(2)] int Precision)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %.*n", LineID, Msg, Precision, Value), "");
                }
        }

        public void Write([In] string LineID, [Extended] double Value, [DefaultParameterValue(2)] int Precision)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%.*n", LineID, Precision, Value), "");
                }
        }

        public void Write([In] string LineID, [In] string Msg, decimal Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %n", LineID, Msg, Value), "");
                }
        }

        public void Write([In] string LineID, decimal Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%n", LineID, Value), "");
                }
        }

        /// <summary>
        /// Same delimiter rule as the bool Send overload: no " =" is added after a message ending
        /// with '=' or ':'. With an empty Msg, only "True" or "False" follows the '@', as in
        /// "id@True".
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, bool Value)
        {
            string Delim = default;
            string OutputStr;

            if (FEnabled)
            {
                if (CodeSiteManager.Enabled)
                {
                    if (!string.IsNullOrEmpty(Msg))
                    {
                        Delim = "";
                        if (Msg[(Msg?.Length ?? 0) - 1] != '=')
                        {
                            if (Msg[(Msg?.Length ?? 0) - 1] != ':')
                            {
                                Delim = " =";
                            }
                        }

                        if (Value)
                        {
                            OutputStr = Msg + Delim + " True";
                        }
                        else
                        {
                            OutputStr = Msg + Delim + " False";
                        }
                    }
                    else
                    {
                        if (Value)
                        {
                            OutputStr = "True";
                        }
                        else
                        {
                            OutputStr = "False";
                        }
                    }

                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s", LineID, OutputStr), "");
                }
            }
        }

        public void Write([In] string LineID, bool Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    Write(LineID, "", Value);
                }
        }

        public void Write([In] string LineID, [In] string Msg, System.Drawing.Color Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %s", LineID, Msg, Value), "");
                }
        }

        public void Write([In] string LineID, System.Drawing.Color Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s", LineID, Value), "");
                }
        }

        /// <summary>
        /// Takes the colour text from GetColorDetails and prefixes it with "Msg: " only when Msg is
        /// not empty.
        /// </summary>
        public void WriteColor([In] string LineID, [In] string Msg, TColor Value)
        {
            string ColorStr;

            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    if (string.IsNullOrEmpty(Msg))
                        ColorStr = GetColorDetails(Value);
                    else
                        ColorStr = Borland.Vcl.Units.SysUtils.Format("%s: %s", Msg, GetColorDetails(Value));
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s", LineID, ColorStr), "");
                }
        }

        public void WriteColor([In] string LineID, TColor Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    WriteColor(LineID, "", Value);
                }
        }

        /// <summary>
        /// Currency values use %m, so the currency symbol and decimals from the format settings
        /// apply.
        /// </summary>
        public void WriteCurrency([In] string LineID, [In] string Msg, Currency Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %m", LineID, Msg, Value), "");
                }
        }

        public void WriteCurrency([In] string LineID, Currency Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%m", LineID, Value), "");
                }
        }

        /// <summary>
        /// Dates use FormatDateTime with the DateTimeFormat property, as SendDateTime does.
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, TDateTime Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = %s", LineID, Msg, Borland.Vcl.Units.SysUtils.FormatDateTime(FDateTimeFormat, Value)), "");
                }
        }

        public void Write([In] string LineID, TDateTime Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s", LineID, Borland.Vcl.Units.SysUtils.FormatDateTime(FDateTimeFormat, Value)), "");
                }
        }

        /// <summary>
        /// Points and rectangles use the same "( ... )" layouts as the Send overloads, with
        /// rectangles as Left, Top, Right, Bottom.
        /// </summary>
        public void Write([In] string LineID, [In] string Msg, TPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = ( %d, %d )", LineID, Msg, Value.X, Value.Y), "");
                }
        }

        public void Write([In] string LineID, TPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@( %d, %d )", LineID, Value.X, Value.Y), "");
                }
        }

        public void Write([In] string LineID, [In] string Msg, TSmallPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = ( %d, %d )", LineID, Msg, Value.X, Value.Y), "");
                }
        }

        public void Write([In] string LineID, TSmallPoint Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@( %d, %d )", LineID, Value.X, Value.Y), "");
                }
        }

        public void Write([In] string LineID, [In] string Msg, TRect Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@%s = ( %d, %d, %d, %d )", LineID, Msg, Value.Left, Value.Top, Value.Right, Value.Bottom), "");
                }
        }

        public void Write([In] string LineID, TRect Value)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeWrite, Borland.Vcl.Units.SysUtils.Format("%s@( %d, %d, %d, %d )", LineID, Value.Left, Value.Top, Value.Right, Value.Bottom), "");
                }
        }

        /// <summary>
        /// Writes to the Windows event log rather than to the logging connection, using
        /// EventLogSourceName() as the source and bypassing OnSendMsg. EventId and Category are
        /// cast to int and short, so in an unchecked context a Category above 32767 wraps; 40000
        /// becomes -25536.
        /// </summary>
        public void LogEvent([In] string Msg, uint EventId = 0, ushort Category = 0)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    System.Diagnostics.EventLog.WriteEntry(EventLogSourceName(), Msg, System.Diagnostics.EventLogEntryType.Information, (int)EventId, (short)Category);
                }
        }

        public void LogWarning([In] string Msg, uint EventId = 0, ushort Category = 0)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    System.Diagnostics.EventLog.WriteEntry(EventLogSourceName(), Msg, System.Diagnostics.EventLogEntryType.Warning, (int)EventId, (short)Category);
                }
        }

        public void LogError([In] string Msg, uint EventId = 0, ushort Category = 0)
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    System.Diagnostics.EventLog.WriteEntry(EventLogSourceName(), Msg, System.Diagnostics.EventLogEntryType.Error, (int)EventId, (short)Category);
                }
        }

        /// <summary>
        /// Frees any existing private connection first, then replaces it with a new copy-data
        /// connection.
        /// </summary>
        public void ConnectUsingCopyData()
        {
            StopUsingCurrentConnection();
            FConnection = new TCodeSiteCopyDataConnection();
        }

        /// <summary>
        /// Frees any existing private connection before building a TCP connection to Host and Port
        /// in its place.
        /// </summary>
        public void ConnectUsingTcp([In] string Host, int Port)
        {
            StopUsingCurrentConnection();
            FConnection = new TCodeSiteTcpConnection(Host, Port);
        }

        /// <summary>
        /// Uses port 3434 when no port is given.
        /// </summary>
        public void ConnectUsingTcp([In] string Host)
        {
            ConnectUsingTcp(Host, 3434);
        }

        /// <summary>
        /// Connects with the host name and port written in the code.
        /// </summary>
        public void ConnectUsingTcp()
        {
            ConnectUsingTcp("localhost", 3434);
        }

        /// <summary>
        /// Dropping the private connection is enough: with FConnection null, SendCodeSiteMsgDetails
        /// and CloseDispatcher use CodeSiteManager.DefaultConnection.
        /// </summary>
        public void UseCodeSiteManagerConnection()
        {
            StopUsingCurrentConnection();
        }

        /// <summary>
        /// Returns true when the file named by GetDispatcherFileName exists; nothing is started or
        /// contacted.
        /// </summary>
        public bool Installed()
        {
            return FileExists(GetDispatcherFileName());
        }

        /// <summary>
        /// Routes the call to whichever connection messages currently use.
        /// </summary>
        public void CloseDispatcher()
        {
            if (FConnection == null)
                CodeSiteManager.DefaultConnection.CloseDispatcher();
            else
                FConnection.CloseDispatcher();
        }

        /// <summary>
        /// Sends a clear message with no text.
        /// </summary>
        public void Clear()
        {
            if (FEnabled)
                if (CodeSiteManager.Enabled)
                {
                    SendCodeSiteMsg(MsgTypeClear, "", "");
                }
        }
        #endregion

        #region Component Properties
        /// <summary>
        /// Accessors for the About value, which stored_About keeps out of the streamed form.
        /// </summary>
        [SpecialName]
        public TCodeSiteAboutInfo get_About()
        {
            return FAboutInfo;
        }

        [SpecialName]
        public void set_About(TCodeSiteAboutInfo Value)
        {
            FAboutInfo = Value;
        }

        public bool stored_About()
        {
            return false;
        }

        /// <summary>
        /// Category and the colour properties read and write their fields directly; a new value
        /// applies from the next message, because each send reads them.
        /// </summary>
        [Browsable(true)]
        public string Category
        {
            get { return FCategory; }
            set { FCategory = value; }
        }

        [DefaultValue(16777215)]
        [Browsable(true)]
        public TColor CategoryColor
        {
            get { return FCategoryColor; }
            set { FCategoryColor = value; }
        }

        [Browsable(true)]
        [DefaultValue(0)]
        public TColor CategoryFontColor
        {
            get { return FCategoryFontColor; }
            set { FCategoryFontColor = value; }
        }

        [Browsable(true)]
        public string DateTimeFormat
        {
            get { return FDateTimeFormat; }
            set { FDateTimeFormat = value; }
        }

        /// <summary>
        /// The setter goes through SetDestination, so free notification is registered.
        /// </summary>
        [Browsable(true)]
        public TCodeSiteDestination Destination
        {
            get { return FDestination; }
            set { SetDestination(value); }
        }

        /// <summary>
        /// Writing false stops most send methods; SendCodeSiteMsgDetails writes false here when a
        /// connection returns 0.
        /// </summary>
        [DefaultValue((short)(-1))]
        [Browsable(true)]
        public bool Enabled
        {
            get { return FEnabled; }
            set { FEnabled = value; }
        }

        /// <summary>
        /// Both accessors are synchronized, so reads and writes of the handler lock on this
        /// instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TCodeSiteSendMsgEvent get_OnSendMsg()
        {
            return FOnSendMsg;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnSendMsg(TCodeSiteSendMsgEvent Value)
        {
            FOnSendMsg = Value;
        }

        /// <summary>
        /// add replaces any handler already set instead of combining delegates. remove clears the
        /// field only when given the same delegate instance, so removing a different handler leaves
        /// the current one in place.
        /// </summary>
        public event TCodeSiteSendMsgEvent OnSendMsg
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { set_OnSendMsg(value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { if ((object)get_OnSendMsg() == (object)value) set_OnSendMsg(null); }
        }
        #endregion

        #region Standard Component Implementations
        #region TComponent
        /// <summary>
        /// The members from here to the TPersistent region delegate standard component behaviour
        /// (naming, ownership, streaming, design-time state, notifications) to TComponentHelper,
        /// passing this instance as the first argument.
        /// </summary>
        [return: TComponentName]
        protected internal string GetName()
        {
            return TComponentHelper.GetName(this);
        }

        [SpecialName]
        [return: TComponentName]
        public string get_Name()
        {
            return GetName();
        }

        protected internal virtual void SetName([In, TComponentName] string NewName)
        {
            TComponentHelper.SetName(this, NewName);
        }

        /// <summary>
        /// Explicit IComponentImplementor and IPersistentImplementor members forward to the
        /// protected virtual versions, so subclass overrides also apply to calls made through the
        /// interfaces.
        /// </summary>
        void Borland.Vcl.IComponentImplementor.SetName(string NewName)
        {
            this.SetName(NewName);
        }

        [SpecialName]
        public void set_Name([In, TComponentName] string NewName)
        {
            SetName(NewName);
        }

        public bool stored_Name()
        {
            return TComponentHelper.stored_Name(this);
        }

        /// <summary>
        /// TComponentHelper stores the Tag value; this class has no field for it.
        /// </summary>
        [return: Variant]
        protected internal object GetTag()
        {
            return TComponentHelper.GetTag(this);
        }

        [Browsable(true)]
        [Variant]
        public object Tag
        {
            [return: Variant]
            get { return GetTag(); }
            [param: Variant]
            set { SetTag(value); }
        }

        protected internal void SetTag([Variant] object Value)
        {
            TComponentHelper.SetTag(this, Value);
        }

        protected internal void ChangeName([In, TComponentName] string NewName)
        {
            TComponentHelper.ChangeName(this, NewName);
        }

        protected internal virtual void GetChildren(TGetChildProc Proc, System.ComponentModel.Component Root)
        {
            TComponentHelper.GetChildren(this, Proc, Root);
        }

        void Borland.Vcl.IComponentImplementor.GetChildren(TGetChildProc Proc, System.ComponentModel.Component Root)
        {
            this.GetChildren(Proc, Root);
        }

        protected internal virtual System.ComponentModel.Component GetChildOwner()
        {
            return TComponentHelper.GetChildOwner(this);
        }

        System.ComponentModel.Component Borland.Vcl.IComponentImplementor.GetChildOwner()
        {
            return this.GetChildOwner();
        }

        protected internal virtual System.ComponentModel.Component GetChildParent()
        {
            return TComponentHelper.GetChildParent(this);
        }

        System.ComponentModel.Component Borland.Vcl.IComponentImplementor.GetChildParent()
        {
            return this.GetChildParent();
        }

        protected internal virtual System.MarshalByRefObject GetOwner()
        {
            return TComponentHelper.GetOwner(this);
        }

        System.MarshalByRefObject Borland.Vcl.IPersistentImplementor.GetOwner()
        {
            return this.GetOwner();
        }

        protected internal TComponentSite GetSiteObject()
        {
            return TComponentHelper.GetSiteObject(this);
        }

        protected internal void HandleDisposed(object Sender, EventArgs Args)
        {
            TComponentHelper.HandleDisposed(this, Sender, Args);
        }

        protected internal virtual void Loaded()
        {
            TComponentHelper.Loaded(this);
        }

        void Borland.Vcl.IComponentImplementor.Loaded()
        {
            this.Loaded();
        }

        protected internal virtual void PaletteCreated()
        {
            TComponentHelper.PaletteCreated(this);
        }

        void Borland.Vcl.IComponentImplementor.PaletteCreated()
        {
            this.PaletteCreated();
        }

        protected internal virtual void ReadState(TReader Reader)
        {
            TComponentHelper.ReadState(this, Reader);
        }

        void Borland.Vcl.IComponentImplementor.ReadState(TReader Reader)
        {
            this.ReadState(Reader);
        }

        protected internal void SetAncestor(bool Value)
        {
            TComponentHelper.SetAncestor(this, Value);
        }

        protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
        {
            TComponentHelper.SetDesigning(this, Value, SetChildren);
        }

        protected internal void SetInline(bool Value)
        {
            TComponentHelper.SetInline(this, Value);
        }

        protected internal void SetDesignInstance(bool Value)
        {
            TComponentHelper.SetDesignInstance(this, Value);
        }

        protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order)
        {
            TComponentHelper.SetChildOrder(this, Child, Order);
        }

        void Borland.Vcl.IComponentImplementor.SetChildOrder(System.ComponentModel.Component Child, int Order)
        {
            this.SetChildOrder(Child, Order);
        }

        protected internal virtual void Updating()
        {
            TComponentHelper.Updating(this);
        }

        void Borland.Vcl.IComponentImplementor.Updating()
        {
            this.Updating();
        }

        protected internal virtual void Updated()
        {
            TComponentHelper.Updated(this);
        }

        void Borland.Vcl.IComponentImplementor.Updated()
        {
            this.Updated();
        }

        protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [In] string CurName, [In] string NewName)
        {
            TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
        }

        void Borland.Vcl.IComponentImplementor.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName)
        {
            this.ValidateRename(AComponent, CurName, NewName);
        }

        protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent)
        {
            TComponentHelper.ValidateContainer(this, AComponent);
        }

        void Borland.Vcl.IComponentImplementor.ValidateContainer(System.ComponentModel.Component AComponent)
        {
            this.ValidateContainer(AComponent);
        }

        protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent)
        {
            TComponentHelper.ValidateInsert(this, AComponent);
        }

        void Borland.Vcl.IComponentImplementor.ValidateInsert(System.ComponentModel.Component AComponent)
        {
            this.ValidateInsert(AComponent);
        }

        protected internal virtual void WriteState(TWriter Writer)
        {
            TComponentHelper.WriteState(this, Writer);
        }

        void Borland.Vcl.IComponentImplementor.WriteState(TWriter Writer)
        {
            this.WriteState(Writer);
        }

        public void DestroyComponents()
        {
            TComponentHelper.DestroyComponents(this);
        }

        public void Destroying()
        {
            TComponentHelper.Destroying(this);
        }

        public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action)
        {
            return TComponentHelper.ExecuteAction(this, Action);
        }

        public System.ComponentModel.Component FindComponent([In] string AName)
        {
            return TComponentHelper.FindComponent(this, AName);
        }

        /// <summary>
        /// Registers this logger to be told when AComponent is freed. SetDestination instead calls
        /// the destination's FreeNotification, asking it to notify this logger.
        /// </summary>
        public void FreeNotification(System.ComponentModel.Component AComponent)
        {
            TComponentHelper.FreeNotification(this, AComponent);
        }

        public void RemoveFreeNotification(System.ComponentModel.Component AComponent)
        {
            TComponentHelper.RemoveFreeNotification(this, AComponent);
        }

        public TComponentEnumerator GetEnumerator()
        {
            return TComponentHelper.GetEnumerator(this);
        }

        public virtual System.ComponentModel.Component GetParentComponent()
        {
            return TComponentHelper.GetParentComponent(this);
        }

        public virtual string GetNamePath()
        {
            return TComponentHelper.GetNamePath(this);
        }

        public virtual bool HasParent()
        {
            return TComponentHelper.HasParent(this);
        }

        public void InsertComponent(System.ComponentModel.Component AComponent)
        {
            TComponentHelper.InsertComponent(this, AComponent);
        }

        public void RemoveComponent(System.ComponentModel.Component AComponent)
        {
            TComponentHelper.RemoveComponent(this, AComponent);
        }

        public virtual void SetParentComponent(System.ComponentModel.Component Value)
        {
            TComponentHelper.SetParentComponent(this, Value);
        }

        public void SetSubComponent(bool IsSubComponent)
        {
            TComponentHelper.SetSubComponent(this, IsSubComponent);
        }

        public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action)
        {
            return TComponentHelper.UpdateAction(this, Action);
        }

        public bool IsImplementorOf([In, IInterface] object I)
        {
            return TComponentHelper.IsImplementorOf(this, I);
        }

        public bool ReferenceInterface([In, IInterface] object I, TOperation Operation)
        {
            return TComponentHelper.ReferenceInterface(this, I, Operation);
        }

        public static void ChangeComponentName(System.ComponentModel.Component Instance, [In] string NewName)
        {
            TComponentHelper.ChangeComponentName(Instance, NewName);
        }

        public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent)
        {
            TComponentHelper.SetComponentParent(Instance, Parent);
        }
        #endregion

        #region TPersistent
        /// <summary>
        /// TPersistent members delegate to TPersistentHelper.
        /// </summary>
        protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
        {
            TPersistentHelper.AssignTo(this, Dest);
        }

        void Borland.Vcl.IPersistentImplementor.AssignTo(System.MarshalByRefObject Dest)
        {
            this.AssignTo(Dest);
        }

        public virtual void Assign(System.MarshalByRefObject Source)
        {
            TPersistentHelper.Assign(this, Source);
        }

        public virtual IDesignerNotify GetRootDesigner()
        {
            return TPersistentHelper.GetRootDesigner(this);
        }
        #endregion

        #region TObject
        /// <summary>
        /// TObject members delegate to TObjectHelper; the static ones take a LoggerMetaclass as the
        /// class reference in place of an instance.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasTypeAttribute(typeof(Borland.Delphi.TClass))]
        public Borland.Delphi.TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethodAttribute(4u)]
        public static string ClassName(TCodeSiteLogger.LoggerMetaclass Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethodAttribute(4u)]
        public static bool ClassNameIs(TCodeSiteLogger.LoggerMetaclass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethodAttribute(4u)]
        [return: TAliasTypeAttribute(typeof(Borland.Delphi.TClass))]
        public static Borland.Delphi.TClass ClassParent(TCodeSiteLogger.LoggerMetaclass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethodAttribute(4u)]
        public static System.Type ClassInfo(TCodeSiteLogger.LoggerMetaclass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethodAttribute(4u)]
        public static bool InheritsFrom(TCodeSiteLogger.LoggerMetaclass Self, Borland.Delphi.TClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethodAttribute(4u)]
        public static System.Reflection.MemberInfo MethodAddress(TCodeSiteLogger.LoggerMetaclass Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethodAttribute(4u)]
        public static string MethodName(TCodeSiteLogger.LoggerMetaclass Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        #endregion
        #endregion

        #region Private Helpers
        /// <summary>
        /// Returns "" for null, the first MaxLength characters of a longer string, and shorter
        /// strings unchanged; ("abcdef", 4) gives "abcd".
        /// </summary>
        private static string Truncate(string S, int MaxLength)
        {
            if (S == null)
                return "";
            if (S.Length > MaxLength)
                return S.Substring(0, MaxLength);
            return S;
        }

        /// <summary>
        /// Resolves the TColor to RGB, where red is the low byte, and rebuilds the value with red
        /// in the high byte. 0x00336699 gives R 0x99, G 0x66, B 0x33 and a result of 0x996633.
        /// </summary>
        private static int GetRGBColor(TColor C)
        {
            byte R;
            byte G;
            byte B;
            int RGBColor;

            RGBColor = Borland.Vcl.Units.Graphics.ColorToRGB(C);
            R = (byte)((RGBColor & 0xff));
            G = (byte)((RGBColor & 0xff00) >> 8);
            B = (byte)((RGBColor & 0xff0000) >> 16);
            return (R << 16) + (G << 8) + B;
        }

        /// <summary>
        /// Produces two uppercase hex digits per byte. Each nibble picks a character from the digit
        /// string, with one added and then subtracted again; 0xAF gives "AF" and 5 gives "05".
        /// </summary>
        private static string HexByte(byte Value)
        {
            byte HiNib = (byte)(((Value & 0xf0) >> 4) + 1);
            byte LoNib = (byte)((Value & 0xf) + 1);
            return "0123456789ABCDEF"[HiNib - 1].ToString() + "0123456789ABCDEF"[LoNib - 1].ToString();
        }

        /// <summary>
        /// Returns the style names in the order Bold, Italic, Underline, StrikeOut, each prefixed
        /// with ", "; bold italic gives ", Bold, Italic". No styles gives ", Normal". Callers put
        /// the result directly after other text.
        /// </summary>
        private static string CreateFontStylesString(TFontStyles Styles)
        {
            string Result;

            Result = "";
            if (((int)Styles & (int)TFontStyles.fsBold) != 0)
                Result = Result + ", Bold";
            if (((int)Styles & (int)TFontStyles.fsItalic) != 0)
                Result = Result + ", Italic";
            if (((int)Styles & (int)TFontStyles.fsUnderline) != 0)
                Result = Result + ", Underline";
            if (((int)Styles & (int)TFontStyles.fsStrikeOut) != 0)
                Result = Result + ", StrikeOut";
            if (Result == "")
                Result = ", Normal";

            return Result;
        }

        /// <summary>
        /// Adds one line for a registry value, with the name padded to ValueLen characters, and
        /// expects Data to hold an open key. The unnamed default value is read as a string and
        /// labelled "Default". Strings and expandable strings are shown as read, integers in hex
        /// and decimal, binary data as hex pairs, and an unknown type as "Unknown Data Type".
        /// </summary>
        private static void GetRegBinaryData([In] ref RegistryData Data, [In] string ValueName, int ValueLen)
        {
            string Msg = default;
            byte[] Buffer, StrBuf;
            int DataSize;
            int DataValue;
            string Fmt;

            // Builds the format string at run time, where "%%" stands for a literal percent sign.
            // ValueLen 12 yields "%-12s = %s", which left-aligns names in a 12-character column.
            Fmt = Borland.Vcl.Units.SysUtils.Format("%%-%ds = %%s", ValueLen);
            if (string.IsNullOrEmpty(ValueName))
                Msg = Borland.Vcl.Units.SysUtils.Format(Fmt, "Default", Data.Reg.ReadString(ValueName));
            else
                {
                TRegDataType DataType = Data.Reg.GetDataType(ValueName);
                switch (DataType) {
                    case TRegDataType.rdUnknown:
                        Msg = Borland.Vcl.Units.SysUtils.Format(Fmt, ValueName, "Unknown Data Type");
                        break;


                    case TRegDataType.rdString:
                    case TRegDataType.rdExpandString:
                        Msg = Borland.Vcl.Units.SysUtils.Format(Fmt, ValueName, Data.Reg.ReadString(ValueName));
                        break;


                    case TRegDataType.rdInteger:
                        DataValue = Data.Reg.ReadInteger(ValueName);
                        // Integer values appear as eight hex digits followed by the decimal value;
                        // 255 gives "0x000000FF (255)".
                        Fmt = Borland.Vcl.Units.SysUtils.Format("%%-%ds = 0x%%.8x (%%d)", ValueLen);
                        Msg = Borland.Vcl.Units.SysUtils.Format(Fmt, ValueName, DataValue, DataValue);
                        break;


                    case TRegDataType.rdBinary:
                        // GetDataSize gives the byte count. The text buffer is twice that size
                        // because BinToHex writes two characters per byte, and Math.Max keeps both
                        // array sizes non-negative if the reported size is negative.
                        DataSize = Data.Reg.GetDataSize(ValueName);
                        Buffer = new byte[Math.Max(DataSize, 0)];
                        StrBuf = new byte[Math.Max(DataSize << 1, 0)];
                        Data.Reg.ReadBinaryData(ValueName, Buffer, DataSize);
                        BinToHex(Buffer, 0, ref StrBuf, 0, DataSize);
                        Msg = Borland.Vcl.Units.SysUtils.Format(Fmt, ValueName, Borland.Delphi.Units.System.StringOf(StrBuf));
                        break;

                    }
                }

            Data.Results.Add(Msg);
        }

        /// <summary>
        /// Opens Key and adds a "[Key]" header, then one line per value in sorted name order. If
        /// ProcessSubKeys is set, it recurses into each subkey in sorted order, with a blank line
        /// before each. A key that cannot be opened adds nothing. The key is closed at the end in
        /// either case.
        /// </summary>
        private static void DoSendRegKeyValues([In] ref RegistryData Data, [In] string Key)
        {
            int I;
            TStringList ValueNames;
            int Count;
            string FullKey;
            TRegKeyInfo KeyInfo = default;

            if (Data.Reg.OpenKey(Key, false))
                {
                ValueNames = null;
                try {
                    ValueNames = new TStringList();
                    ValueNames.Sorted = true;
                    // MaxValueLen from the key info sets the column width used for every value
                    // name of this key.
                    Data.Reg.GetKeyInfo(ref KeyInfo);
                    Data.Results.Add("[" + Key + "]");
                    Data.Reg.GetValueNames(ValueNames);
                    for (Count = 0; Count <= ValueNames.Count - 1; Count++)
                        GetRegBinaryData(ref Data, ValueNames.Strings[Count], (int)KeyInfo.MaxValueLen);
                    if (Data.ProcessSubKeys)
                        {
                        // The same variable is reused for the subkey names: the value-name list is
                        // freed first, and the finally block frees whichever list is current.
                        ValueNames.Free(); ValueNames = null;
                        ValueNames = new TStringList();
                        ValueNames.Sorted = true;
                        Data.Reg.GetKeyNames(ValueNames);
                        for (I = 0; I <= ValueNames.Count - 1; I++)
                            {
                            FullKey = Key + "\\" + ValueNames.Strings[I];
                            // TRegistry holds only one open key, so the current key is closed
                            // before recursing; the loop keeps going from the names already
                            // collected.
                            Data.Reg.CloseKey();
                            Data.Results.Add("");
                            DoSendRegKeyValues(ref Data, FullKey);
                            }
                        }
                }
                finally { ValueNames.Free(); }
                }

            // Also runs after a failed OpenKey, so the caller gets the TRegistry back with no key
            // open.
            Data.Reg.CloseKey();
        }

        /// <summary>
        /// Turns a predefined root handle into its name for the message title; any other handle
        /// gives an empty string.
        /// </summary>
        private static string RegKeyName([HKEY] uint RootKey)
        {
            string Result;

            switch (RootKey) {
                case HKEY_CLASSES_ROOT:
                    Result = "HKEY_CLASSES_ROOT";
                    break;


                case HKEY_CURRENT_USER:
                    Result = "HKEY_CURRENT_USER";
                    break;


                case HKEY_LOCAL_MACHINE:
                    Result = "HKEY_LOCAL_MACHINE";
                    break;


                case HKEY_USERS:
                    Result = "HKEY_USERS";
                    break;


                case HKEY_PERFORMANCE_DATA:
                    Result = "HKEY_PERFORMANCE_DATA";
                    break;


                case HKEY_CURRENT_CONFIG:
                    Result = "HKEY_CURRENT_CONFIG";
                    break;


                case HKEY_DYN_DATA:
                    Result = "HKEY_DYN_DATA";
                    break;

                default:
                    Result = "";
                break;
                }

            return Result;
        }

        /// <summary>
        /// Returns true, and adds StyleName, only when every bit of StyleToCheck is set in Style,
        /// so a composite style counts only when all its parts are present. Style 0x3 checked
        /// against 0x1 is listed; checked against 0x4 it is not.
        /// </summary>
        private static bool CheckStyle([In] ref HWndDetailsData Data, int Style, uint StyleToCheck, string StyleName)
        {
            bool Result;

            Result = (Style & (int)StyleToCheck) == (int)StyleToCheck;
            if (Result)
                {
                Data.Details.Add(StyleName);
                }

            return Result;
        }

        /// <summary>
        /// Depth-first walk of the parent/child control tree. Each named control adds "tabs Name:
        /// ClassName" with one tab per level, and windowed controls recurse into their Controls. A
        /// control with an empty Name is skipped together with its whole subtree.
        /// </summary>
        private static void DoSendControls([In] ref ControlsData Data, TControl C, int Level)
        {
            if (!string.IsNullOrEmpty(C.Name))
                {
                Data.Details.Add(new string('\t', Level) + C.Name + ": " + TControl.ClassName(TObjectHelper.ClassType(C) as TControl.TClass));
                if (C is TWinControl)
                    {
                    for (int i = 0; i <= (C as TWinControl).ControlCount - 1; i++)
                        {
                        DoSendControls(ref Data, (C as TWinControl).Controls[i], Level + 1);
                        }
                    }
                }
        }

        /// <summary>
        /// The same walk over the ownership tree (Components) of any component; an unnamed
        /// component and everything it owns are left out.
        /// </summary>
        private static void DoSendComponents([In] ref ComponentsData Data, System.ComponentModel.Component C, int Level)
        {
            if (!string.IsNullOrEmpty(TComponentHelper.get_Name(C)))
                {
                Data.Details.Add(new string('\t', Level) + TComponentHelper.get_Name(C) + ": " + TObjectHelper.ClassName(TObjectHelper.ClassType(C)));
                for (int i = 0; i <= TComponentHelper.get_ComponentCount(C) - 1; i++)
                    {
                    DoSendComponents(ref Data, TComponentHelper.get_Components(C, i), Level + 1);
                    }
                }
        }

        /// <summary>
        /// Walks from the control up through Parent. At each step every line collected so far gets
        /// one more tab, and the current control is inserted at the top, so the root ends up first
        /// with no indent. Example: Button1 on Panel1 on Form1 gives "Form1: ...", then "Panel1:
        /// ..." after one tab, then "Button1: ..." after two tabs.
        /// </summary>
        private static void DoSendParents([In] ref ParentsData Data, TControl C)
        {
            int i;

            for (i = 0; i <= Data.ParentList.Count - 1; i++)
                Data.ParentList.set_Strings(i, "\t" + Data.ParentList.get_Strings(i));
            Data.ParentList.Insert(0, C.Name + ": " + TControl.ClassName(TObjectHelper.ClassType(C) as TControl.TClass));
            if (C.Parent != null)
                DoSendParents(ref Data, C.Parent);
        }
        #endregion

        /// <summary>
        /// Class reference type for TCodeSiteLogger, used by the static TObject-style methods; its
        /// constructor records this class's type handle.
        /// </summary>
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class LoggerMetaclass : Borland.Delphi.TClass
        {
            public LoggerMetaclass()
            {
                FInstanceTypeHandle = typeof(TCodeSiteLogger).TypeHandle;
            }

            /// <summary>
            /// Creates a logger owned by AOwner through the normal constructor.
            /// </summary>
            public virtual object CreateInstance(System.ComponentModel.Component AOwner)
            {
                return new TCodeSiteLogger(AOwner);
            }

            protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
            {
                TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
            }
        }
    }
    #endregion
}
