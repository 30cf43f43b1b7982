/*
 * Gives the program one static entry point for logging: every public member forwards to a single
 * shared CodeSiteLogger held in fLogger, so the category, date format, destination and Enabled
 * flag set here govern everything sent through this class. Most send, write and log methods carry
 * Conditional attributes for TRACE and CodeSite, so a caller's compiler drops the call, argument
 * expressions included, unless that caller defines one of these symbols. Where a call survives,
 * most methods return early unless both this class's Enabled flag and CodeSiteManager.Enabled are
 * true, and otherwise pass their arguments on unchanged. Connection setup, Installed, the
 * properties and the Sending event carry neither attribute nor guard, so they always run;
 * ResetCheckPoint and CloseDispatcher are conditional but unguarded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;


namespace Ralrevex.CodeSiteLogging {
    /// <summary>
    /// Almost every method below repeats one pattern: two Conditional attributes, the two-flag
    /// guard, then a single forwarding call with the same arguments. Overloads without a msgType
    /// parameter either fix CodeSiteMsgType.Info here or pass no type at all, leaving the choice to
    /// the logger. The public constructor adds nothing, because no member reads instance state.
    /// </summary>
    public class CodeSite {
        /// <summary>
        /// Created once, when the type is first initialized, and shared by every caller and thread.
        /// It is not readonly, but nothing in this class reassigns it, so all settings made through
        /// the properties land on this one object.
        /// </summary>
        private static CodeSiteLogger fLogger = new CodeSiteLogger();

        #region CodeSite-Methoden
        /// <summary>
        /// Two Conditional attributes combine as an OR. The call stays in a calling assembly that
        /// defines either TRACE or CodeSite, and it disappears, together with its argument
        /// expressions, from one that defines neither. The symbols are checked when the caller is
        /// compiled, not when this library is.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendMsgDetails(int msgContent, string msg, StringBuilder details, string typeName) {
            // Both switches must be on. With Enabled false, the || stops before
            // CodeSiteManager.Enabled is read, and a details StringBuilder the caller already
            // built is never passed on.
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendMsgDetails(msgContent, msg, details, typeName);
        }

        /// <summary>
        /// Works like the overload above, except that the caller picks the message type instead of
        /// leaving it unset. The content code and the type name pass through unchanged.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendMsgDetails(int msgType, int msgContent, string msg, StringBuilder details, string typeName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendMsgDetails(msgType, msgContent, msg, details, typeName);
        }

        /// <summary>
        /// Fixes CodeSiteMsgType.Info here. Send("done") binds to this overload rather than to the
        /// format overload, because C# prefers a candidate that fits without expanding params.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg);
        }

        /// <summary>
        /// No message type is passed, so the logger's own Send(fmt, args) chooses it. Typed
        /// two-argument overloads win first: Send("n={0}", 5) binds to Send(string msg, int value),
        /// and Send("{0}{1}", 1, 2) binds to Send(string msg, float value, int precision). Only
        /// arguments that fit no typed overload arrive here, such as Send("{0} {1}", "a", "b").
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(fmt, args);
        }

        /// <summary>
        /// In every typed overload the message type comes first. Send(2, "x") lands here, whereas
        /// Send("x", 2) lands on Send(string msg, int value) and passes 2 as a value at Info.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg);
        }

        /// <summary>
        /// Send(1, "{0}", 5) does not reach this method; it binds to Send(int msgType, string msg,
        /// int value), so the string goes on as msg rather than as a format. Wrapping the arguments
        /// in an explicit object[] does reach this method, because identity beats the object
        /// overload.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, fmt, args);
        }

        /// <summary>
        /// Makes the same logger call as Send(string), with Info fixed in the same way.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendMsg(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg);
        }

        /// <summary>
        /// Forwards exactly as Send(int msgType, string msg) does.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendMsg(int msgType, string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg);
        }

        /// <summary>
        /// This name has no typed overloads competing with it, so SendFmtMsg("{0}", 5) really does
        /// reach the format path and forwards the args array to the logger's SendFmtMsg.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendFmtMsg(string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendFmtMsg(fmt, args);
        }

        /// <summary>
        /// A leading int is always read as the type: SendFmtMsg(2, "{0}", 7) sends type 2 with args
        /// {7}. A leading number can never become a format argument through this name.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendFmtMsg(int msgType, string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendFmtMsg(msgType, fmt, args);
        }

        /// <summary>
        /// The note, warning, error and reminder sends pass no message type. The kind of message is
        /// set by which logger method gets called.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendNote(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendNote(msg);
        }

        /// <summary>
        /// SendNote("x") binds to the single-string overload above, because the non-expanded form
        /// wins. SendNote("{0}", 1) and SendNote("{0}", "a") both come here, since no typed
        /// two-argument SendNote exists.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendNote(string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendNote(fmt, args);
        }

        /// <summary>
        /// Goes to the logger's SendError, which is separate from LogError further down; this class
        /// never calls one through the other.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendError(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendError(msg);
        }

        /// <summary>
        /// Any argument list after the format lands here, because SendError has no typed overloads
        /// to compete with it.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendError(string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendError(fmt, args);
        }

        /// <summary>
        /// Same shape as SendError, forwarded to the logger's SendWarning rather than to
        /// LogWarning.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendWarning(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendWarning(msg);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendWarning(string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendWarning(fmt, args);
        }

        /// <summary>
        /// Like the note and warning sends, a reminder carries no message type from here.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendReminder(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendReminder(msg);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendReminder(string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendReminder(fmt, args);
        }

        /// <summary>
        /// Send("Name", "Ann") binds here, ahead of Send(string msg, object obj) and the format
        /// overload, because string is an exact match; the pair goes out at Info. A bare null
        /// literal as the second argument is ambiguous at compile time, since string, Bitmap and
        /// Icon are unrelated targets. A cast picks one of them.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, string value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// Takes the same string-value path with a caller-chosen type. Send(3, "k", "v") binds here
        /// rather than to the format overload.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, string value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Receives values whose static type is object, or a class with no closer overload that
        /// does not implement IEnumerable. An int boxed into an object variable comes here, not to
        /// Send(string, int), because overloads are chosen by static type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, obj);
        }

        /// <summary>
        /// Takes the same object path with a caller-chosen type. A List passed here would instead
        /// bind to the IEnumerable overload.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, obj);
        }


        /// <summary>
        /// Numeric overloads are picked by static type: Send("n", 5) comes here, 5u goes to uint,
        /// 5L to long, 5UL to ulong, 1.5f to float, 1.5 to double and 1.5m to decimal. Byte, short
        /// and char values also land here; Send("c", 'A') passes 65.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, int value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// The int path with a caller-chosen type. Send(2, "n", 7) passes type 2 and value 7.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, int value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Reached by uint variables or u-suffixed literals. A plain literal such as 5 picks the
        /// int overload instead.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, uint value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// Send("f", 255, true) binds here, because a non-negative int constant converts to uint
        /// and uint beats ulong and decimal. An int variable has no implicit conversion to uint or
        /// ulong, so Send("f", n, true) binds to Send(string msg, decimal value, bool asCurrency)
        /// instead.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, uint value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value, asHex);
        }

        /// <summary>
        /// The uint path with a caller-chosen type; a plain int argument goes to the int overload
        /// rather than here.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, uint value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Follows the same binding rules as the overload without a type. With an int variable n,
        /// Send(2, "f", n, true) lands on Send(int msgType, string msg, decimal value, bool
        /// asCurrency).
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, uint value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value, asHex);
        }

        /// <summary>
        /// An int or uint argument never comes here, because both have exact overloads. Long
        /// variables do, and so do literals beyond uint range such as 5000000000, which C# types as
        /// long.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, long value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// The long path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, long value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// A literal above long.MaxValue, such as 10000000000000000000, is typed ulong and lands
        /// here.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, ulong value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// A long variable has no implicit conversion to ulong. Send("x", someLong, true) therefore
        /// binds to the decimal overload with asCurrency rather than here.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, ulong value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value, asHex);
        }

        /// <summary>
        /// The ulong path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, ulong value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// asHex passes through untouched, and no conversion of the value happens in this class.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, ulong value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value, asHex);
        }

        /// <summary>
        /// Only float-typed values land here. A double cannot narrow implicitly to float, so it
        /// goes to the double overload.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, float value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// Send("x", 1, 2) binds here with value 1f and precision 2. The int converts to float, to
        /// double and to the format overload's object, and float is the best of these. The
        /// precision is forwarded with no range check.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, float value, int precision) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value, precision);
        }

        /// <summary>
        /// The float path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, float value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Both the type and the precision pass through unchanged.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, float value, int precision) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value, precision);
        }

        /// <summary>
        /// Reached by double arguments and by floats only when no float overload fits the argument
        /// count.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, double value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// Send("x", 2.5, 1) binds here. The precision is passed unchanged, since this class has no
        /// range check.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, double value, int precision) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value, precision);
        }

        /// <summary>
        /// The double path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, double value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Binds for Send(2, "x", 2.5, 1); an int precision is required, and a bool in that place
        /// would not compile against any double overload.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, double value, int precision) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value, precision);
        }

        /// <summary>
        /// Needs a decimal-typed argument such as 19.99m. A double never converts implicitly to
        /// decimal, so Send("x", 19.99) goes to the double overload.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, decimal value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// Besides decimal arguments, this overload also receives int, short and long variables
        /// paired with a bool. Those convert implicitly to decimal but not to uint or ulong, so
        /// they never reach the asHex overloads.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, decimal value, bool asCurrency) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value, asCurrency);
        }

        /// <summary>
        /// The decimal path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, decimal value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Receives the same int-variable-with-bool calls as the overload above whenever a type
        /// comes first.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, decimal value, bool asCurrency) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value, asCurrency);
        }

        /// <summary>
        /// A computed condition such as Send("ok", count &gt; 0) lands here and goes out at Info.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, bool expression) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, expression);
        }

        /// <summary>
        /// The bool path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, bool expression) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, expression);
        }

        /// <summary>
        /// A distinct name, so it never competes with the typed Send overloads; any reference typed
        /// as object, null included, is forwarded at Info.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendAssigned(string msg, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendAssigned(CodeSiteMsgType.Info, msg, obj);
        }

        /// <summary>
        /// Same as above, with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendAssigned(int msgType, string msg, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendAssigned(msgType, msg, obj);
        }

        /// <summary>
        /// Unlike most typed Info overloads, this one passes no CodeSiteMsgType. The logger's
        /// two-argument Send(msg, Color) decides the type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, Color value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msg, value);
        }

        /// <summary>
        /// The Color path with an explicit type, forwarded in the same argument order.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, Color value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Reads fLogger.DateTimeFormat at the moment of the call, which is the same value the
        /// DateTimeFormat property returns. A format set through that property therefore applies to
        /// every later call made without one.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendDateTime(string msg, DateTime value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendDateTime(CodeSiteMsgType.Info, msg, value, fLogger.DateTimeFormat);
        }

        /// <summary>
        /// The given format replaces the stored one for this call only and is passed on unchanged,
        /// even if null.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendDateTime(string msg, DateTime value, string fmt) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendDateTime(CodeSiteMsgType.Info, msg, value, fmt);
        }

        /// <summary>
        /// Uses the stored format with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendDateTime(int msgType, string msg, DateTime value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendDateTime(msgType, msg, value, fLogger.DateTimeFormat);
        }

        /// <summary>
        /// Both the type and the format come from the caller, and nothing stored is read.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendDateTime(int msgType, string msg, DateTime value, string fmt) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendDateTime(msgType, msg, value, fmt);
        }

        /// <summary>
        /// Takes the System.Drawing value struct. A PointF has no implicit conversion to Point, so
        /// it lands on Send(string msg, object obj).
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, Point value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// The Point path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, Point value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// A SizeF likewise falls through to the object overload, because only Size matches here.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, Size value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// The Size path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, Size value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// A RectangleF does not convert to Rectangle and goes to the object overload.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, Rectangle value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(CodeSiteMsgType.Info, msg, value);
        }

        /// <summary>
        /// The Rectangle path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(int msgType, string msg, Rectangle value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, value);
        }

        /// <summary>
        /// Arrays and lists land here rather than on Send(string, object), because IEnumerable is
        /// the more specific target. A string also implements IEnumerable but binds to Send(string,
        /// string). No message type is passed from here.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, System.Collections.IEnumerable list) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msg, list);
        }

        /// <summary>
        /// The IEnumerable path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, System.Collections.IEnumerable list) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, list);
        }

        /// <summary>
        /// Accepts the same IEnumerable as Send(msg, list) but forwards to a different logger
        /// method. The caller picks the form by the name it calls.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendCollection(string msg, System.Collections.IEnumerable collection) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendCollection(msg, collection);
        }

        /// <summary>
        /// The collection path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendCollection(int msgType, string msg, System.Collections.IEnumerable collection) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendCollection(msgType, msg, collection);
        }

        /// <summary>
        /// A Bitmap-typed argument picks this overload over the Image one, because Bitmap derives
        /// from Image. The same object held in an Image variable goes to Send(string, Image).
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(string msg, Bitmap bmp) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msg, bmp);
        }

        /// <summary>
        /// The Bitmap path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, Bitmap bmp) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, bmp);
        }

        /// <summary>
        /// Icon does not derive from Image, so icons always take their own path here.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, Icon ico) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msg, ico);
        }

        /// <summary>
        /// The Icon path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, Icon ico) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, ico);
        }

        /// <summary>
        /// Receives any Image-typed value that is not statically a Bitmap.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Send(string msg, Image img) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msg, img);
        }

        /// <summary>
        /// The Image path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Send(int msgType, string msg, Image img) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Send(msgType, msg, img);
        }

        /// <summary>
        /// The handle is forwarded as an IntPtr with no check, and IntPtr.Zero passes through like
        /// any other value.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendScreenShot(string msg, IntPtr handle) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendScreenShot(msg, handle);
        }

        /// <summary>
        /// The screenshot path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendScreenShot(int msgType, string msg, IntPtr handle) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendScreenShot(msgType, msg, handle);
        }

        /// <summary>
        /// Takes no input from the caller, and everything sent is gathered by the logger.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendMemoryStatus() {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendMemoryStatus();
        }

        /// <summary>
        /// Like the parameterless form, but the caller sets the message type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendMemoryStatus(int msgType) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendMemoryStatus(msgType);
        }

        /// <summary>
        /// Takes no input; the caller chooses only whether, and at which type, to send.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendSystemInfo() {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendSystemInfo();
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendSystemInfo(int msgType) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendSystemInfo(msgType);
        }

        /// <summary>
        /// The handle is forwarded unchecked; this class does not look at the window it names.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendWindowHandle(string msg, IntPtr handle) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendWindowHandle(msg, handle);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendWindowHandle(int msgType, string msg, IntPtr handle) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendWindowHandle(msgType, msg, handle);
        }

        /// <summary>
        /// Only the path is passed. This class neither opens nor checks the file, so a missing file
        /// is left entirely to the logger.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendTextFile(string msg, string fileName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendTextFile(msg, fileName);
        }

        /// <summary>
        /// The text-file path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendTextFile(int msgType, string msg, string fileName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendTextFile(msgType, msg, fileName);
        }

        /// <summary>
        /// The stream goes on as it is, at whatever position the caller left it. This class neither
        /// rewinds nor disposes it.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendStreamAsText(string msg, System.IO.Stream strm) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendStreamAsText(msg, strm);
        }

        /// <summary>
        /// The stream-as-text path with a caller-chosen type, and the same stream rules apply.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendStreamAsText(int msgType, string msg, System.IO.Stream strm) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendStreamAsText(msgType, msg, strm);
        }

        /// <summary>
        /// Takes the same kind of stream as SendStreamAsText, but forwards to the logger's hex
        /// method. Position and lifetime remain the caller's concern.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendStreamAsHex(string msg, System.IO.Stream strm) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendStreamAsHex(msg, strm);
        }

        /// <summary>
        /// The stream-as-hex path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendStreamAsHex(int msgType, string msg, System.IO.Stream strm) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendStreamAsHex(msgType, msg, strm);
        }

        /// <summary>
        /// The file name is forwarded unopened, as with SendTextFile.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendFileAsHex(string msg, string fileName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendFileAsHex(msg, fileName);
        }

        /// <summary>
        /// The file-as-hex path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendFileAsHex(int msgType, string msg, string fileName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendFileAsHex(msgType, msg, fileName);
        }

        /// <summary>
        /// Takes a file path, while SendXmlData below takes the XML text itself; neither is parsed
        /// here.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendXmlFile(string msg, string fileName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendXmlFile(msg, fileName);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendXmlFile(int msgType, string msg, string fileName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendXmlFile(msgType, msg, fileName);
        }

        /// <summary>
        /// The XML arrives as a string and is passed on without validation.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendXmlData(string msg, string xmlData) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendXmlData(msg, xmlData);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendXmlData(int msgType, string msg, string xmlData) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendXmlData(msgType, msg, xmlData);
        }

        /// <summary>
        /// Only the Control reference is passed. Which child or parent controls are listed is
        /// decided by the logger.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendControls(string msg, Control ctrl) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendControls(msg, ctrl);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendControls(int msgType, string msg, Control ctrl) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendControls(msgType, msg, ctrl);
        }

        /// <summary>
        /// Walks nothing itself; the Control goes to the logger's SendParents unchanged.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendParents(string msg, Control ctrl) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendParents(msg, ctrl);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendParents(int msgType, string msg, Control ctrl) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendParents(msgType, msg, ctrl);
        }

        /// <summary>
        /// Enter and exit calls are forwarded one at a time, and nothing in this class pairs them.
        /// Because the guard is tested on every call, switching Enabled between an EnterMethod and
        /// its ExitMethod sends only one of the two. A try/finally at the call site keeps pairs
        /// matched when exceptions occur.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void EnterMethod(string methodName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.EnterMethod(methodName);
        }

        /// <summary>
        /// Adds an object reference to the method name; the object is forwarded untouched.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void EnterMethod(object obj, string methodName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.EnterMethod(obj, methodName);
        }

        /// <summary>
        /// Must carry the same name as the matching EnterMethod call, since this class does no
        /// matching of its own.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void ExitMethod(string methodName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.ExitMethod(methodName);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void ExitMethod(object obj, string methodName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.ExitMethod(obj, methodName);
        }

        /// <summary>
        /// The result is typed object, so a value-type result is boxed at the call site, and only
        /// in builds where a symbol keeps the call.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void ExitMethod(object obj, string methodName, object result) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.ExitMethod(obj, methodName, result);
        }

        /// <summary>
        /// Forwards to a separate logger method from ExitMethod; the collapse behaviour lives
        /// there.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void ExitMethodCollapse(string methodName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.ExitMethodCollapse(methodName);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void ExitMethodCollapse(object obj, string methodName) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.ExitMethodCollapse(obj, methodName);
        }

        /// <summary>
        /// Has the same boxing of the result as ExitMethod with a result.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void ExitMethodCollapse(object obj, string methodName, object result) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.ExitMethodCollapse(obj, methodName, result);
        }

        /// <summary>
        /// Only a message overload exists; there is no variant that takes a message type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendStackTrace(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendStackTrace(msg);
        }

        /// <summary>
        /// customData is any ICodeSiteCustomData the caller supplies, and it is forwarded without a
        /// null check.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendCustomData(string msg, ICodeSiteCustomData customData) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendCustomData(msg, customData);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendCustomData(int msgType, string msg, ICodeSiteCustomData customData) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendCustomData(msgType, msg, customData);
        }

        /// <summary>
        /// The condition is evaluated by the caller and arrives as a bool. In builds with neither
        /// symbol the whole call is dropped, condition included, so side effects inside the
        /// expression do not run there.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Assert(bool expression, string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Assert(expression, msg);
        }

        /// <summary>
        /// Only the exception is forwarded; the overload below adds a message in front of it.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendException(Exception e) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendException(e);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendException(string msg, Exception e) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendException(msg, e);
        }

        /// <summary>
        /// The expression is evaluated at the call site before the guard runs, even when Enabled is
        /// false. Deciding whether to send on that value is left to the logger.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendIf(bool expression, string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msg);
        }

        /// <summary>
        /// SendIf(c, "{0}", 3) binds to SendIf(bool, string msg, int value), not here, and
        /// SendIf(c, 2, "x") binds to SendIf(bool, int msgType, string msg). Only arguments no
        /// typed SendIf accepts reach this overload.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendIf(bool expression, string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, fmt, args);
        }

        /// <summary>
        /// The int in second place is the type here; a string in that place selects the
        /// message-first overloads instead.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendIf(bool expression, int msgType, string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msgType, msg);
        }

        /// <summary>
        /// SendIf(c, 2, "{0}", 5) lands on SendIf(bool, int msgType, string msg, int value),
        /// because the exact int beats the params expansion. An explicit object[] reaches this
        /// overload.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendIf(bool expression, int msgType, string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msgType, fmt, args);
        }
        /// <summary>
        /// SendIf(c, "k", "v") binds here rather than to the format overload.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendIf(bool expression, string msg, string value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msg, value);
        }

        /// <summary>
        /// The string-value conditional path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendIf(bool expression, int msgType, string msg, string value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msgType, msg, value);
        }

        /// <summary>
        /// Uses the same static-type rules as Send(string, object): a boxed value typed as object
        /// lands here.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendIf(bool expression, string msg, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msg, obj);
        }

        /// <summary>
        /// The object conditional path with a caller-chosen type.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendIf(bool expression, int msgType, string msg, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msgType, msg, obj);
        }

        /// <summary>
        /// Also catches byte, short and char values paired with a message.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendIf(bool expression, string msg, int value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msg, value);
        }

        /// <summary>
        /// The int conditional path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendIf(bool expression, int msgType, string msg, int value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msgType, msg, value);
        }

        /// <summary>
        /// Only a message-first variant exists for lists. SendIf(c, 2, "m", list) therefore binds
        /// to SendIf(bool, int, string, object).
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendIf(bool expression, string msg, System.Collections.IEnumerable list) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msg, list);
        }

        /// <summary>
        /// No format is passed from here, unlike SendDateTime, which supplies DateTimeFormat.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void SendIf(bool expression, string msg, DateTime value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msg, value);
        }

        /// <summary>
        /// The DateTime conditional path with a caller-chosen type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void SendIf(bool expression, int msgType, string msg, DateTime value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.SendIf(expression, msgType, msg, value);
        }

        /// <summary>
        /// Guarded like the sends, so checkpoints requested while logging is off are not forwarded.
        /// CheckPointCounter reads the same logger.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void AddCheckPoint() {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.AddCheckPoint();
        }

        /// <summary>
        /// Has no Enabled guard. When a symbol keeps the call, it always reaches the logger, so a
        /// reset issued while logging is off is still forwarded.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void ResetCheckPoint() {
            fLogger.ResetCheckPoint();
        }

        /// <summary>
        /// Guarded, so no separator is forwarded while either flag is off.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void AddSeparator() {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.AddSeparator();
        }

        /// <summary>
        /// Guarded in the same way as AddSeparator, but forwards to a different logger method.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void AddResetSeparator() {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.AddResetSeparator();
        }

        /// <summary>
        /// Every Write takes a lineID first and forwards it untouched, and none of them passes a
        /// message type.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, obj);
        }

        /// <summary>
        /// The msg is inserted between the line ID and the object; the static-type rules of
        /// Send(string, object) apply.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, object obj) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, obj);
        }

        /// <summary>
        /// Write("id", "text") binds here rather than to the format overload.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// Write("id", "n={0}", "a") binds here, not to the format overload, so the string is
        /// passed as msg.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string msg, string value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        /// <summary>
        /// Reached only when no typed Write fits. Write("id", "{0}", 5) binds to Write(lineID, msg,
        /// int value) and Write("id", "{0}", 2.5) to the double one. Write("id", "{0} {1}", 1, 2)
        /// does land here, because no four-argument Write takes two ints.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string fmt, params object[] args) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, fmt, args);
        }

        /// <summary>
        /// Catches byte, short and char values after a message, in the same way as Send(string,
        /// int).
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, int value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        /// <summary>
        /// Write("id", 5) binds here. Write("id", 5, true) binds to Write(lineID, uint value, bool
        /// asHex) through constant conversion.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, int value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// Needs a uint-typed value; a plain int literal stays on the int overload.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, uint value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        /// <summary>
        /// The uint path without a message.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, uint value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// With an int variable n, Write("id", "m", n, true) binds to Write(lineID, msg, decimal
        /// value, bool asCurrency), because int has no implicit conversion to uint.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string msg, uint value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value, asHex);
        }

        /// <summary>
        /// A non-negative int constant with a bool reaches this overload; an int variable goes to
        /// the decimal one.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, uint value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value, asHex);
        }

        /// <summary>
        /// Only long-typed values or literals beyond uint range arrive here.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, long value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, long value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// A literal above long.MaxValue is typed ulong and lands here.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, ulong value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, ulong value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// A long variable paired with a bool cannot reach this overload and binds to the decimal
        /// one.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, ulong value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value, asHex);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, ulong value, bool asHex) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value, asHex);
        }

        /// <summary>
        /// No float Write exists, so a float argument widens and lands here.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, double value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        /// <summary>
        /// The double path without a message; floats arrive here as well.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, double value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// Needs a decimal-typed value, because a double never converts implicitly to decimal.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string msg, decimal value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, decimal value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// Also receives int, short and long variables paired with a bool, as the uint and ulong
        /// asHex overloads do not accept them.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string msg, decimal value, bool asCurrency) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value, asCurrency);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, decimal value, bool asCurrency) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value, asCurrency);
        }

        /// <summary>
        /// A computed condition goes through as the value.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, bool value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, bool value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// Like the other Writes, this passes no type, even though Send(msg, Color) has one.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string msg, Color value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, Color value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// No format argument is passed here, unlike SendDateTime.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string msg, DateTime value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, DateTime value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// PointF, SizeF and RectangleF do not convert to these structs and fall through to
        /// Write(lineID, msg, object).
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, string msg, Point value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, Point value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, Size value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, Size value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Write(string lineID, string msg, Rectangle value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, msg, value);
        }

        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void Write(string lineID, Rectangle value) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Write(lineID, value);
        }

        /// <summary>
        /// The Log methods take an event id and a short category rather than a message type. In
        /// LogEvent("x", 5, 2) the 2 binds as a short through constant conversion, while an int
        /// variable in that place fits no overload and does not compile.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void LogEvent(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogEvent(msg);
        }

        /// <summary>
        /// The event id is forwarded unchanged; the shorter overload leaves it unset.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void LogEvent(string msg, int eventId) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogEvent(msg, eventId);
        }

        /// <summary>
        /// Needs a short-typed category, or a constant that fits in short.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void LogEvent(string msg, int eventId, short category) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogEvent(msg, eventId, category);
        }

        /// <summary>
        /// Forwards to the logger's LogWarning, which is separate from SendWarning.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void LogWarning(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogWarning(msg);
        }

        /// <summary>
        /// The event id is forwarded unchanged.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void LogWarning(string msg, int eventId) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogWarning(msg, eventId);
        }

        /// <summary>
        /// Has the same category typing rule as LogEvent.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void LogWarning(string msg, int eventId, short category) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogWarning(msg, eventId, category);
        }

        /// <summary>
        /// Forwards to the logger's LogError, which is separate from SendError.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void LogError(string msg) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogError(msg);
        }

        /// <summary>
        /// The event id is forwarded unchanged.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void LogError(string msg, int eventId) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogError(msg, eventId);
        }

        /// <summary>
        /// Has the same category typing rule as LogEvent.
        /// </summary>
        [Conditional("TRACE")]
        [Conditional("CodeSite")]
        public static void LogError(string msg, int eventId, short category) {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.LogError(msg, eventId, category);
        }
        #endregion
        #region Connections-Management
        /// <summary>
        /// The connection methods have no Conditional attribute and no Enabled guard. They are
        /// compiled into every caller and always reach the logger, whatever symbols or switches are
        /// set.
        /// </summary>
        public static void ConnectUsingCopyData() {
            fLogger.ConnectUsingCopyData();
        }

        /// <summary>
        /// The host and port pass through unchanged. The shorter overloads leave the values they
        /// omit to the logger.
        /// </summary>
        public static void ConnectUsingTcp(string host, int port) {
            fLogger.ConnectUsingTcp(host, port);
        }

        public static void ConnectUsingTcp(string host) {
            fLogger.ConnectUsingTcp(host);
        }

        public static void ConnectUsingTcp() {
            fLogger.ConnectUsingTcp();
        }

        /// <summary>
        /// Unguarded like the other connection methods, so it reaches the logger even while logging
        /// is off.
        /// </summary>
        public static void UseCodeSiteManagerConnection() {
            fLogger.UseCodeSiteManagerConnection();
        }

        /// <summary>
        /// Returns the logger's answer directly. Being neither conditional nor guarded, it answers
        /// even when logging is off.
        /// </summary>
        public static bool Installed() {
            return fLogger.Installed();
        }

        /// <summary>
        /// Conditional but unguarded: when a symbol keeps the call, it reaches the logger even with
        /// logging switched off.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void CloseDispatcher() {
            fLogger.CloseDispatcher();
        }
        #endregion
        #region Logger-Management
        /// <summary>
        /// Guarded, so a clear requested while either flag is off is not forwarded.
        /// </summary>
        [Conditional("CodeSite")]
        [Conditional("TRACE")]
        public static void Clear() {
            if (!Enabled || !CodeSiteManager.Enabled)
                return;
            fLogger.Clear();
        }
        #endregion
        #region Eigenschaften
        /// <summary>
        /// The properties are neither conditional nor guarded. Setting one changes the shared
        /// logger for every later call, from any caller.
        /// </summary>
        public static string Category {
            get {
                return fLogger.Category;
            }
            set { fLogger.Category = value; }
        }

        /// <summary>
        /// Forwarded straight to the logger in both directions, as Category is.
        /// </summary>
        public static Color CategoryBackColor {
            get {
                return fLogger.CategoryBackColor;
            }
            set { fLogger.CategoryBackColor = value; }
        }

        public static Color CategoryForeColor {
            get {
                return fLogger.CategoryForeColor;
            }
            set { fLogger.CategoryForeColor = value; }
        }

        /// <summary>
        /// Read-only here: this class exposes no setter, so its value comes from the logger alone.
        /// </summary>
        public static int CheckPointCounter {
            get {
                return fLogger.CheckPointCounter;
            }
        }

        /// <summary>
        /// This is the value SendDateTime reads when no format is given, so changing it here
        /// changes those later calls.
        /// </summary>
        public static string DateTimeFormat {
            get {
                return fLogger.DateTimeFormat;
            }
            set { fLogger.DateTimeFormat = value; }
        }

        /// <summary>
        /// Get and set both go straight to the logger, and this class keeps no copy.
        /// </summary>
        public static CodeSiteDestination Destination {
            get {
                return fLogger.Destination;
            }
            set { fLogger.Destination = value; }
        }

        /// <summary>
        /// This flag is the first half of every guard above. Setting it false makes every guarded
        /// method return before CodeSiteManager.Enabled is read. It cannot undo Conditional
        /// removal: with neither symbol defined, setting it true still sends nothing from that
        /// caller's calls.
        /// </summary>
        public static bool Enabled {
            get {
                return fLogger.Enabled;
            }
            set { fLogger.Enabled = value; }
        }
        #endregion
        #region Ereignisse
        /// <summary>
        /// Has no storage of its own. Add and remove forward to fLogger.Sending, so what happens on
        /// duplicate or unknown handlers follows the logger's event.
        /// </summary>
        public static event CodeSiteSendingEventHandler Sending {
            add {
                fLogger.Sending += value;
            }
            remove {
                fLogger.Sending -= value;
            }
        }
        #endregion
        #region Konstruktor
        /// <summary>
        /// Public and empty; an instance holds nothing, since every member reaches fLogger
        /// statically.
        /// </summary>
        public CodeSite() {
        }
        #endregion
    }
}
