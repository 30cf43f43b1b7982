/*
 * Holds process-wide logging state and turns log entries into the text sent to a viewer. A static
 * manager is set up once, before its first use. It records the app name, machine name, process id
 * and a high-resolution time base, keeps the default connection and destination, and lets callers
 * switch transport or hook into System.Diagnostics tracing. CodeSiteMessage flattens an entry into
 * pipe-separated key=value text framed by begin and end tokens, using the type and content codes
 * from CodeSiteMsgType. The trace listener routes trace calls to CodeSite.Send or SendError and
 * temporarily swaps CodeSite.Category.
 */
#define CodeSite

using System;
using System.Drawing;
using System.IO;
using System.Text;
using Console = System.Console;
using Environment = System.Environment;
using SystemColor = System.Drawing.Color;

namespace Ralrevex.CodeSiteLogging {
/// <summary>
/// Derives from CodeSiteLogger and adds no members, so it behaves exactly as that class under
/// another name; the attribute marks every use as obsolete.
/// </summary>
[Obsolete("Please use the CodeSiteLogger class instead.")]
public class CodeSiteObject : CodeSiteLogger {}

} // end namespace Ralrevex.CodeSiteLogging
namespace Ralrevex.CodeSiteLogging {

/// <summary>Common CodeSite logging and configuration interface</summary>
public class CodeSiteManager {
  /// <summary>
  /// These host and port values are filled in by the ConnectUsingTcp overloads when the caller
  /// omits them.
  /// </summary>
  public const string DefaultHost = "localhost";
  public const int DefaultTcpPort = 3434;
  public const int DefaultUdpPort = 3435;
  
  private static bool fEnabled;

  private static string fAppName;
  private static string fComputerName;
  private static int fProcessID;

  private static CodeSiteConnection fDefaultConnection;
  private static CodeSiteDestination fDefaultDestination;
  private static CodeSiteDestinationList fDestinationList;
  private static bool fTraceListenerEnabled;

  /// <summary>
  /// fBaseTicks and fBaseCount are read together in the static constructor and form one reference
  /// point: a wall-clock time and the performance-counter value at that same moment.
  /// </summary>
  private static long fBaseTicks;
  private static long fBaseCount;
  private static long fFrequency;
  private static bool fHighPerfTiming;

  private static bool fEncodeNonvisibleCharacters;

  /// <summary>
  /// Every default is assigned before CodeSiteConfiguration.Load runs as the last step, so nothing
  /// here overwrites what the configuration sets. The copy-data connection is the default transport
  /// until a ConnectUsing method replaces it.
  /// </summary>
  static CodeSiteManager() {
    fEnabled = true;
    fDefaultConnection = new CodeSiteCopyDataConnection();
    fDestinationList = new CodeSiteDestinationList();
    fTraceListenerEnabled = false;
    
    fDefaultDestination = new CodeSiteDestination();
    fDefaultDestination.Viewer.Active = true;
    
    fComputerName = GetComputerName();
    fAppName = GetAppName();
    fProcessID = GetProcessID();

    fEncodeNonvisibleCharacters = false;
    
    // If the query returns false, the base values stay zero and GetTimeStamp falls back to
    // DateTime.Now.
    fHighPerfTiming = Win32.QueryPerformanceFrequency(out fFrequency);
    if (fHighPerfTiming) {
      fBaseTicks = DateTime.Now.Ticks;
      Win32.QueryPerformanceCounter(out fBaseCount);
    }

    // Get any settings from the configuration file
    CodeSiteConfiguration.Load();
  }
  
  private CodeSiteManager() {}

  public static DateTime GetTimeStamp() {
    if (fHighPerfTiming) {
      long counter;
      Win32.QueryPerformanceCounter(out counter);
      // Elapsed counts divided by counts per second give seconds, and multiplying by 10,000,000
      // converts them to 100-nanosecond DateTime ticks. For example, with a frequency of
      // 10,000,000 and a counter 25,000,000 past the base, 2.5 seconds (25,000,000 ticks) are
      // added to fBaseTicks. Each result is an offset from the single base taken at startup, not a
      // fresh clock read.
      long ticks = fBaseTicks + (long)(((double)(counter - fBaseCount)) / fFrequency * 10000000);
      return new DateTime(ticks);
    }
    else
      return DateTime.Now;
  }

  private static string GetComputerName() {
    return Environment.MachineName;
  }
  
  private static int GetProcessID() {
    return System.Diagnostics.Process.GetCurrentProcess().Id;
  }
  
  /// <summary>
  /// Uses the first command-line element, the program path. It drops the extension and then a
  /// trailing ".vshost", which is seven characters. For example, "MyApp.vshost.exe" becomes
  /// "MyApp.vshost" and then "MyApp".
  /// </summary>
  private static string GetAppName() {
    String[] CmdLine = Environment.GetCommandLineArgs();
    string name = Path.GetFileNameWithoutExtension(CmdLine[0]);
    
    if (name.EndsWith(".vshost"))
      name = name.Substring(0, name.Length - 7);
    return name;
  }
  
  /// <summary>
  /// Uses the thread's name when one was assigned; otherwise it returns the managed thread id as a
  /// decimal string.
  /// </summary>
  public static string GetCurrentThreadName() {
    if (System.Threading.Thread.CurrentThread.Name != null)
      return System.Threading.Thread.CurrentThread.Name;
    else
      return System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
  }

  /// <summary>
  /// The ConnectUsing methods disconnect the current connection before replacing it, so only one
  /// default connection is live at a time.
  /// </summary>
  public static void ConnectUsingCopyData() {
    if (fDefaultConnection != null)
      fDefaultConnection.Disconnect();
    fDefaultConnection = new CodeSiteCopyDataConnection();
  }

  public static void ConnectUsingTcp(string host, int port) {
    if (fDefaultConnection != null)
      fDefaultConnection.Disconnect();
    fDefaultConnection = new CodeSiteTcpConnection(host, port);
  }

  public static void ConnectUsingTcp(string host) {
    ConnectUsingTcp(host, DefaultTcpPort);
  }

  public static void ConnectUsingTcp() {
    ConnectUsingTcp(DefaultHost, DefaultTcpPort);
  }

  public static string AppName {
    get { return fAppName; }
    set { fAppName = value; }
  }
  
  public static string ComputerName {
    get { return fComputerName; }
  }
  
  internal static CodeSiteConnection DefaultConnection {
    get { return fDefaultConnection; }
  }
  
  public static CodeSiteDestination DefaultDestination {
    get { return fDefaultDestination; }
    // A non-null value is not stored directly; the result of value.Clone() is stored instead. A
    // null value resets the existing destination in place: it is cleared and its viewer
    // reactivated. Both paths end by calling Changed on the stored destination.
    set {
      if (value != null) {
        fDefaultDestination = (CodeSiteDestination)value.Clone();
      }
      else {
        fDefaultDestination.Clear();
        fDefaultDestination.Viewer.Active = true;
      }
      fDefaultDestination.Changed();
    }
  }

  public static CodeSiteDestinationList Destinations {
    get { return fDestinationList; }
  }

  public static bool Enabled {
    get { return fEnabled; }
    set { fEnabled = value; }
  }
    
  public static bool EncodeNonvisibleCharacters {
    get { return fEncodeNonvisibleCharacters; }
    set { fEncodeNonvisibleCharacters = value; }
  }
  
  public static int ProcessID {
    get { return fProcessID; }
  }

  public static bool TraceListenerEnabled {
    get { return fTraceListenerEnabled; }
    // Setting true adds a new listener on every call, so setting it twice registers two listeners.
    // Setting false removes every CodeSiteTraceListener in the collection. It walks backwards so
    // that RemoveAt does not shift unvisited entries.
    set {
      if (value) {
        CodeSiteTraceListener listener = new CodeSiteTraceListener();
        System.Diagnostics.Trace.Listeners.Add(listener);
      }
      else {
        for (int i = System.Diagnostics.Trace.Listeners.Count-1; i >= 0; i--) {
          if (System.Diagnostics.Trace.Listeners[i] is CodeSiteTraceListener)
            System.Diagnostics.Trace.Listeners.RemoveAt(i);
        }
      }
      fTraceListenerEnabled = value;
    }
  }
}

/// <summary>
/// Class representing a CodeSite message.
/// </summary>
public class CodeSiteMessage {
  private const string tknBOM = "<BOM>";
  private const string tknEOM = "<EOM>";

  /// <summary>
  /// These initial values match what Clear assigns. Because the constructor also calls Clear, a new
  /// message always starts in the same state.
  /// </summary>
  private int fMsgType = CodeSiteMsgType.Info;
  private int fMsgContent = CodeSiteMsgType.Text;
  
  private string fDispatchID = "";
  private string fMsgText = "";
  private string fDetails = "";
  private DateTime fTimeStamp = DateTime.MinValue;
  private int fProcessID = 0;
  private string fThreadName = "";
  private string fAppName = "";
  private string fComputerName = "";
  private string fTypeName = "";
  private string fCategory = "";
  private Color fCategoryColor = Color.White;
  private Color fCategoryFontColor = Color.Black;

  public CodeSiteMessage() {
    Clear();
  }
  
  /// <summary>
  /// Returns the milliseconds since midnight. For example, 12:00:00.500 gives 43,200,500.
  /// </summary>
  private int MSecsSinceMidnight(System.DateTime TimeStamp) {
    return TimeStamp.Hour * 60 * 60 * 1000 +
           TimeStamp.Minute * 60 * 1000 +
           TimeStamp.Second * 1000 +
           TimeStamp.Millisecond;
  }
  
  /// <summary>
  /// Counts whole days since 1 January of year 1, plus one, so that date itself yields 1 and
  /// DateTime.MinValue also yields 1.
  /// </summary>
  private int DaysSinceDayOne(System.DateTime TimeStamp) {
    System.DateTime DayOne = new System.DateTime(1, 1, 1);
    return (TimeStamp - DayOne).Days + 1;
  }
  
  /// <summary>
  /// Packs the colour as blue in the high byte and red in the low byte. For example, pure red
  /// (255,0,0) gives 255, and pure blue gives 16,711,680.
  /// </summary>
  private int DelphiColor(System.Drawing.Color value) {
    // In Delphi, colors are stored as blue/green/red
    return (value.B << 16) + (value.G << 8) + value.R;
  }

  public void Clear() {
    fMsgType = CodeSiteMsgType.Info;
    fMsgContent = CodeSiteMsgType.Text;
    
    fDispatchID = "";
    fMsgText = "";
    fDetails = "";
    fTimeStamp = DateTime.MinValue;
    fProcessID = 0; // indicate that value is not set
    fThreadName = "";
    fAppName = "";
    fComputerName = "";
    fTypeName = "";
    fCategory = "";
    fCategoryColor = Color.White;
    fCategoryFontColor = Color.Black;
  }
    
  /// <summary>
  /// Builds "Key=value|" pairs in a fixed order. MsgType, MsgContent, TimeStamp and ProcessID are
  /// always written, even when zero or MinValue. Other strings are written only when they are
  /// non-null and non-empty, and the colours only when they differ from their defaults.
  /// </summary>
  public string AsString() {
    StringBuilder s = new StringBuilder();
      
    s.AppendFormat("MsgType={0}|", MsgType.ToString());
    s.AppendFormat("MsgContent={0}|", MsgContent.ToString());
    
    if (DispatchID != null && DispatchID.Length > 0)
      s.AppendFormat("DispatchID={0}|", DispatchID);
    if (MsgText != null && MsgText.Length > 0)
      s.AppendFormat("\"MsgText={0}\"|", MsgText.Replace("\"", "\"\""));
    if (Details != null && Details.Length > 0) {
      s.AppendFormat("\"Details={0}\"|", Details.Replace("\"", "\"\""));
    }
    // Days and milliseconds are joined by a dot with no zero padding, so the part after the dot is
    // a count of milliseconds, not a decimal fraction. For example, 2 January of year 1 at
    // 12:00:00.500 gives TimeStamp=2.43200500|, and an unset timestamp gives TimeStamp=1.0|.
    s.AppendFormat("TimeStamp={0}.{1}|", DaysSinceDayOne(TimeStamp), MSecsSinceMidnight(TimeStamp));
    s.AppendFormat("ProcessID={0}|", ProcessID.ToString());
    if (ThreadName != null && ThreadName.Length > 0)
      s.AppendFormat("\"ThreadName={0}\"|", ThreadName.Replace("\"", "\"\""));
    if (AppName != null && AppName.Length > 0)
      s.AppendFormat("\"AppName={0}\"|", AppName.Replace("\"", "\"\""));
    if (ComputerName != null && ComputerName.Length > 0)
      s.AppendFormat("\"ComputerName={0}\"|", ComputerName.Replace("\"", "\"\""));
    if (TypeName != null && TypeName.Length > 0)
      s.AppendFormat("TypeName={0}|", TypeName);
    if (Category != null && Category.Length > 0)
      s.AppendFormat("\"Category={0}\"|", Category.Replace("\"", "\"\""));
    // The check compares ARGB values, so a named White and an equal unnamed colour both count as
    // the default and are left out.
    if (CategoryColor.ToArgb() != Color.White.ToArgb())
      s.AppendFormat("CategoryColor={0}|", DelphiColor(CategoryColor));
    if (CategoryFontColor.ToArgb() != Color.Black.ToArgb())
      s.AppendFormat("CategoryFontColor={0}|", DelphiColor(this.CategoryFontColor));
    return s.ToString();
  }

  /// <summary>
  /// Wraps the serialized pairs in the begin and end tokens that frame one message.
  /// </summary>
  public string AsTransportPacket() {
    return tknBOM + AsString() + tknEOM;
  }

  public int MsgType {
    get { return fMsgType; }
    // A valid message type is stored as given. A content code is moved into MsgContent, and
    // MsgType becomes Info. For example, assigning Text (7) gives MsgContent 7 and MsgType 0, and
    // 1000 is treated the same way as user content. Any value in neither set, such as 50, leaves
    // only MsgType set to Info.
    set {
      if (CodeSiteMsgType.IsMessageType(value))
        fMsgType = value;
      else if (CodeSiteMsgType.IsMessageContent(value)) {
        MsgContent = value;
        fMsgType = CodeSiteMsgType.Info;
      }
      else
        fMsgType = CodeSiteMsgType.Info;
    }
  }
    
  public int MsgContent {
    get { return fMsgContent; }
    // Any value that is not a recognised content code is replaced with Text.
    set {
      if (CodeSiteMsgType.IsMessageContent(value))
        fMsgContent = value;
      else
        fMsgContent = CodeSiteMsgType.Text;
    }
  }
    
  public string DispatchID {
    get { return fDispatchID; }
    set { fDispatchID = value; }
  }
    
  public string MsgText {
    get { return fMsgText; }
    set { fMsgText = value; }
  }
  
  public string Details {
    get { return fDetails; }
    set { fDetails = value; }
  }
    
  public DateTime TimeStamp {
    get { return fTimeStamp; }
    set { fTimeStamp = value; }
  }
    
  public int ProcessID {
    get { return fProcessID; }
    set { fProcessID = value; }
  }
    
  public string ThreadName {
    get { return fThreadName; }
    set { fThreadName = value; }
  }
    
  public string AppName {
    get { return fAppName; }
    set { fAppName = value; }
  }
    
  public string ComputerName {
    get { return fComputerName; }
    set { fComputerName = value; }
  }

  public string TypeName {
    get { return fTypeName; }
    set { fTypeName = value; }
  }
    
  public string Category {
    get { return fCategory; }
    set { fCategory = value; }
  }
    
  public System.Drawing.Color CategoryColor {
    get { return fCategoryColor; }
    set { fCategoryColor = value; }
  }
    
  public System.Drawing.Color CategoryFontColor {
    get { return fCategoryFontColor; }
    set { fCategoryFontColor = value; }
  }
}

public class CodeSiteMsgData {
  public int MsgType;
  public int MsgContent;
  public string MsgText;
  public string Details;
  public DateTime TimeStamp;
  public int ProcessID;
  public string ThreadName;
  public string AppName;
  public string ComputerName;
  public string TypeName;
  public string Category;
  public Color CategoryBackColor;
  public Color CategoryForeColor;
}

/// <summary>Message type and message content identifiers</summary>
public class CodeSiteMsgType {
  /// <summary>
  /// Accepts 0-3, 8-14 and 23-30, plus the single codes 37, 39, 40, 42, 43, 91 and 92.
  /// </summary>
  public static bool IsMessageType(int value) {
    return ((value >= Info) && (value <= CheckPoint)) ||
           ((value >= Note) && (value <= ScratchPad)) ||
           ((value >= Reminder) && (value <= Level7)) ||
           (value == CodeSiteMsgType.Exception) ||
           (value == CodeSiteMsgType.ResetSeparator) ||
           (value == CodeSiteMsgType.AppStartSeparator) ||
           (value == CodeSiteMsgType.CollapsedMethod) ||
           (value == CodeSiteMsgType.ExitMethodCollapse) ||
           (value == CodeSiteMsgType.RegisterDispatchID) ||
           (value == CodeSiteMsgType.UnregisterDispatchID);
  }
  
  /// <summary>
  /// Accepts 4-7, 16-22 and 31-36, plus 38, 41 and 44, and every value from User (1000) upward.
  /// </summary>
  public static bool IsMessageContent(int value) {
    return ((value >= CodeSiteMsgType.Object) && (value <= CodeSiteMsgType.Text)) ||
           ((value >= CodeSiteMsgType.Bitmap) && (value <= CodeSiteMsgType.CustomProperties)) ||
           ((value >= Color) && (value <= StackTrace)) ||
           (value == CustomTable) ||
           (value == Collection) ||
           (value == CustomHierarchy) ||
           (value >= User);
  }

  /// <summary>
  /// Static field initializers run in textual order, so First must stay declared above every field
  /// computed from it.
  /// </summary>
  public static int First = 0;
  
  public static int Info = First;
  public static int Warning = First + 1;
  public static int Error = First + 2;
  public static int CheckPoint = First + 3;
  
  public static int Object = First + 4;
  public static int StringList = First + 6;
  public static int Text = First + 7;
  
  public static int Note = First + 8;
  public static int EnterMethod = First + 9;
  public static int ExitMethod = First + 10;
  public static int Separator = First + 11;
  public static int InactiveSeparator = First + 12;
  public static int Clear = First + 13;
  public static int ScratchPad = First + 14;
  
  public static int Bitmap = First + 16;
  public static int TextFile = First + 17;
  public static int Window = First + 18;
  public static int Memory = First + 19;
  public static int MemoryStatus = First + 20;
  public static int CustomText = First + 21;
  public static int CustomProperties = First + 22;
  
  public static int Reminder = First + 23;
  public static int Level1 = First + 24;
  public static int Level2 = First + 25;
  public static int Level3 = First + 26;
  public static int Level4 = First + 27;
  public static int Level5 = First + 28;
  public static int Level6 = First + 29;
  public static int Level7 = First + 30;
  
  /// <summary>
  /// The colour names are aliases, each equal to the Level code beside it, so Red and Level1 are
  /// both 24.
  /// </summary>
  public static int Red = Level1;
  public static int Orange = Level2;
  public static int Yellow = Level3;
  public static int Green = Level4;
  public static int Blue = Level5;
  public static int Indigo = Level6;
  public static int Violet = Level7;

  public static int Color = First + 31;
  public static int Registry = First + 32;
  public static int SystemInfo = First + 33;
  public static int VersionInfo = First + 34;
  public static int XmlData = First + 35;
  public static int StackTrace = First + 36;
  public static int Exception = First + 37;
  public static int CustomTable = First + 38;
  public static int ResetSeparator = First + 39;
  public static int AppStartSeparator = First + 40;
  public static int Collection = First + 41;
  public static int CollapsedMethod = First + 42;
  public static int ExitMethodCollapse = First + 43;
  public static int CustomHierarchy = First + 44;
  public static int Timing = First + 45;
  
  /// <summary>
  /// The two dispatch codes are 91 and 92, outside the First-based sequence.
  /// </summary>
  public static int DispatcherBase = 90;
  public static int RegisterDispatchID = DispatcherBase + 1;
  public static int UnregisterDispatchID = DispatcherBase + 2;
  
  public static int Custom = 100;               // All numbers below 100 are reserved
  public static int Reserved = Custom;

  public static int User = 1000;                // First available message type for the user (1000-32000)
  public static int Public = 33000;             // First available public message type
};

} // end namespace Ralrevex.CodeSiteLogging
namespace Ralrevex.CodeSiteLogging {

using System;
using System.Diagnostics;

public class CodeSiteTraceListener : TraceListener  {
  /// <summary>
  /// Trace failures are sent as errors using whatever category CodeSite currently has.
  /// </summary>
  public override void Fail(string msg) {
    CodeSite.SendError(msg);
  }
  
  /// <summary>
  /// Each category overload saves CodeSite.Category, sends under the given category and then puts
  /// the saved value back, so the shared category is changed only for the duration of the call.
  /// </summary>
  public override void Fail(string msg, string category) {
    string savedCategory = CodeSite.Category;
    CodeSite.Category = category;
    CodeSite.SendError(msg);
    CodeSite.Category = savedCategory;
  }

  public override void Write(string msg) {
    CodeSite.Send(msg);
  }

  /// <summary>
  /// Object overloads send the result of obj.ToString(). Write and WriteLine behave identically,
  /// and no newline is added.
  /// </summary>
  public override void Write(object obj) {
    CodeSite.Send(obj.ToString());
  }

  public override void Write(string msg, string category) {
    string savedCategory = CodeSite.Category;
    CodeSite.Category = category;
    CodeSite.Send(msg);
    CodeSite.Category = savedCategory;
  }

  public override void Write(object obj, string category) {
    string savedCategory = CodeSite.Category;
    CodeSite.Category = category;
    CodeSite.Send(obj.ToString());
    CodeSite.Category = savedCategory;
  }

  public override void WriteLine(string msg) {
    CodeSite.Send(msg);
  }

  public override void WriteLine(object obj) {
    CodeSite.Send(obj.ToString());
  }

  public override void WriteLine(string msg, string category) {
    string savedCategory = CodeSite.Category;
    CodeSite.Category = category;
    CodeSite.Send(msg);
    CodeSite.Category = savedCategory;
  }

  public override void WriteLine(object obj, string category) {
    string savedCategory = CodeSite.Category;
    CodeSite.Category = category;
    CodeSite.Send(obj.ToString());
    CodeSite.Category = savedCategory;
  }
}

/// <summary>
/// The explicit values 0 to 4 fix the numeric code of each inspector kind.
/// </summary>
public enum CodeSiteInspectorType {
  StockText = 0,
  StockProperties = 1,
  StockTable = 2,
  StockHierarchy = 3,
  Custom = 4
}

public delegate void CodeSiteSendingEventHandler(object sender, CodeSiteSendingEventArgs e);

/// <summary>Implemented by an object that can convert itself to a proper CodeSite formatted text string</summary>
public interface ICodeSiteCustomData {
  /// <summary>
  /// An implementer supplies its formatted text, the inspector kind used to display it, its message
  /// type code and a type name.
  /// </summary>
  StringBuilder GetFormattedData();
  CodeSiteInspectorType InspectorType();
  int MsgType();
  string TypeName();
}

} // end namespace Ralrevex.CodeSiteLogging
