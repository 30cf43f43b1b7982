/*
 * Shared types of the logging units: internal structs that bundle a string list or registry reader
 * for routines that pass them along, the ICodeSiteCustomData contract by which an object supplies
 * its own formatted data, type name and message type, and two byte-sized enums.
 */
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace Ralrevex.CodeSiteLogging.Vcl
{
  [StructLayout(LayoutKind.Auto)]
  internal struct DetailsData
  {
    public TStrings Details;
  };

  [StructLayout(LayoutKind.Auto)]
  internal struct RegistryScan
  {
    public TRegistry Reg;
    public TStringList Results;
    public bool ProcessSubKeys;
  };

  [StructLayout(LayoutKind.Auto)]
  internal struct ControlsData
  {
    public TStringList Details;
  };

  [StructLayout(LayoutKind.Auto)]
  internal struct ComponentsData
  {
    public TStringList Details;
  };

  [StructLayout(LayoutKind.Auto)]
  internal struct ParentListHolder
  {
    public TStringList ParentList;
  };

  [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public interface ICodeSiteCustomData
  {
    void GetFormattedData(TStringList Data);
    TCodeSiteInspectorType InspectorType();
    int MsgType();
    string TypeName();
  };

  /// <summary>
  /// Members count from 0 in order, dtViewer 0 to dtNone 6, so code comparing them by number
  /// depends on this order.
  /// </summary>
  [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public enum TCodeSiteDestinationType : byte
  {
    dtViewer,
    dtLogFile,
    dtTcp,
    dtUdp,
    dtHttp,
    dtAlias,
    dtNone
  };

  [TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public enum TCodeSiteLogAsserts : byte
  {
    laNormal,
    laCodeSite,
    laBoth
  };
}
