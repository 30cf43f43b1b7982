/*
 * The logger behind every CodeSite call. Each Send, Write, Enter and Exit method turns its
 * arguments into text (and details, where the kind of data has more to show), and
 * SendCodeSiteMsgDetails builds one CodeSiteMessage from it: type and content, the time stamp,
 * thread, process, application and computer from CodeSiteManager, and the logger's category and
 * colours. The Sending event sees the message data first and may cancel it. The message then goes
 * out through the logger's own connection, or the manager's default connection when it has none,
 * registered under the logger's own dispatch ID with its Destination (the manager's default
 * destination when null). A message the dispatcher does not take switches the logger off.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Ralrevex.CodeSiteLogging {
    /// <summary>
    /// Each public send method checks IsEnabled before sending, either itself or through the helper
    /// it calls. Every message path ends in SendCodeSiteMsgDetails, which is the only place that
    /// hands a message to a connection.
    /// </summary>
    public class CodeSiteLogger {
        /// <summary>
        /// The logger's own switch; IsEnabled also requires CodeSiteManager.Enabled.
        /// SendCodeSiteMsgDetails clears it when a message is not taken, and within this class only
        /// the Enabled setter turns it back on.
        /// </summary>
        private bool fEnabled;
        private string fCategory;
        private Color fCategoryBackColor;
        private Color fCategoryForeColor;
        private string fDateTimeFormat;
        /// <summary>
        /// Counts AddCheckPoint calls made while enabled; ResetCheckPoint sets it back to 0.
        /// </summary>
        private int fCheckPointCounter;
        /// <summary>
        /// The logger's own connection, created by the ConnectUsing methods and disposed when
        /// replaced. Null means sending and CloseDispatcher use the manager's default connection.
        /// </summary>
        private CodeSiteConnection fConnection;
        private CodeSiteDestination fDestination;
        /// <summary>
        /// Passed by reference, together with fDispatchIDDate, to every SendCodeSiteMessage call,
        /// so the connection can fill in or renew them; nothing in this class resets them.
        /// </summary>
        private string fDispatchID = "";
        private DateTime fDispatchIDDate;

        /// <summary>Connection flags of the older transporter (CodeSiteTransporters.cs).</summary>
        internal bool _Connected;
        internal bool _Connecting;

        /// <summary>
        /// Raised once per message with a CodeSiteMsgData holding its fields; a handler may change
        /// or replace that data, or set Cancel.
        /// </summary>
        public event CodeSiteSendingEventHandler Sending;

        public CodeSiteLogger() {
            // A snapshot of the manager's switch; IsEnabled still reads CodeSiteManager.Enabled on
            // every call, so turning the manager off later silences this logger too.
            fEnabled = CodeSiteManager.Enabled;
            fCategory = "";
            fCategoryBackColor = Color.White;
            fCategoryForeColor = Color.Black;
            fDateTimeFormat = "";
            fCheckPointCounter = 0;
            fConnection = null;
            fDestination = null;
        }

        #region Senden
        /// <summary>
        /// Returns the dispatcher's reply, 0 when the message was cancelled or not taken.
        /// </summary>
        protected virtual int SendCodeSiteMsgDetails(int msgType, int msgContent, string msg, string details, string typeName) {
            CodeSiteMessage message = new CodeSiteMessage();
            // Content first: a content id passed as the type moves to MsgContent.
            message.MsgContent = msgContent;
            message.MsgType = msgType;

            // The data the Sending handlers see is read back from the message's type and content
            // as set above, so any adjustment those setters make shows here too.
            CodeSiteMsgData data = new CodeSiteMsgData();
            data.MsgType = message.MsgType;
            data.MsgContent = message.MsgContent;
            data.MsgText = msg;
            data.Details = details;
            // Time stamp, process, thread, application and computer are read now, before any
            // handler runs, so they describe the sending call.
            data.TimeStamp = CodeSiteManager.GetTimeStamp();
            data.ProcessID = CodeSiteManager.ProcessID;
            data.ThreadName = CodeSiteManager.GetCurrentThreadName();
            data.AppName = CodeSiteManager.AppName;
            data.ComputerName = CodeSiteManager.ComputerName;
            data.TypeName = typeName;
            data.Category = fCategory;
            data.CategoryBackColor = fCategoryBackColor;
            data.CategoryForeColor = fCategoryForeColor;

            // Copying the event into a local keeps a handler that unsubscribes on another thread
            // from leaving a null delegate between the check and the call.
            CodeSiteSendingEventHandler handler = Sending;
            if (handler != null) {
                CodeSiteSendingEventArgs e = new CodeSiteSendingEventArgs();
                e.MsgData = data;
                handler(this, e);
                // A cancelled message returns 0 but, unlike a message the dispatcher does not
                // take, leaves Enabled unchanged.
                if (e.Cancel)
                    return 0;
                // A handler may put a new data object in MsgData; everything below is read from
                // whichever object is there now, so its changes to type, content or text take
                // effect.
                data = e.MsgData;
            }

            message.MsgContent = data.MsgContent;
            message.MsgType = data.MsgType;
            // With EncodeNonvisibleCharacters on, only the text is translated; details go out
            // unchanged.
            if (CodeSiteManager.EncodeNonvisibleCharacters)
                message.MsgText = TranslateSpecialCharacters(data.MsgText);
            else
                message.MsgText = data.MsgText;
            message.Details = data.Details;
            message.TimeStamp = data.TimeStamp;
            message.ProcessID = data.ProcessID;
            message.ThreadName = data.ThreadName;
            message.AppName = data.AppName;
            message.ComputerName = data.ComputerName;
            message.TypeName = data.TypeName;
            message.Category = data.Category;
            message.CategoryColor = data.CategoryBackColor;
            message.CategoryFontColor = data.CategoryForeColor;

            // The same choice CloseDispatcher makes: the logger's own connection first, otherwise
            // the manager's default.
            CodeSiteConnection connection = (fConnection == null) ? CodeSiteManager.DefaultConnection : fConnection;
            int result = connection.SendCodeSiteMessage(this, ref fDispatchID, ref fDispatchIDDate, message);
            // No dispatcher took the message: later calls return at once instead of trying again.
            if (result == 0)
                Enabled = false;
            return result;
        }

        /// <summary>
        /// A message without details sends an empty string rather than null.
        /// </summary>
        private void SendCodeSiteMsg(int msgType, int msgContent, string msg, string typeName) {
            SendCodeSiteMsgDetails(msgType, msgContent, msg, "", typeName);
        }

        /// <summary>
        /// A plain text message: content Text and no type name.
        /// </summary>
        private void SendCodeSiteMsg(int msgType, string msg) {
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Text, msg, "", "");
        }

        /// <summary>
        /// Both switches must be on, and the manager's switch is read on every call.
        /// </summary>
        private bool IsEnabled {
            get { return fEnabled && CodeSiteManager.Enabled; }
        }

        /// <summary>
        /// Replaces control characters with readable tags: tab, line feed and carriage return by
        /// name, and any other character below space by its code. For example, "a\tb" followed by
        /// char 1 becomes "a[TAB]b[#1]". Characters from space upward, DEL included, pass
        /// unchanged. Null gives an empty string.
        /// </summary>
        private string TranslateSpecialCharacters(string s) {
            StringBuilder result = new StringBuilder();
            if (s == null)
                return "";
            foreach (char c in s) {
                if (c == '\t')
                    result.Append("[TAB]");
                else if (c == '\n')
                    result.Append("[LF]");
                else if (c == '\r')
                    result.Append("[CR]");
                else if (c < ' ')
                    result.AppendFormat("[#{0}]", (int)c);
                else
                    result.Append(c);
            }
            return result.ToString();
        }

        /// <summary>
        /// The overload without a message type sends as Info.
        /// </summary>
        public void SendMsgDetails(int msgContent, string msg, StringBuilder details, string typeName) {
            SendMsgDetails(CodeSiteMsgType.Info, msgContent, msg, details, typeName);
        }

        public void SendMsgDetails(int msgType, int msgContent, string msg, StringBuilder details, string typeName) {
            if (!IsEnabled)
                return;
            // A null details builder is sent as an empty string.
            SendCodeSiteMsgDetails(msgType, msgContent, msg, (details == null) ? "" : details.ToString(), typeName);
        }

        public void Send(int msgType, string msg) {
            if (!IsEnabled)
                return;
            SendCodeSiteMsg(msgType, msg);
        }

        /// <summary>
        /// Every argument list, even an empty one, goes through string.Format, so literal braces
        /// must be doubled. Send("Set {a}") with no arguments throws FormatException and sends the
        /// error text in place of the message.
        /// </summary>
        public void Send(string fmt, params object[] args) {
            Send(CodeSiteMsgType.Info, fmt, args);
        }

        /// <summary>
        /// A bad format is reported as an error message in place of the intended one; unlike
        /// SendFmtMsg, the format itself is left out of the error text.
        /// </summary>
        public void Send(int msgType, string fmt, params object[] args) {
            if (!IsEnabled)
                return;
            string msg;
            try {
                msg = string.Format(fmt, args);
            }
            catch (FormatException) {
                SendError("Send Error: Invalid Format Arguments");
                return;
            }
            SendCodeSiteMsg(msgType, msg);
        }

        public void SendFmtMsg(string fmt, params object[] args) {
            SendFmtMsg(CodeSiteMsgType.Info, fmt, args);
        }

        public void SendFmtMsg(int msgType, string fmt, params object[] args) {
            if (!IsEnabled)
                return;
            string msg;
            try {
                msg = string.Format(fmt, args);
            }
            catch (FormatException) {
                SendError("SendFmtMsg Error: Invalid Format Arguments - " + fmt);
                return;
            }
            SendCodeSiteMsg(msgType, msg);
        }

        /// <summary>
        /// The plain-string overloads of SendNote, SendError, SendWarning and SendReminder send the
        /// text unchanged, while the overloads with arguments format it through SendFmtMsg. A call
        /// with only a string picks the plain overload, because C# prefers a match that does not
        /// expand params.
        /// </summary>
        public void SendNote(string msg) {
            Send(CodeSiteMsgType.Note, msg);
        }

        public void SendNote(string fmt, params object[] args) {
            SendFmtMsg(CodeSiteMsgType.Note, fmt, args);
        }

        public void SendError(string msg) {
            Send(CodeSiteMsgType.Error, msg);
        }

        public void SendError(string fmt, params object[] args) {
            SendFmtMsg(CodeSiteMsgType.Error, fmt, args);
        }

        public void SendWarning(string msg) {
            Send(CodeSiteMsgType.Warning, msg);
        }

        public void SendWarning(string fmt, params object[] args) {
            SendFmtMsg(CodeSiteMsgType.Warning, fmt, args);
        }

        public void SendReminder(string msg) {
            Send(CodeSiteMsgType.Reminder, msg);
        }

        public void SendReminder(string fmt, params object[] args) {
            SendFmtMsg(CodeSiteMsgType.Reminder, fmt, args);
        }
        #endregion

        #region Werte
        /// <summary>
        /// The common path for a name and a value: "Count" and 5 become "Count = 5", sent as plain
        /// text with no type name.
        /// </summary>
        private void SendValue(int msgType, string msg, string value) {
            if (!IsEnabled)
                return;
            SendCodeSiteMsg(msgType, msg + " = " + value);
        }

        public void Send(int msgType, string msg, string value) {
            // Strings are quoted: "Name" and "Bob" become "Name = 'Bob'". A call with two strings
            // after the type lands here rather than in the params format overload, because the
            // normal form wins over the expanded one.
            SendValue(msgType, msg, "'" + value + "'");
        }

        public void Send(int msgType, string msg, int value) {
            SendValue(msgType, msg, value.ToString());
        }

        public void Send(int msgType, string msg, uint value) {
            // Decimal by default; the hex overload writes 255 as "$FF".
            Send(msgType, msg, value, false);
        }

        public void Send(int msgType, string msg, uint value, bool asHex) {
            SendValue(msgType, msg, NumberText(value, asHex));
        }

        public void Send(int msgType, string msg, long value) {
            SendValue(msgType, msg, value.ToString());
        }

        public void Send(int msgType, string msg, ulong value) {
            Send(msgType, msg, value, false);
        }

        public void Send(int msgType, string msg, ulong value, bool asHex) {
            SendValue(msgType, msg, NumberText(value, asHex));
        }

        public void Send(int msgType, string msg, float value) {
            // Floats widen to double and share its formatting; without a precision, two decimals
            // are shown.
            Send(msgType, msg, (double)value, 2);
        }

        public void Send(int msgType, string msg, float value, int precision) {
            Send(msgType, msg, (double)value, precision);
        }

        public void Send(int msgType, string msg, double value) {
            Send(msgType, msg, value, 2);
        }

        public void Send(int msgType, string msg, double value, int precision) {
            // "N" followed by the precision: with a culture that groups by commas, 1234.567 and
            // precision 2 give "1,234.57".
            SendValue(msgType, msg, value.ToString("N" + precision));
        }

        public void Send(int msgType, string msg, decimal value) {
            Send(msgType, msg, value, false);
        }

        public void Send(int msgType, string msg, decimal value, bool asCurrency) {
            // "C" uses the current culture's currency format; "N" uses the culture's default
            // number of decimals with group separators.
            SendValue(msgType, msg, value.ToString(asCurrency ? "C" : "N"));
        }

        public void Send(int msgType, string msg, bool expression) {
            if (!IsEnabled)
                return;
            // See BoolText: "Ready" and true give "Ready = True".
            SendCodeSiteMsg(msgType, BoolText(msg, expression));
        }

        /// <summary>Decimal, or hexadecimal with a leading $.</summary>
        private static string NumberText(ulong value, bool asHex) {
            // uint values widen to ulong here, so one helper serves both widths; "X" gives
            // uppercase digits with no padding.
            return asHex ? "$" + value.ToString("X") : value.ToString();
        }

        /// <summary>"Msg = True"; no " =" is added when Msg already ends in '=' or ':'.</summary>
        private static string BoolText(string msg, bool value) {
            // An empty message gets no delimiter, so msg "" gives " True" with its leading space,
            // a case Write handles itself. "Done:" gives "Done: True".
            string delim = "";
            if (!string.IsNullOrEmpty(msg) && !msg.EndsWith("=") && !msg.EndsWith(":"))
                delim = " =";
            return msg + delim + (value ? " True" : " False");
        }

        public void SendDateTime(int msgType, string msg, DateTime value, string fmt) {
            // The format goes straight to DateTime.ToString, where an empty one gives the default
            // general format. SendIf passes the logger's DateTimeFormat here.
            SendValue(msgType, msg, value.ToString(fmt));
        }

        public void Send(int msgType, string msg, Point value) {
            SendValue(msgType, msg, PointText(value));
        }

        public void Send(int msgType, string msg, Size value) {
            SendValue(msgType, msg, SizeText(value));
        }

        public void Send(int msgType, string msg, Rectangle value) {
            SendValue(msgType, msg, RectangleText(value));
        }

        private static string PointText(Point value) {
            // Point (3, 4) gives "( 3, 4 )"; SizeText uses the same layout with width and height.
            return string.Format("( {0}, {1} )", value.X, value.Y);
        }

        private static string SizeText(Size value) {
            return string.Format("( {0}, {1} )", value.Width, value.Height);
        }

        private static string RectangleText(Rectangle value) {
            // Right and bottom, not width and height: Rectangle(10, 20, 30, 40) gives "( 10, 20,
            // 40, 60 )".
            return string.Format("( {0}, {1}, {2}, {3} )", value.Left, value.Top, value.Right, value.Bottom);
        }

        public void Send(string msg, Color value) {
            Send(CodeSiteMsgType.Info, msg, value);
        }

        public void Send(int msgType, string msg, Color value) {
            if (!IsEnabled)
                return;
            string colorStr;
            // For a known colour the name appears too: Color.Red with msg "Back" gives "Back: Red
            // = RGB( 255, 0, 0 )  Alpha( 255 )". The details hold R, G, B and A, one per line.
            if (value.IsNamedColor)
                colorStr = string.Format("{0}: {1} = RGB( {2}, {3}, {4} )  Alpha( {5} )", msg, value.Name, value.R, value.G, value.B, value.A);
            else
                colorStr = string.Format("{0}: RGB( {1}, {2}, {3} )  Alpha( {4} )", msg, value.R, value.G, value.B, value.A);
            string details = string.Format("{0}\n{1}\n{2}\n{3}\n", value.R, value.G, value.B, value.A);
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Color, colorStr, details, "Color");
        }

        public void SendAssigned(int msgType, string msg, object obj) {
            if (!IsEnabled)
                return;
            // Only a null check is made; the object itself is not inspected.
            if (obj != null)
                SendCodeSiteMsg(msgType, msg + " is Assigned.");
            else
                SendCodeSiteMsg(msgType, msg + " is *NOT* Assigned.");
        }
        #endregion

        #region Objekte und Listen
        /// <summary>
        /// Custom data formats itself; a value type is sent as "Msg = value"; any other object goes
        /// with its properties as details.
        /// </summary>
        public void Send(int msgType, string msg, object obj) {
            if (!IsEnabled)
                return;
            if (obj == null)
                SendError("Send Data Error:  {0}: Object is nil", msg);
            else if (obj is ICodeSiteCustomData)
                SendCustomData(msgType, msg, (ICodeSiteCustomData)obj);
            else if (obj is ValueType)
                SendCodeSiteMsg(msgType, CodeSiteMsgType.Text, msg + " = " + obj.ToString(), obj.GetType().FullName);
            else
                SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Object, msg, GetPropertyValues(obj), obj.GetType().Name);
        }

        /// <summary>One "Name=Value" line per browsable property (and Name), sorted by name.</summary>
        private string GetPropertyValues(object obj) {
            // SortedList orders the lines by key, and assigning by key lets a later entry with the
            // same name replace an earlier one.
            SortedList list = new SortedList();
            foreach (PropertyDescriptor member in TypeDescriptor.GetProperties(obj)) {
                // Name is kept even when it is not browsable.
                if (!member.IsBrowsable && member.Name != "Name")
                    continue;
                object data = member.GetValue(obj);
                bool expand = false;
                if (data == null)
                    list[member.Name] = "nil";
                else if (data is Rectangle) {
                    Rectangle r = (Rectangle)data;
                    // Unlike RectangleText, the last two numbers here are width and height:
                    // Rectangle(10, 20, 30, 40) stays "( 10, 20, 30, 40 )".
                    list[member.Name] = string.Format("( {0}, {1}, {2}, {3} )", r.Left, r.Top, r.Width, r.Height);
                }
                else if (data is Size)
                    list[member.Name] = string.Format("{0}, {1}", ((Size)data).Width, ((Size)data).Height);
                else if (data is Point)
                    list[member.Name] = string.Format("{0}, {1}", ((Point)data).X, ((Point)data).Y);
                else if (data is Font) {
                    Font font = (Font)data;
                    list[member.Name] = string.Format("{0}, {1}, {2}", font.Name, font.Size, font.Style);
                    expand = true;
                }
                else if (data is Color) {
                    Color c = (Color)data;
                    list[member.Name] = c.IsNamedColor ? c.Name : string.Format("{0}, {1}, {2}", c.R, c.G, c.B);
                }
                else if (data is char && (char)data == '\0')
                    list[member.Name] = "";
                else {
                    // Other values are stored as objects and turned into text by AppendFormat
                    // below, where a null child value shows as empty.
                    list[member.Name] = data;
                    expand = !(data is string);
                }
                // Fonts, and any other value that is not a string, also list their browsable child
                // properties under "Parent.Child" keys such as "Font.Bold"; Rectangle, Size, Point
                // and Color values do not.
                if (expand) {
                    foreach (PropertyDescriptor child in member.GetChildProperties(new Attribute[] { BrowsableAttribute.Yes }))
                        list[member.Name + "." + child.Name] = child.GetValue(data);
                }
            }
            StringBuilder result = new StringBuilder();
            // Properties Text "OK" and Name "b1" give "Name=b1\nText=OK\n"; an object with no
            // listed properties gives an empty string.
            for (int i = 0; i < list.Count; i++)
                result.AppendFormat("{0}={1}\n", list.GetKey(i), list.GetByIndex(i));
            return result.ToString();
        }

        public void Send(string msg, IEnumerable list) {
            Send(CodeSiteMsgType.Info, msg, list);
        }

        public void Send(int msgType, string msg, IEnumerable list) {
            if (!IsEnabled)
                return;
            StringBuilder sb = new StringBuilder();
            // One item per line through its ToString, with a null item as an empty line; the
            // sequence is enumerated once.
            foreach (object item in list)
                sb.AppendFormat("{0}\n", item);
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.StringList, msg, sb.ToString(), "IEnumerable");
        }

        public void SendCollection(string msg, IEnumerable collection) {
            SendCollection(CodeSiteMsgType.Info, msg, collection);
        }

        /// <summary>One line per item: "index - item|Prop=Value;Prop=Value".</summary>
        public void SendCollection(int msgType, string msg, IEnumerable collection) {
            if (!IsEnabled)
                return;
            StringBuilder details = new StringBuilder();
            // Starts at -1 and is increased before use, so the first item is numbered 0.
            int i = -1;
            foreach (object item in collection) {
                i++;
                // The item's property list flattened to one line: the trailing newline is removed
                // and the rest become ';', as in "Name=b1;Text=OK".
                string props = GetPropertyValues(item).TrimEnd('\n').Replace('\n', ';');
                details.AppendFormat("{0} - {1}|{2}\n", i, item, props);
            }
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Collection, msg, details.ToString(), "Collection");
        }

        public void SendCustomData(string msg, ICodeSiteCustomData customData) {
            SendCustomData(CodeSiteMsgType.Info, msg, customData);
        }

        public void SendCustomData(int msgType, string msg, ICodeSiteCustomData customData) {
            if (!IsEnabled || customData == null)
                return;
            int msgContent;
            // Stock inspectors map to fixed content ids, Custom lets the object choose its own,
            // and any other value falls back to custom text.
            switch (customData.InspectorType()) {
                case CodeSiteInspectorType.StockProperties:
                    msgContent = CodeSiteMsgType.CustomProperties;
                    break;
                case CodeSiteInspectorType.StockTable:
                    msgContent = CodeSiteMsgType.CustomTable;
                    break;
                case CodeSiteInspectorType.StockHierarchy:
                    msgContent = CodeSiteMsgType.CustomHierarchy;
                    break;
                case CodeSiteInspectorType.Custom:
                    msgContent = customData.MsgType();
                    break;
                default:
                    msgContent = CodeSiteMsgType.CustomText;
                    break;
            }
            StringBuilder details = customData.GetFormattedData();
            // A null formatted result sends empty details; the type name comes from the object.
            SendCodeSiteMsgDetails(msgType, msgContent, msg, (details == null) ? "" : details.ToString(), customData.TypeName());
        }
        #endregion

        #region Bilder und Fenster
        public void Send(string msg, Bitmap bmp) {
            Send(CodeSiteMsgType.Info, msg, bmp);
        }

        /// <summary>The bitmap goes as the hex digits of its BMP file.</summary>
        public void Send(int msgType, string msg, Bitmap bmp) {
            if (!IsEnabled)
                return;
            if (bmp == null) {
                SendError("Send Data Error: Bitmap is Not Assigned");
                return;
            }
            MemoryStream stream = new MemoryStream();
            bmp.Save(stream, ImageFormat.Bmp);
            StringBuilder hex = new StringBuilder();
            // Each byte becomes two uppercase hex digits, so 10 is written as "0A" and the details
            // are twice as long as the BMP data.
            foreach (byte b in stream.ToArray())
                hex.Append(b.ToString("X2"));
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Bitmap, msg, hex.ToString(), "Bitmap");
        }

        public void Send(string msg, Icon ico) {
            Send(CodeSiteMsgType.Info, msg, ico);
        }

        public void Send(int msgType, string msg, Icon ico) {
            if (!IsEnabled)
                return;
            if (ico == null) {
                SendError("Send Data Error: Icon is Not Assigned");
                return;
            }
            // The converted bitmap is disposed after sending; the caller's icon is left as it is.
            using (Bitmap bmp = ico.ToBitmap())
                Send(msgType, msg, bmp);
        }

        public void Send(string msg, Image img) {
            Send(CodeSiteMsgType.Info, msg, img);
        }

        public void Send(int msgType, string msg, Image img) {
            if (!IsEnabled)
                return;
            if (img == null) {
                SendError("Send Data Error: Image is Not Assigned");
                return;
            }
            // Copies the image into a new Bitmap so that any Image can go through the Bitmap
            // overload; the copy is disposed after sending.
            using (Bitmap bmp = new Bitmap(img))
                Send(msgType, msg, bmp);
        }

        public void SendScreenShot(string msg, IntPtr handle) {
            SendScreenShot(CodeSiteMsgType.Info, msg, handle);
        }

        /// <summary>Copies the screen area of the window.</summary>
        public void SendScreenShot(int msgType, string msg, IntPtr handle) {
            if (!IsEnabled)
                return;
            Win32.Rect r;
            // The window rectangle is in screen coordinates, and the copy takes whatever is on
            // screen there, including windows covering it.
            Win32.GetWindowRect(handle, out r);
            using (Bitmap bmp = new Bitmap(r.Right - r.Left, r.Bottom - r.Top)) {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.CopyFromScreen(r.Left, r.Top, 0, 0, bmp.Size);
                Send(msgType, msg, bmp);
            }
        }

        public void SendWindowHandle(string msg, IntPtr handle) {
            SendWindowHandle(CodeSiteMsgType.Info, msg, handle);
        }

        public void SendWindowHandle(int msgType, string msg, IntPtr handle) {
            if (!IsEnabled)
                return;
            // An invalid handle is reported as an error naming msg, and nothing else is read.
            if (!Win32.IsWindow(handle)) {
                SendError("SendWindowHandle Error: Not a valid HWND ({0})", msg);
                return;
            }
            StringBuilder text = new StringBuilder(256);
            StringBuilder className = new StringBuilder(256);
            Win32.Rect r;
            // The buffers hold 256 characters and at most 255 are requested, leaving room for the
            // terminating null.
            Win32.GetWindowText(handle, text, 255);
            Win32.GetWindowRect(handle, out r);
            Win32.GetClassName(handle, className, 255);
            StringBuilder details = new StringBuilder();
            details.AppendFormat("Caption = {0}\n", text);
            details.AppendFormat("Top = {0}\n", r.Top);
            details.AppendFormat("Left = {0}\n", r.Left);
            details.AppendFormat("Width = {0}\n", r.Right - r.Left);
            details.AppendFormat("Height = {0}\n", r.Bottom - r.Top);
            // Empty lines split the details into position, class and style groups.
            details.Append("\n");
            details.AppendFormat("Class Name = {0}\n", className);
            details.AppendFormat("User Data = {0}\n", Win32.GetWindowLong(handle, Win32.GWL_USERDATA));
            details.Append("\n");
            // Style bits are written as eight zero-padded uppercase hex digits after a $.
            details.AppendFormat("Styles = ${0:X8}\n", Win32.GetWindowLong(handle, Win32.GWL_STYLE));
            details.AppendFormat("ExStyles = ${0:X8}\n", Win32.GetWindowLong(handle, Win32.GWL_EXSTYLE));
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Window, msg, details.ToString(), "Window Handle");
        }

        public void SendControls(string msg, Control ctrl) {
            SendControls(CodeSiteMsgType.Info, msg, ctrl);
        }

        /// <summary>The control tree, one "Name: Class" line per named control, indented by tabs.</summary>
        public void SendControls(int msgType, string msg, Control ctrl) {
            if (!IsEnabled)
                return;
            if (ctrl == null) {
                SendError("SendControls Error: Control is Not Assigned");
                return;
            }
            StringBuilder details = new StringBuilder();
            // Starts at level 0, with no indent.
            AddControls(details, ctrl, 0);
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.CustomHierarchy, msg, details.ToString(), "Controls");
        }

        private static void AddControls(StringBuilder details, Control c, int level) {
            // A control without a name is skipped together with everything inside it, so named
            // children of an unnamed panel do not appear.
            if (string.IsNullOrEmpty(c.Name))
                return;
            // A form named "Form1" holding "button1" gives "Form1: Form", then a line with one tab
            // and "button1: Button".
            details.AppendFormat("{0}{1}: {2}\n", new string('\t', level), c.Name, c.GetType().Name);
            foreach (Control child in c.Controls)
                AddControls(details, child, level + 1);
        }

        public void SendParents(string msg, Control ctrl) {
            SendParents(CodeSiteMsgType.Info, msg, ctrl);
        }

        /// <summary>The parent chain, outermost first, each level indented one tab more.</summary>
        public void SendParents(int msgType, string msg, Control ctrl) {
            if (!IsEnabled)
                return;
            if (ctrl == null) {
                SendError("SendParents Error: Control is Not Assigned");
                return;
            }
            ArrayList chain = new ArrayList();
            // Walks up through Parent, inserting each control at the front so the top-level
            // control ends up first.
            for (Control c = ctrl; c != null; c = c.Parent)
                chain.Insert(0, c);
            StringBuilder details = new StringBuilder();
            for (int i = 0; i < chain.Count; i++) {
                Control c = (Control)chain[i];
                // The indent equals the depth from the top: a button in a panel on a form puts the
                // form at 0 tabs, the panel at 1 and the button at 2. Unlike SendControls, unnamed
                // controls are listed here, with an empty name.
                details.AppendFormat("{0}{1}: {2}\n", new string('\t', i), c.Name, c.GetType().Name);
            }
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.CustomHierarchy, msg, details.ToString(), "Parents");
        }
        #endregion

        #region System
        public void SendMemoryStatus() {
            SendMemoryStatus(CodeSiteMsgType.Info);
        }

        /// <summary>Memory figures in KB.</summary>
        public void SendMemoryStatus(int msgType) {
            if (!IsEnabled)
                return;
            // ComputerInfo from the Visual Basic runtime gives the memory figures in bytes.
            Microsoft.VisualBasic.Devices.ComputerInfo info = new Microsoft.VisualBasic.Devices.ComputerInfo();
            ulong totalPhys = info.TotalPhysicalMemory;
            ulong availPhys = info.AvailablePhysicalMemory;
            StringBuilder details = new StringBuilder();
            // Load is the used share of physical memory, by integer division: 8 GB total with 2 GB
            // free gives 75. A total of 0 gives 0 instead of dividing by zero.
            details.AppendFormat("Memory Load={0}%\n", (totalPhys == 0) ? 0 : (totalPhys - availPhys) * 100 / totalPhys);
            // Shifting by 10 divides by 1024 to give KB; "#,#0" adds group separators and keeps a
            // single 0 for zero.
            details.AppendFormat("Total Physical Memory={0:#,#0}\n", totalPhys >> 10);
            details.AppendFormat("Avail Physical Memory={0:#,#0}\n", availPhys >> 10);
            details.AppendFormat("Total Virtual Memory={0:#,#0}\n", info.TotalVirtualMemory >> 10);
            details.AppendFormat("Avail Virtual Memory={0:#,#0}\n", info.AvailableVirtualMemory >> 10);
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.MemoryStatus, "Memory Status", details.ToString(), "");
        }

        public void SendSystemInfo() {
            SendSystemInfo(CodeSiteMsgType.Info);
        }

        public void SendSystemInfo(int msgType) {
            if (!IsEnabled)
                return;
            OperatingSystem os = Environment.OSVersion;
            StringBuilder details = new StringBuilder();
            details.AppendFormat("Platform={0}\n", os.Platform);
            details.AppendFormat("Major Version={0}\n", os.Version.Major);
            details.AppendFormat("Minor Version={0}\n", os.Version.Minor);
            details.AppendFormat("Build Number={0}\n", os.Version.Build);
            details.AppendFormat("Other Info={0}\n", os.ServicePack);
            // A line with an empty name and value separates the version group from the machine
            // group.
            details.Append("=\n");
            details.AppendFormat("Computer Name={0}\n", Environment.MachineName);
            details.AppendFormat("User Name={0}\n", Environment.UserName);
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.SystemInfo, "System Information", details.ToString(), "");
        }

        public void SendStackTrace(string msg) {
            if (!IsEnabled)
                return;
            // new StackTrace(true) captures file and line numbers where debug symbols are
            // available; the message always goes as Info.
            StackTraceBuilder builder = new StackTraceBuilder(new StackTrace(true));
            SendCodeSiteMsgDetails(CodeSiteMsgType.Info, CodeSiteMsgType.StackTrace, msg, builder.Trace.ToString(), "");
        }
        #endregion

        #region Dateien und Streams
        public void SendTextFile(string msg, string fileName) {
            SendTextFile(CodeSiteMsgType.Info, msg, fileName);
        }

        public void SendTextFile(int msgType, string msg, string fileName) {
            // The caller name appears only in error texts, such as "SendTextFile Error: File does
            // not exist (a.txt)".
            SendFile(msgType, CodeSiteMsgType.TextFile, msg, fileName, "Text File", "SendTextFile");
        }

        public void SendXmlFile(string msg, string fileName) {
            SendXmlFile(CodeSiteMsgType.Info, msg, fileName);
        }

        public void SendXmlFile(int msgType, string msg, string fileName) {
            SendFile(msgType, CodeSiteMsgType.XmlData, msg, fileName, "Xml File", "SendXmlFile");
        }

        private void SendFile(int msgType, int msgContent, string msg, string fileName, string typeName, string caller) {
            if (!IsEnabled)
                return;
            // Existence is checked first; a file that disappears or cannot be opened after this
            // check is caught below and reported the same way.
            if (!File.Exists(fileName)) {
                SendError("{0} Error: File does not exist ({1})", caller, fileName);
                return;
            }
            string text;
            try {
                // Read with Encoding.Default unless the file begins with a byte-order mark, which
                // ReadAllText detects.
                text = File.ReadAllText(fileName, Encoding.Default);
            }
            catch (Exception) {
                SendError("{0} Error: Unable to read file ({1})", caller, fileName);
                return;
            }
            SendCodeSiteMsgDetails(msgType, msgContent, msg, text, typeName);
        }

        public void SendXmlData(string msg, string xmlData) {
            SendXmlData(CodeSiteMsgType.Info, msg, xmlData);
        }

        public void SendXmlData(int msgType, string msg, string xmlData) {
            if (!IsEnabled)
                return;
            // The text is sent as given, with no check that it is XML.
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.XmlData, msg, xmlData, "Xml Data");
        }

        public void SendStreamAsText(string msg, Stream strm) {
            SendStreamAsText(CodeSiteMsgType.Info, msg, strm);
        }

        /// <summary>The text from the stream's position to its end; the stream stays open.</summary>
        public void SendStreamAsText(int msgType, string msg, Stream strm) {
            if (!IsEnabled)
                return;
            // Reads from the current position to the end, honouring a byte-order mark. leaveOpen
            // is true, so the caller keeps the stream, which is left at its end, unlike in
            // SendStreamAsHex.
            string text = new StreamReader(strm, Encoding.Default, true, 1024, true).ReadToEnd();
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Memory, msg, text, "Stream");
        }

        public void SendStreamAsHex(string msg, Stream strm) {
            SendStreamAsHex(CodeSiteMsgType.Info, msg, strm);
        }

        /// <summary>
        /// A hex view from the stream's position to its end, 8 bytes a line with offset and
        /// characters: "00000000: 41 42 43 20 20 20 20 20  | ABC". The position is put back.
        /// </summary>
        public void SendStreamAsHex(int msgType, string msg, Stream strm) {
            if (!IsEnabled)
                return;
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Memory, msg, GetHexView(strm), "Stream");
        }

        private static string GetHexView(Stream strm) {
            StringBuilder view = new StringBuilder();
            // Position and Length are used, so the stream must support seeking.
            long startPos = strm.Position;
            byte[] data = new byte[8];
            while (strm.Position < strm.Length) {
                // A start inside a line of 8 is shown blank up to the start.
                int prefix = (int)(strm.Position % 8);
                long lineStart = strm.Position - prefix;
                // Reads only up to the next multiple of 8. After a start at 5 (prefix 5, lineStart
                // 0, up to 3 bytes), every later line begins on an 8-byte boundary.
                int count = strm.Read(data, 0, 8 - prefix);
                // A read that returns nothing ends the loop even if Length says more is left, so
                // the loop cannot spin.
                if (count <= 0)
                    break;
                StringBuilder line = new StringBuilder();
                line.AppendFormat("{0:X8}: ", lineStart);
                // Three characters per missing byte keep the hex columns aligned: prefix 5 adds 15
                // spaces before the first byte.
                line.Append(' ', prefix * 3);
                for (int i = 0; i < count; i++)
                    line.AppendFormat("{0:X2} ", data[i]);
                // Pads a short last line the same way, so " | " stays in one column.
                line.Append(' ', (8 - prefix - count) * 3);
                line.Append(" | ");
                line.Append(' ', prefix);
                for (int i = 0; i < count; i++)
                    line.Append((data[i] < 32) ? '.' : (char)data[i]);
                view.Append(line.ToString()).Append('\n');
            }
            // Puts the position back so the caller can read the same bytes again.
            strm.Position = startPos;
            return view.ToString();
        }

        public void SendFileAsHex(string msg, string fileName) {
            SendFileAsHex(CodeSiteMsgType.Info, msg, fileName);
        }

        public void SendFileAsHex(int msgType, string msg, string fileName) {
            if (!IsEnabled)
                return;
            if (!File.Exists(fileName)) {
                SendError("SendFileAsHex Error: File does not exist ({0})", fileName);
                return;
            }
            string view;
            try {
                // Opened read-only with FileShare.ReadWrite, so a file that another process has
                // open for writing can still be read; the using block closes it even when reading
                // fails.
                using (FileStream strm = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    view = GetHexView(strm);
            }
            catch (Exception) {
                SendError("SendFileAsHex Error: Unable to read file ({0})", fileName);
                return;
            }
            SendCodeSiteMsgDetails(msgType, CodeSiteMsgType.Memory, msg, view, "Stream");
        }
        #endregion

        #region Methoden
        /// <summary>"Class.Method", or "Class( Name ).Method" for a named control.</summary>
        private static string MethodText(object obj, string methodName) {
            Control ctrl = obj as Control;
            // A named control gives "Button( okButton ).Click"; an unnamed control or any other
            // object gives just the type and method, as in "Worker.Run".
            if (ctrl != null && !string.IsNullOrEmpty(ctrl.Name))
                return obj.GetType().Name + "( " + ctrl.Name + " )." + methodName;
            return obj.GetType().Name + "." + methodName;
        }

        private void SendMethod(int msgType, object obj, string methodName) {
            if (!IsEnabled)
                return;
            // Without an object, the method name goes alone, with no type name.
            if (obj == null)
                SendCodeSiteMsg(msgType, methodName);
            else
                SendCodeSiteMsg(msgType, CodeSiteMsgType.Text, MethodText(obj, methodName), obj.GetType().Name);
        }

        public void EnterMethod(string methodName) {
            SendMethod(CodeSiteMsgType.EnterMethod, null, methodName);
        }

        public void EnterMethod(object obj, string methodName) {
            SendMethod(CodeSiteMsgType.EnterMethod, obj, methodName);
        }

        public void ExitMethod(string methodName) {
            SendMethod(CodeSiteMsgType.ExitMethod, null, methodName);
        }

        public void ExitMethod(object obj, string methodName) {
            SendMethod(CodeSiteMsgType.ExitMethod, obj, methodName);
        }

        public void ExitMethod(object obj, string methodName, object result) {
            // The result is joined to the name with " = ": "Calc" and 42 give "Calc = 42", and a
            // null result leaves nothing after " = ".
            SendMethod(CodeSiteMsgType.ExitMethod, obj, string.Format("{0} = {1}", methodName, result));
        }

        public void ExitMethodCollapse(string methodName) {
            SendMethod(CodeSiteMsgType.ExitMethodCollapse, null, methodName);
        }

        public void ExitMethodCollapse(object obj, string methodName) {
            SendMethod(CodeSiteMsgType.ExitMethodCollapse, obj, methodName);
        }

        public void ExitMethodCollapse(object obj, string methodName, object result) {
            SendMethod(CodeSiteMsgType.ExitMethodCollapse, obj, string.Format("{0} = {1}", methodName, result));
        }

        public void Assert(bool expression, string msg) {
            // No IsEnabled check here; SendError makes it. A failed assertion sends msg as plain
            // text, not as a format.
            if (!expression)
                SendError(msg);
        }

        public void SendException(Exception e) {
            SendException("", e);
        }

        /// <summary>
        /// Text "Msg: message" (or the message alone); details hold the message, type and source,
        /// method, stack trace and inner exception.
        /// </summary>
        public void SendException(string msg, Exception e) {
            // A null exception is ignored without sending anything.
            if (!IsEnabled || e == null)
                return;
            StringBuilder details = new StringBuilder();
            // The details start with the message and a blank line, then the type and source; the
            // method, stack trace and inner exception sections are added only when present.
            details.AppendFormat("{0}\n\n", e.Message);
            details.AppendFormat("{0} in {1}\n", e.GetType().Name, e.Source);
            if (e.TargetSite != null) {
                details.Append("\nMethod:\n");
                details.AppendFormat("  {0}\n", e.TargetSite);
            }
            if (!string.IsNullOrEmpty(e.StackTrace)) {
                details.Append("\nStack Trace:\n");
                details.AppendFormat("{0}\n", e.StackTrace);
            }
            if (e.InnerException != null) {
                details.Append("\nInner Exception:\n");
                // The inner exception is written through its ToString, which includes its own
                // message and stack trace.
                details.AppendFormat(" {0}\n", e.InnerException);
            }
            // "Saving" with the message "Disk full" gives "Saving: Disk full".
            string header = string.IsNullOrEmpty(msg) ? e.Message : msg + ": " + e.Message;
            // Sent with message type Exception and content Text; the exception's short type name
            // goes as the type name.
            SendCodeSiteMsgDetails(CodeSiteMsgType.Exception, CodeSiteMsgType.Text, header, details.ToString(), e.GetType().Name);
        }
        #endregion

        #region SendIf
        /// <summary>
        /// Each SendIf forwards to the matching Send only when expression is true, though the
        /// caller still evaluates the arguments either way.
        /// </summary>
        public void SendIf(bool expression, string msg) {
            if (expression)
                Send(CodeSiteMsgType.Info, msg);
        }

        public void SendIf(bool expression, string fmt, params object[] args) {
            if (expression)
                Send(CodeSiteMsgType.Info, fmt, args);
        }

        public void SendIf(bool expression, string msg, string value) {
            if (expression)
                Send(CodeSiteMsgType.Info, msg, value);
        }

        public void SendIf(bool expression, string msg, int value) {
            if (expression)
                Send(CodeSiteMsgType.Info, msg, value);
        }

        public void SendIf(bool expression, string msg, IEnumerable list) {
            if (expression)
                Send(CodeSiteMsgType.Info, msg, list);
        }

        public void SendIf(bool expression, string msg, object obj) {
            if (expression)
                Send(CodeSiteMsgType.Info, msg, obj);
        }

        public void SendIf(bool expression, string msg, DateTime value) {
            if (expression)
                SendDateTime(CodeSiteMsgType.Info, msg, value, fDateTimeFormat);
        }

        public void SendIf(bool expression, int msgType, string msg) {
            if (expression)
                Send(msgType, msg);
        }

        public void SendIf(bool expression, int msgType, string fmt, params object[] args) {
            if (expression)
                Send(msgType, fmt, args);
        }

        public void SendIf(bool expression, int msgType, string msg, string value) {
            if (expression)
                Send(msgType, msg, value);
        }

        public void SendIf(bool expression, int msgType, string msg, int value) {
            if (expression)
                Send(msgType, msg, value);
        }

        public void SendIf(bool expression, int msgType, string msg, object obj) {
            if (expression)
                Send(msgType, msg, obj);
        }

        public void SendIf(bool expression, int msgType, string msg, DateTime value) {
            if (expression)
                SendDateTime(msgType, msg, value, fDateTimeFormat);
        }
        #endregion

        #region Checkpoints, Trenner
        /// <summary>"Category: Check Point #n", with the application name when there is no category.</summary>
        public void AddCheckPoint() {
            if (!IsEnabled)
                return;
            // The counter only advances on enabled calls. With no category and AppName "Demo", the
            // third such call sends "Demo: Check Point #3".
            fCheckPointCounter++;
            string owner = string.IsNullOrEmpty(fCategory) ? CodeSiteManager.AppName : fCategory;
            SendCodeSiteMsg(CodeSiteMsgType.CheckPoint, string.Format("{0}: Check Point #{1}", owner, fCheckPointCounter));
        }

        public void ResetCheckPoint() {
            // Sends nothing; the next AddCheckPoint sends #1.
            fCheckPointCounter = 0;
        }

        public void AddSeparator() {
            if (!IsEnabled)
                return;
            // Separator, reset separator and clear are each sent as empty text with their own
            // message type.
            SendCodeSiteMsg(CodeSiteMsgType.Separator, "");
        }

        public void AddResetSeparator() {
            if (!IsEnabled)
                return;
            SendCodeSiteMsg(CodeSiteMsgType.ResetSeparator, "");
        }

        public void Clear() {
            if (!IsEnabled)
                return;
            // Only a message is sent; the check point counter and the rest of this logger's state
            // stay as they are.
            SendCodeSiteMsg(CodeSiteMsgType.Clear, "");
        }
        #endregion

        #region Write (ScratchPad)
        /// <summary>Scratch-pad line "LineID@text"; the viewer replaces the line with that ID.</summary>
        private void WriteLine(string lineID, string text) {
            if (!IsEnabled)
                return;
            // Write("progress", 42) sends "progress@42".
            SendCodeSiteMsg(CodeSiteMsgType.ScratchPad, lineID + "@" + text);
        }

        public void Write(string lineID, object obj) {
            // The text is built before WriteLine checks IsEnabled, so ToString runs even when the
            // logger is off.
            WriteLine(lineID, obj.ToString());
        }

        public void Write(string lineID, string msg, object obj) {
            WriteLine(lineID, msg + " = " + obj.ToString());
        }

        public void Write(string lineID, string value) {
            WriteLine(lineID, value);
        }

        public void Write(string lineID, string msg, string value) {
            WriteLine(lineID, msg + " = " + value);
        }

        public void Write(string lineID, string fmt, params object[] args) {
            // Follows the same format rules as Send. Write(id, "a {b}") with no arguments picks
            // the plain string overload, not this one; a bad format sends an error instead of the
            // line.
            if (!IsEnabled)
                return;
            string text;
            try {
                text = string.Format(fmt, args);
            }
            catch (FormatException) {
                SendError("WriteFmtMsg Error: Invalid Format Arguments");
                return;
            }
            WriteLine(lineID, text);
        }

        public void Write(string lineID, string msg, int value) {
            WriteLine(lineID, msg + " = " + value);
        }

        public void Write(string lineID, int value) {
            WriteLine(lineID, value.ToString());
        }

        public void Write(string lineID, string msg, uint value) {
            Write(lineID, msg, value, false);
        }

        public void Write(string lineID, uint value) {
            Write(lineID, value, false);
        }

        public void Write(string lineID, string msg, uint value, bool asHex) {
            WriteLine(lineID, msg + " = " + NumberText(value, asHex));
        }

        public void Write(string lineID, uint value, bool asHex) {
            WriteLine(lineID, NumberText(value, asHex));
        }

        public void Write(string lineID, string msg, long value) {
            WriteLine(lineID, msg + " = " + value);
        }

        public void Write(string lineID, long value) {
            WriteLine(lineID, value.ToString());
        }

        public void Write(string lineID, string msg, ulong value) {
            Write(lineID, msg, value, false);
        }

        public void Write(string lineID, ulong value) {
            Write(lineID, value, false);
        }

        public void Write(string lineID, string msg, ulong value, bool asHex) {
            WriteLine(lineID, msg + " = " + NumberText(value, asHex));
        }

        public void Write(string lineID, ulong value, bool asHex) {
            WriteLine(lineID, NumberText(value, asHex));
        }

        public void Write(string lineID, string msg, double value) {
            // Doubles always use two decimals here; unlike Send, there is no precision overload.
            WriteLine(lineID, msg + " = " + value.ToString("N2"));
        }

        public void Write(string lineID, double value) {
            WriteLine(lineID, value.ToString("N2"));
        }

        public void Write(string lineID, string msg, decimal value) {
            Write(lineID, msg, value, false);
        }

        public void Write(string lineID, decimal value) {
            Write(lineID, value, false);
        }

        public void Write(string lineID, string msg, decimal value, bool asCurrency) {
            WriteLine(lineID, msg + " = " + value.ToString(asCurrency ? "C" : "N"));
        }

        public void Write(string lineID, decimal value, bool asCurrency) {
            WriteLine(lineID, value.ToString(asCurrency ? "C" : "N"));
        }

        public void Write(string lineID, string msg, bool value) {
            // An empty message writes just "True" or "False", without the leading space BoolText
            // would give.
            WriteLine(lineID, string.IsNullOrEmpty(msg) ? (value ? "True" : "False") : BoolText(msg, value));
        }

        public void Write(string lineID, bool value) {
            Write(lineID, "", value);
        }

        public void Write(string lineID, string msg, Color value) {
            // Color.ToString gives forms such as "Color [Red]" rather than the RGB text Send uses.
            WriteLine(lineID, msg + " = " + value.ToString());
        }

        public void Write(string lineID, Color value) {
            WriteLine(lineID, value.ToString());
        }

        public void Write(string lineID, string msg, DateTime value) {
            // Uses DateTimeFormat; the default empty format gives the general date and time.
            WriteLine(lineID, msg + " = " + value.ToString(fDateTimeFormat));
        }

        public void Write(string lineID, DateTime value) {
            WriteLine(lineID, value.ToString(fDateTimeFormat));
        }

        public void Write(string lineID, string msg, Point value) {
            WriteLine(lineID, msg + " = " + PointText(value));
        }

        public void Write(string lineID, Point value) {
            WriteLine(lineID, PointText(value));
        }

        public void Write(string lineID, string msg, Size value) {
            WriteLine(lineID, msg + " = " + SizeText(value));
        }

        public void Write(string lineID, Size value) {
            WriteLine(lineID, SizeText(value));
        }

        public void Write(string lineID, string msg, Rectangle value) {
            WriteLine(lineID, msg + " = " + RectangleText(value));
        }

        public void Write(string lineID, Rectangle value) {
            WriteLine(lineID, RectangleText(value));
        }
        #endregion

        #region Ereignisprotokoll
        /// <summary>The event source is "AppName:Category".</summary>
        private void WriteEventLog(string msg, EventLogEntryType type, int eventId, short category) {
            if (!IsEnabled)
                return;
            // AppName "Demo" with Category "Net" gives the source "Demo:Net"; with no category the
            // source is "Demo:". An empty AppName leaves the source empty, with no category added.
            string source = CodeSiteManager.AppName;
            if (source.Length != 0)
                source = source + ":" + fCategory;
            EventLog.WriteEntry(source, msg, type, eventId, category);
        }

        public void LogEvent(string msg) {
            // The event id and category default to 0.
            LogEvent(msg, 0, 0);
        }

        public void LogEvent(string msg, int eventId) {
            LogEvent(msg, eventId, 0);
        }

        public void LogEvent(string msg, int eventId, short category) {
            WriteEventLog(msg, EventLogEntryType.Information, eventId, category);
        }

        public void LogWarning(string msg) {
            LogWarning(msg, 0, 0);
        }

        public void LogWarning(string msg, int eventId) {
            LogWarning(msg, eventId, 0);
        }

        public void LogWarning(string msg, int eventId, short category) {
            WriteEventLog(msg, EventLogEntryType.Warning, eventId, category);
        }

        public void LogError(string msg) {
            LogError(msg, 0, 0);
        }

        public void LogError(string msg, int eventId) {
            LogError(msg, eventId, 0);
        }

        public void LogError(string msg, int eventId, short category) {
            WriteEventLog(msg, EventLogEntryType.Error, eventId, category);
        }
        #endregion

        #region Verbindung
        /// <summary>Closing the own connection unregisters its dispatch IDs with the dispatcher.</summary>
        private void StopUsingCurrentConnection() {
            // Disposing before replacing keeps at most one own connection; when there is none,
            // nothing happens.
            if (fConnection != null) {
                fConnection.Dispose();
                fConnection = null;
            }
        }

        public void ConnectUsingCopyData() {
            StopUsingCurrentConnection();
            // Each ConnectUsing call replaces the logger's own connection, so this logger's
            // messages stop using the manager's default.
            fConnection = new CodeSiteCopyDataConnection();
        }

        public void ConnectUsingTcp(string host, int port) {
            StopUsingCurrentConnection();
            fConnection = new CodeSiteTcpConnection(host, port);
        }

        public void ConnectUsingTcp(string host) {
            // The host is given; the port comes from CodeSiteManager.DefaultTcpPort.
            ConnectUsingTcp(host, CodeSiteManager.DefaultTcpPort);
        }

        public void ConnectUsingTcp() {
            ConnectUsingTcp(CodeSiteManager.DefaultHost, CodeSiteManager.DefaultTcpPort);
        }

        public void UseCodeSiteManagerConnection() {
            // Dropping the own connection makes sending and CloseDispatcher fall back to the
            // manager's default.
            StopUsingCurrentConnection();
        }

        /// <summary>Whether the dispatcher program is on this machine; nothing is contacted.</summary>
        public bool Installed() {
            // Only a file existence check is made.
            return File.Exists(Utility.GetDispatcherFileName());
        }

        public void CloseDispatcher() {
            // Picks the connection the same way sending does.
            if (fConnection == null)
                CodeSiteManager.DefaultConnection.CloseDispatcher();
            else
                fConnection.CloseDispatcher();
        }
        #endregion

        #region Eigenschaften
        public string Category {
            get { return fCategory; }
            // The category goes into every message, the check point text and the event log source.
            set { fCategory = value; }
        }

        public Color CategoryBackColor {
            get { return fCategoryBackColor; }
            set { fCategoryBackColor = value; }
        }

        public Color CategoryForeColor {
            get { return fCategoryForeColor; }
            set { fCategoryForeColor = value; }
        }

        public int CheckPointCounter {
            get { return fCheckPointCounter; }
        }

        public string DateTimeFormat {
            get { return fDateTimeFormat; }
            // Used by the DateTime overloads of SendIf and Write; SendDateTime takes its own
            // format.
            set { fDateTimeFormat = value; }
        }

        /// <summary>Null sends to CodeSiteManager.DefaultDestination.</summary>
        public CodeSiteDestination Destination {
            get { return fDestination; }
            set { fDestination = value; }
        }

        public bool Enabled {
            get { return fEnabled; }
            // Setting true re-enables a logger that switched itself off; the manager's switch
            // still applies.
            set { fEnabled = value; }
        }
        #endregion
    }
}
