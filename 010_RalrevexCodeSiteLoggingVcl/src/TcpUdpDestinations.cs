namespace Ralrevex.CodeSiteLogging.Vcl
{
  using ma = global::System;
  using md = global::Borland.Vcl;
  [global::Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public class TTcpDestination : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination
  {
    protected internal override void Clear()
    {
      base.Clear();
      FPort = 3434;
    }
    public TTcpDestination(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner) : base(AOwner)
    {
      FDestName = "TCP";
    }
    [ma::Runtime.InteropServices.ComVisibleAttribute(false), ma::CLSCompliantAttribute(false)]
    new public class x : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.u
    {
      static x()
      {
        bw = new global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination.x();
        ma::Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination).TypeHandle);
      }
      public x()
      {
        FInstanceTypeHandle = typeof(global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination).TypeHandle;
        FClassParent = global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.u.bt;
      }
      public override object __n44d8890f883820620ec58307(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner)
      {
        global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination b;
        b = new global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination(AOwner);
        return b;
      }
    }
    static TTcpDestination()
    {
      ma::Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
    }
  }
  [global::Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public class TUdpDestination : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination
  {
    protected internal override void Clear()
    {
      base.Clear();
      FPort = 3435;
    }
    public TUdpDestination(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner) : base(AOwner)
    {
      FDestName = "UDP";
    }
    [ma::Runtime.InteropServices.ComVisibleAttribute(false), ma::CLSCompliantAttribute(false)]
    new public class y : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.u
    {
      static y()
      {
        bx = new global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination.y();
        ma::Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination).TypeHandle);
      }
      public y()
      {
        FInstanceTypeHandle = typeof(global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination).TypeHandle;
        FClassParent = global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.u.bt;
      }
      public override object __n44d8890f883820620ec58307(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner)
      {
        global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination b;
        b = new global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination(AOwner);
        return b;
      }
    }
    static TUdpDestination()
    {
      ma::Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
    }
  }
}
