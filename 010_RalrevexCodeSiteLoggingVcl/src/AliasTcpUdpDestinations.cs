/*
 * Three destination kinds of the logging units: an alias destination carrying a single Name
 * option, and TCP and UDP network destinations that differ only in their label and default port.
 * Options reach a destination as name/value pairs through ProcessOption, Clear resets them, and
 * AsString renders an active destination. Each nested factory's static constructor stores its one
 * instance in a class field and runs the owning class's static constructor, which runs the
 * Units.CodeSiteLogging one, so that unit is set up before any factory or destination is used.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl.Units;

namespace Ralrevex.CodeSiteLogging.Vcl
{
	[TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
	public partial class TAliasDestination : TBaseDestination
	{
		/// <summary>
		/// An inactive destination is never checked; an active one is reported invalid on "Name"
		/// when __n5c13c701d68c16d38d30a747(FName, "") returns 0.
		/// </summary>
		protected internal override void Validate()
		{
			if (Active && Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FName, "") == 0)
			{
				InvalidDestination("Name");
			}
		}

		protected internal override void Clear()
		{
			base.Clear();
			FName = "";
		}

		/// <summary>
		/// AnsiSameText matches "Name", "name" or "NAME" alike. The value goes straight into FName,
		/// bypassing SetName, so Changed is not raised here; any other option goes to
		/// InvalidDestinationOption.
		/// </summary>
		protected internal override void ProcessOption([In] string Option, [In] string Value)
		{
			if (SysUtils.AnsiSameText(Option, "Name"))
			{
				FName = Value;
			}
			else
			{
				InvalidDestinationOption(Option);
			}
		}

		public TAliasDestination([In] TCodeSiteDestination AOwner) : base(AOwner)
		{
			FDestName = "Alias";
		}

		static TAliasDestination()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public class AliasDestinationFactory : TBaseDestination.BaseDestinationFactory
		{
			public AliasDestinationFactory()
			{
				FInstanceTypeHandle = typeof(TAliasDestination).TypeHandle;
				FClassParent = TBaseDestination.BaseDestinationFactory.BaseDestinationClass;
			}

			static AliasDestinationFactory()
			{
				AliasDestinationClass = new TAliasDestination.AliasDestinationFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TAliasDestination).TypeHandle);
			}

			public virtual object CreateInstance([In] TCodeSiteDestination AOwner)
			{
				return new TAliasDestination(AOwner);
			}
		}

		/// <summary>
		/// Only an alias source copies Name, and it goes through the property, so Changed can fire;
		/// other sources give just the base fields.
		/// </summary>
		public override void Assign(MarshalByRefObject Source)
		{
			base.Assign(Source);
			if (Source is TAliasDestination)
			{
				Name = (Source as TAliasDestination).Name;
			}
		}

		/// <summary>
		/// Example: an active alias named Main gives "Alias[Name=Main]"; an inactive one gives ""
		/// whatever its name.
		/// </summary>
		public override string AsString()
		{
			string result = "";
			if (Active)
			{
				result = SysUtils.Format("%s[Name=%s]", new object[]
				{
					FDestName,
					Name
				});
			}
			return result;
		}

		/// <summary>
		/// FName changes and Changed runs only when the call on the old and new name returns
		/// nonzero.
		/// </summary>
		public void SetName([In] string Value)
		{
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FName, Value) != 0)
			{
				FName = Value;
				Changed();
			}
		}

		[Browsable(true)]
		public string Name
		{
			get
			{
				return FName;
			}
			[param: In]
			set
			{
				SetName(value);
			}
		}
	}

	[TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
	public class TTcpDestination : TNetworkDestination
	{
		protected internal override void Clear()
		{
			base.Clear();
			// Runs after base.Clear, so the port ends as DEFAULT_TCP_PORT whatever the base reset
			// left.
			FPort = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteGlobal.DEFAULT_TCP_PORT;
		}

		public TTcpDestination([In] TCodeSiteDestination AOwner) : base(AOwner)
		{
			FDestName = "TCP";
		}

		static TTcpDestination()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public class TcpDestinationFactory : TNetworkDestination.NetworkDestinationFactory
		{
			public TcpDestinationFactory()
			{
				FInstanceTypeHandle = typeof(TTcpDestination).TypeHandle;
				FClassParent = TNetworkDestination.NetworkDestinationFactory.NetworkDestinationClass;
			}

			static TcpDestinationFactory()
			{
				// The static field keeps this factory's single instance; FClassParent ties it to
				// the network destination factory.
				TcpDestinationClass = new TTcpDestination.TcpDestinationFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TTcpDestination).TypeHandle);
			}

			public virtual object CreateInstance([In] TCodeSiteDestination AOwner)
			{
				return new TTcpDestination(AOwner);
			}
		}
	}

	[TUnitName("Ralrevex.CodeSiteLogging.Vcl.CodeSiteLogging")]
	public class TUdpDestination : TNetworkDestination
	{
		protected internal override void Clear()
		{
			base.Clear();
			// Runs after base.Clear, so the port ends as DEFAULT_UDP_PORT whatever the base reset
			// left.
			FPort = Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteGlobal.DEFAULT_UDP_PORT;
		}

		public TUdpDestination([In] TCodeSiteDestination AOwner) : base(AOwner)
		{
			FDestName = "UDP";
		}

		static TUdpDestination()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Ralrevex.CodeSiteLogging.Vcl.Units.CodeSiteLogging).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public class UdpDestinationFactory : TNetworkDestination.NetworkDestinationFactory
		{
			public UdpDestinationFactory()
			{
				FInstanceTypeHandle = typeof(TUdpDestination).TypeHandle;
				FClassParent = TNetworkDestination.NetworkDestinationFactory.NetworkDestinationClass;
			}

			static UdpDestinationFactory()
			{
				UdpDestinationClass = new TUdpDestination.UdpDestinationFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TUdpDestination).TypeHandle);
			}

			public virtual object CreateInstance([In] TCodeSiteDestination AOwner)
			{
				return new TUdpDestination(AOwner);
			}
		}
	}
}
