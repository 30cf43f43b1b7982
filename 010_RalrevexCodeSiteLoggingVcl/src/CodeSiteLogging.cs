/*
 * Defines the CodeSite message-type codes, their display names and a cursor name table, and
 * creates the shared logging objects when the class is first used. The static constructor fills
 * MessageNames and Cursors, hooks process exit to Finalization, then calls CreateInstances, so
 * CodeSiteManager and CodeSite are usable from first touch until exit. Finalization frees them in
 * the reverse order of creation. The helpers format a colour as its name plus RGB parts, pick an
 * unused component name within an owner, and resolve the dispatcher executable from the registry
 * with a built-in fallback.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace Ralrevex.CodeSiteLogging.Vcl
{
  [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public enum TCodeSiteAboutInfo : byte
  {
    aiCodeSite
  };

  [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public enum TCodeSiteInspectorType : byte
  {
    itStockText,
    itStockProperties,
    itStockTable,
    itStockHierarchy,
    itCustom
  };

  [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public delegate void TCodeSiteSendMsgEvent(object Sender, TCodeSiteMsgData MsgData, ref bool Handled);
}

namespace Ralrevex.CodeSiteLogging.Vcl.Units
{
  [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public sealed partial class CodeSiteLogging
  {
    /// <summary>
    /// Message type codes; each code from csmFirst to csmLast is an index into MessageNames, e.g.
    /// MessageNames[csmNote] is "Note".
    /// </summary>
    public const byte csmFirst = 0;
    public const byte csmInfo = 0;
    public const byte csmWarning = 1;
    public const byte csmError = 2;
    public const byte csmCheckPoint = 3;
    public const byte csmObject = 4;
    public const byte csmComponentAsText = 5;
    public const byte csmStringList = 6;
    /// <summary>
    /// Codes 7 and 15 have no constant here, yet MessageNames still holds "Property" and
    /// "SaveLogFile" at those indexes to keep the later codes aligned.
    /// </summary>
    public const byte csmNote = 8;
    public const byte csmEnterMethod = 9;
    public const byte csmExitMethod = 10;
    public const byte csmSeparator = 11;
    public const byte csmInactiveSeparator = 12;
    public const byte csmClear = 13;
    public const byte csmScratchPad = 14;
    public const byte csmBitmap = 16;
    public const byte csmTextFile = 17;
    public const byte csmWindow = 18;
    public const byte csmMemory = 19;
    public const byte csmMemoryStatus = 20;
    public const byte csmCustomText = 21;
    public const byte csmCustomProperties = 22;
    public const byte csmReminder = 23;
    public const byte csmLevel1 = 24;
    public const byte csmLevel2 = 25;
    public const byte csmLevel3 = 26;
    public const byte csmLevel4 = 27;
    public const byte csmLevel5 = 28;
    public const byte csmLevel6 = 29;
    public const byte csmLevel7 = 30;
    /// <summary>
    /// The colour codes reuse the level values, so csmRed and csmLevel1 are the same code, 24.
    /// </summary>
    public const byte csmRed = 24;
    public const byte csmOrange = 25;
    public const byte csmYellow = 26;
    public const byte csmGreen = 27;
    public const byte csmBlue = 28;
    public const byte csmIndigo = 29;
    public const byte csmViolet = 30;
    public const byte csmColor = 31;
    public const byte csmRegistry = 32;
    public const byte csmSystemInfo = 33;
    public const byte csmVersionInfo = 34;
    public const byte csmXmlData = 35;
    public const byte csmStackTrace = 36;
    public const byte csmException = 37;
    public const byte csmCustomTable = 38;
    public const byte csmResetSeparator = 39;
    public const byte csmAppStartSeparator = 40;
    public const byte csmCollection = 41;
    public const byte csmCollapsedMethod = 42;
    public const byte csmExitMethodCollapse = 43;
    public const byte csmCustomHierarchy = 44;
    public const byte csmLast = 44;
    public const byte csmDispatcherBase = 90;
    public const byte csmRegisterDispatchID = 91;
    public const byte csmUnregisterDispatchID = 92;
    public const byte csmDispatcherBaseV2 = 40;
    public const byte csmRegisterDispatchIDV2 = 41;
    public const byte csmUnregisterDispatchIDV2 = 42;
    public const byte csmCustom = 100;
    public const byte csmReserved = 100;
    public const ushort csmUser = 1000;
    public const ushort csmPublic = 33000;
    public const uint csmMessageFormat = 0x7F000000;
    public const uint csmStandardMessageFormat = 0x7F000000;
    public const uint csmUnicodeXmlMessageFormat = 0x7F000001;
    public const uint csmUTF8XmlMessageFormat = 0x7F000002;
    /// <summary>
    /// Holds 45 names indexed by code 0 to 44; adding a code means adding its name at the matching
    /// position.
    /// </summary>
    public static readonly string[] MessageNames;
    public const string CodeSite_Version = "4.3";
    public const bool DEFAULT_ENABLED = true;
    public const string DEFAULT_CATEGORY = "";
    public const TColor DEFAULT_CATEGORY_COLOR = (TColor)0xFFFFFF;
    public const TColor DEFAULT_CATEGORY_FONTCOLOR = (TColor)0;
    public const string DEFAULT_DATETIME_FORMAT = "";
    public static TCodeSiteManager CodeSiteManager;
    [TResourceKeyString()]
    public const string sInvalidDestination = "Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging:sInvalidDestination";
    [TResourceKeyString()]
    public const string sInvalidDestinationOption = "Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging:sInvalidDestinationOption";
    [TResourceKeyString()]
    public const string sInvalidDestinationType = "Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging:sInvalidDestinationType";
    internal static readonly TIdentMapEntry[] Cursors;

    static CodeSiteLogging()
    {
      TIdentMapEntry[] LIdentMapEntry;
      // Order matters: entry i must name code i, including the placeholders at 7 and 15.
      MessageNames =
      (
        new string[]
        {
          "Info",
          "Warning",
          "Error",
          "CheckPoint",
          "Object",
          "ComponentAsText",
          "StringList",
          "Property",
          "Note",
          "EnterMethod",
          "ExitMethod",
          "Separator",
          "InactiveSeparator",
          "Clear",
          "ScratchPad",
          "SaveLogFile",
          "Bitmap",
          "TextFile",
          "Window",
          "Memory",
          "MemoryStatus",
          "CustomText",
          "CustomProperties",
          "Reminder",
          "Level1",
          "Level2",
          "Level3",
          "Level4",
          "Level5",
          "Level6",
          "Level7",
          "Color",
          "Registry",
          "SystemInfo",
          "VersionInfo",
          "XmlData",
          "StackTrace",
          "Exception",
          "CustomTable",
          "ResetSeparator",
          "AppStartSeparator",
          "Collection",
          "CollapsedMethod",
          "ExitMethodCollapse",
          "CustomHierarchy"
        }
      );
      CodeSiteManager = null;
      CodeSite = null;
      // Pairs each cursor name with its integer value; the last two entries, crSizeAll and crSize,
      // share the value -22.
      LIdentMapEntry = new TIdentMapEntry[22];
      LIdentMapEntry[0].Value = 0;
      LIdentMapEntry[0].Name = "crDefault";
      LIdentMapEntry[1].Value = (-2);
      LIdentMapEntry[1].Name = "crArrow";
      LIdentMapEntry[2].Value = (-3);
      LIdentMapEntry[2].Name = "crCross";
      LIdentMapEntry[3].Value = (-4);
      LIdentMapEntry[3].Name = "crIBeam";
      LIdentMapEntry[4].Value = (-6);
      LIdentMapEntry[4].Name = "crSizeNESW";
      LIdentMapEntry[5].Value = (-7);
      LIdentMapEntry[5].Name = "crSizeNS";
      LIdentMapEntry[6].Value = (-8);
      LIdentMapEntry[6].Name = "crSizeNWSE";
      LIdentMapEntry[7].Value = (-9);
      LIdentMapEntry[7].Name = "crSizeWE";
      LIdentMapEntry[8].Value = (-10);
      LIdentMapEntry[8].Name = "crUpArrow";
      LIdentMapEntry[9].Value = (-11);
      LIdentMapEntry[9].Name = "crHourGlass";
      LIdentMapEntry[10].Value = (-12);
      LIdentMapEntry[10].Name = "crDrag";
      LIdentMapEntry[11].Value = (-13);
      LIdentMapEntry[11].Name = "crNoDrop";
      LIdentMapEntry[12].Value = (-14);
      LIdentMapEntry[12].Name = "crHSplit";
      LIdentMapEntry[13].Value = (-15);
      LIdentMapEntry[13].Name = "crVSplit";
      LIdentMapEntry[14].Value = (-16);
      LIdentMapEntry[14].Name = "crMultiDrag";
      LIdentMapEntry[15].Value = (-17);
      LIdentMapEntry[15].Name = "crSQLWait";
      LIdentMapEntry[16].Value = (-18);
      LIdentMapEntry[16].Name = "crNo";
      LIdentMapEntry[17].Value = (-19);
      LIdentMapEntry[17].Name = "crAppStart";
      LIdentMapEntry[18].Value = (-20);
      LIdentMapEntry[18].Name = "crHelp";
      LIdentMapEntry[19].Value = (-21);
      LIdentMapEntry[19].Name = "crHandPoint";
      LIdentMapEntry[20].Value = (-22);
      LIdentMapEntry[20].Name = "crSizeAll";
      LIdentMapEntry[21].Value = (-22);
      LIdentMapEntry[21].Name = "crSize";
      Cursors = LIdentMapEntry;

      // The exit handler is registered before the instances exist, so Finalization runs at process
      // exit whatever path created them.
      AppDomain.CurrentDomain.ProcessExit += delegate { Finalization(); };
      // Runs last, after both tables are filled, so the new manager and logger see complete
      // MessageNames and Cursors.
      CreateInstances();
    }

    /// <summary>
    /// Unpacks the RGB value with the red part in the low byte. For an RGB value of 0x00336699 this
    /// gives R=153, G=102, B=51, returned as the ColorToString text followed by "( 153, 102, 51 )".
    /// </summary>
    internal static string GetColorDetails(TColor Value)
    {
      int RGBValue;
      int R;
      int G;
      int B;
      RGBValue = Graphics.ColorToRGB(Value);
      R = RGBValue & 0x000000FF;
      G = (RGBValue & 0x0000FF00) >> 8;
      B = (RGBValue & 0x00FF0000) >> 16;
      return SysUtils.Format("%s( %d, %d, %d )",
                      new object[]{Graphics.ColorToString(Value), R, G, B});
    }

    /// <summary>
    /// With TryNoIndex true the bare BaseName is used if the owner has no component by that name;
    /// otherwise, or when TryNoIndex is false, it counts up from 1. For example, if "Logger" and
    /// "Logger1" exist, the result is "Logger2".
    /// </summary>
    internal static string GetNewComponentName(Component AOwner, [In] string BaseName,
                                               [DefaultParameterValue(true)] bool TryNoIndex)
    {
      string result;
      int i;

      result = BaseName;
      if (!TryNoIndex || (TComponentHelper.FindComponent(AOwner, result) != null))
      {
        i = 0;
        do
        {
          i++;
          result = (BaseName + SysUtils.IntToStr(i));
        } while (TComponentHelper.FindComponent(AOwner, result) != null);
      }
      return result;
    }

    /// <summary>
    /// Reads the "Dispatcher" value under the CodeSite key of the given registry root. The policies
    /// key is tried only when the main key cannot be opened, not when it opens but holds an empty
    /// value.
    /// </summary>
    internal static string GetDispatcherFileName()
    {
      string result;
      TRegistry Reg;
      result = "";
      Reg = new TRegistry();
      try
      {
        Reg.RootKey = new IntPtr(unchecked((int)0x80000002u));
        if (Reg.OpenKeyReadOnly("\\Software\\Ralrevex\\CodeSite\\4.0"))
        {
          result = Reg.ReadString("Dispatcher");
        }
        else
        {
          if (Reg.OpenKeyReadOnly("\\Software\\Policies\\Ralrevex\\CodeSite\\4.0"))
          {
            result = Reg.ReadString("Dispatcher");
          }
        }
        // CloseKey is inside the try and Free is in the finally, so the registry object is
        // released even if a read throws.
        Reg.CloseKey();
      }
      finally
      {
        Reg.Free();
      }
      // An empty result from either key, or from neither key opening, falls back to the bare
      // executable name "CSDispatcher.exe".
      if (SysUtils.CompareStr(result, "") == 0)
      {
        result = "CSDispatcher.exe";
      }
      return result;
    }

    /// <summary>
    /// Each call builds a new manager and an unowned logger and stores them in the shared static
    /// fields.
    /// </summary>
    public static void CreateInstances()
    {
      CodeSiteManager = new TCodeSiteManager();
      CodeSite = new TCodeSiteLogger((Component)null);
    }

    /// <summary>
    /// Frees the logger before the manager and clears both fields.
    /// </summary>
    public static void Finalization()
    {
      CodeSite.Free();
      CodeSite = null;
      CodeSiteManager.Free();
      CodeSiteManager = null;
    }
  }
}
