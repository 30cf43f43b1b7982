/*
 * Declares the TCP and UDP network destinations, which differ only in the name they report and the
 * default port that Clear restores. Each destination has a nested factory. The factory's static
 * constructor creates one instance and stores it in a class field, and its CreateInstance builds a
 * new destination for a given owner. The factory records the destination's type handle and names
 * the network destination factory as its parent. Static constructors chain: touching a factory
 * first runs the destination's static constructor, which then runs the CodeSiteLogging unit's.
 */
namespace Ralrevex.CodeSiteLogging.Vcl
{
  [global::Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public class TTcpDestination : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination
  {
    protected internal override void Clear()
    {
      // Runs first so that the default TCP port assigned below is the value left after the reset.
      base.Clear();
      FPort = global::Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteGlobal.DEFAULT_TCP_PORT;
    }
    /// <summary>
    /// Hands the owner to the base network destination; only the destination name is set here.
    /// </summary>
    public TTcpDestination(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner) : base(AOwner)
    {
      FDestName = "TCP";
    }
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false), global::System.CLSCompliantAttribute(false)]
    public class TcpDestinationFactory : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.NetworkDestinationFactory
    {
      static TcpDestinationFactory()
      {
        TcpDestinationClass = new global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination.TcpDestinationFactory();
        // Forces TTcpDestination's static constructor to run, which in turn runs the
        // CodeSiteLogging unit's, so both are initialised before the factory is used.
        global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination).TypeHandle);
      }
      public TcpDestinationFactory()
      {
        FInstanceTypeHandle = typeof(global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination).TypeHandle;
        // Links this factory to the network destination factory as its parent class entry.
        FClassParent = global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.NetworkDestinationFactory.NetworkDestinationClass;
      }
      public override object CreateInstance(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner)
      {
        return new global::Ralrevex.CodeSiteLogging.Vcl.TTcpDestination(AOwner);
      }
    }
    static TTcpDestination()
    {
      // Runs the CodeSiteLogging unit's static constructor before any TTcpDestination member is
      // used.
      global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
    }
  }
  [global::Borland.Delphi.TUnitNameAttribute("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
  public class TUdpDestination : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination
  {
    protected internal override void Clear()
    {
      base.Clear();
      // Same order as in TTcpDestination.Clear, with the default UDP port instead.
      FPort = global::Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteGlobal.DEFAULT_UDP_PORT;
    }
    public TUdpDestination(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner) : base(AOwner)
    {
      FDestName = "UDP";
    }
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false), global::System.CLSCompliantAttribute(false)]
    public class UdpDestinationFactory : global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.NetworkDestinationFactory
    {
      static UdpDestinationFactory()
      {
        // Creates the single UDP factory instance when the type is first used; the next line pulls
        // in the destination's static setup.
        UdpDestinationClass = new global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination.UdpDestinationFactory();
        global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination).TypeHandle);
      }
      public UdpDestinationFactory()
      {
        FInstanceTypeHandle = typeof(global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination).TypeHandle;
        FClassParent = global::Ralrevex.CodeSiteLogging.Vcl.TNetworkDestination.NetworkDestinationFactory.NetworkDestinationClass;
      }
      public override object CreateInstance(global::Ralrevex.CodeSiteLogging.Vcl.TCodeSiteDestination AOwner)
      {
        return new global::Ralrevex.CodeSiteLogging.Vcl.TUdpDestination(AOwner);
      }
    }
    static TUdpDestination()
    {
      global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
    }
  }
}
