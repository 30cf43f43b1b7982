/*
 * The start of the A2 server: Main runs A2Service as the service "Evmeria A2 Server" (under Mono
 * through mono-service). OnStart opens the server channel on the port the ServerPort setting names
 * and starts the housekeeper; OnStop closes the channel and stops the housekeeper.
 */
using System.ServiceProcess;

using Evmeria.A2.Information;

using RemObjects.SDK.Server;

namespace Evmeria.A2.Server
{
	public class A2Service : ServiceBase
	{
		private TcpServerChannel serverChannel;

		public A2Service()
		{
			ServiceName = Logging.ServiceName;
		}

		public static void Main()
		{
			ServiceBase.Run(new A2Service());
		}

		protected override void OnStart(string[] args)
		{
			serverChannel = new TcpServerChannel(Configuration.GetAppSettingAsInt("ServerPort", 8095));
			serverChannel.Activate();
			A2Housekeeper.StartWork();
		}

		protected override void OnStop()
		{
			serverChannel.Deactivate();
			A2Housekeeper.StopWork();
		}
	}
}
