/*
 * Resolves the folders CodeSite uses: the install path from the registry, the user's documents
 * folder, and the per-user and all-users application data folders, each with a CodeSite subfolder.
 * Paths are built by concatenation, so the folder helpers add a trailing delimiter before a
 * subfolder is appended, and the data folders fall back to the executable's folder. Also opens a
 * help topic from the installed help file and holds the shared names, ports and length limits.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace Ralrevex.CodeSiteLogging.Vcl.Units
{
  public sealed class CodeSiteGlobal
  {
    static CodeSiteGlobal()
    {
      InitializeGlobals();
    }

    /// <summary>
    /// Returns "" when the CodeSite key cannot be opened; otherwise it returns the registry
    /// "InstallPath" value as read.
    /// </summary>
    public static string GetInstallPath()
    {
      string result;
      TRegistry Reg;
      result = "";
      Reg = new TRegistry();
      try
      {
        Reg.RootKey = new IntPtr(unchecked((int)0x80000002u));
        if (Reg.OpenKeyReadOnly(CodeSiteRegKey))
        {
          result = Reg.ReadString("InstallPath");
        }
        Reg.CloseKey();
      }
      finally
      {
        Reg.Free();
      }
      return result;
    }

    /// <summary>
    /// Handles only the three CSIDL values 5, 28 and 35, mapped to the documents, per-user app data
    /// and all-users app data folders; any other value gives "". A trailing delimiter is added only
    /// to a non-empty path.
    /// </summary>
    internal static string GetSpecialFolderPath(int CSIDL)
    {
      string result;
      result = "";
      switch (CSIDL)
      {
        case 5:
        {
          result = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
          break;
        }
        case 28:
        {
          result = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
          break;
        }
        case 35:
        {
          result = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
          break;
        }
      }
      if (SysUtils.CompareStr(result, "") != 0)
      {
        result = SysUtils.IncludeTrailingPathDelimiter(result);
      }
      return result;
    }

    public static string GetDocumentsPath(string SubDir)
    {
      string result;
      // When the documents folder is unknown, the install path is used instead; that path comes
      // straight from the registry, so SubDir is appended to it without an added delimiter.
      result = GetSpecialFolderPath(5);
      if (SysUtils.CompareStr(result, "") == 0)
      {
        result = GetInstallPath();
      }
      if (SysUtils.CompareStr(result, "") != 0)
      {
        result = (result + SubDir);
        if (SysUtils.CompareStr(result, "") != 0)
        {
          // Creates the folder on disk. For example, "D:\Docs\" plus "CodeSite" creates
          // D:\Docs\CodeSite and returns "D:\Docs\CodeSite\".
          SysUtils.ForceDirectories(result);
        }
      }
      result = SysUtils.IncludeTrailingPathDelimiter(result);
      return result;
    }

    internal static string GetCodeSiteAppDataPath(int CSIDL, string SubDir)
    {
      string result;
      result = "";
      // The special folder is consulted only when Win32Platform is 2 and the major version is at
      // least 5; otherwise the executable's folder is used.
      if ((SysUtils.Win32Platform == 2) && (SysUtils.Win32MajorVersion >= 5))
      {
        result = GetSpecialFolderPath(CSIDL);
        if (SysUtils.CompareStr(result, "") != 0)
        {
          result = (result + SubDir);
          if (SysUtils.CompareStr(result, "") != 0)
          {
            SysUtils.ForceDirectories(result);
          }
        }
      }
      if (SysUtils.CompareStr(result, "") == 0)
      {
        // Fallback: the folder part of the running executable, e.g. "C:\App\" for
        // "C:\App\run.exe".
        result = SysUtils.ExtractFilePath(Borland.Delphi.Units.System.ParamStr(0));
      }
      if (SysUtils.CompareStr(result, "") != 0)
      {
        result = SysUtils.IncludeTrailingPathDelimiter(result);
      }
      return result;
    }

    public static string GetUserSettingsPath()
    {
      return GetCodeSiteAppDataPath(28, RalrevexCodeSitePath);
    }

    public static string GetCommonSettingsPath()
    {
      return GetCodeSiteAppDataPath(35, RalrevexCodeSitePath);
    }

    public static void DisplayHelpTopic([In] string Topic)
    {
      string FileName;
      FileName = GetInstallPath();
      if (SysUtils.CompareStr(FileName, "") != 0)
      {
        // Builds a path into the compiled help file with the topic lowercased, e.g. Topic
        // "Overview" opens "...Help\CodeSite4.chm::/overview.htm". InstallPath is used as read,
        // with no delimiter added before "Help".
        FileName = (FileName + "Help\\CodeSite4.chm::/" + SysUtils.LowerCase(Topic) + ".htm");
        Windows.HtmlHelp(Windows.GetDesktopWindow(), FileName, 0u, IntPtr.Zero);
      }
    }

    public static void InitializeGlobals()
    {
    }

    public const string RalrevexCodeSitePath = "Ralrevex\\CodeSite\\4.0";
    public const string CodeSiteRegKey = "\\Software\\Ralrevex\\CodeSite\\4.0";
    public const string CodeSitePoliciesRegKey = "\\Software\\Policies\\Ralrevex\\CodeSite\\4.0";
    public const string StrLiveViewerCaption = "CodeSite Live Viewer";
    public const string StrLiveViewerClassName = "TFrmViewer";
    public const string StrLiveViewerExeName = "CSLiveViewer.exe";
    public const string StrFileViewerCaption = "CodeSite File Viewer";
    public const string StrDispatcherFormCaption = "CodeSite Dispatcher";
    public const string StrDispatcherFormClass = "TFrmDispatcher";
    public const string StrDispatcherExeName = "CSDispatcher.exe";
    public const string DEFAULT_HOST = "localhost";
    public const ushort DEFAULT_TCP_PORT = 3434;
    public const ushort DEFAULT_UDP_PORT = 3435;
    public const byte MaxAppNameLength = 40;
    public const byte MaxThreadNameLength = 25;
    public const byte MaxCategoryLength = 40;
    public const byte MaxComputerNameLength = 15;
    public const byte MaxTypeNameLength = 40;
  }
}
