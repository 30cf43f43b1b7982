/*
 * Stand-in for the remoting framework's server side (namespaces RemObjects.SDK.Server and
 * RemObjects.SDK.Server.ClassFactories), written from 007's service, invoker and start only.
 *
 * TcpServerChannel listens on a loopback TCP port. Each connection carries one request frame
 * (see Message.cs): the channel finds the class whose Service attribute has the request's
 * interface name among the loaded assemblies, creates an instance for the call, runs the static
 * Invoke_<method> of the attribute's invoker class, disposes the instance and sends the response
 * frame back. A failure is sent back as an exception response.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace RemObjects.SDK.Server
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ServiceAttribute : Attribute
	{
		/// <summary>The interface name that requests use.</summary>
		public string Name { get; set; }
		/// <summary>The class holding the static Invoke_&lt;method&gt; members.</summary>
		public Type InvokerClass { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class InvokerAttribute : Attribute { }

	public abstract class Invoker
	{
		protected Invoker() { }
	}

	/// <summary>Base of service classes; the channel disposes each instance after its call.</summary>
	public class Service : Component, IROService { }

	public class TcpServerChannel : IServerChannelInfo
	{
		private TcpListener fListener;

		/// <summary>The port to listen on; 0 picks a free one, which Activate writes back here.</summary>
		public int Port { get; private set; }

		public TcpServerChannel(int aPort)
		{
			Port = aPort;
		}

		public void Activate()
		{
			fListener = new TcpListener(IPAddress.Loopback, Port);
			fListener.Start();
			Port = ((IPEndPoint)fListener.LocalEndpoint).Port;
			Thread thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Name = "TcpServerChannel " + Port;
			thread.Start(fListener);
		}

		public void Deactivate()
		{
			if (fListener != null)
				fListener.Stop();
			fListener = null;
		}

		private void Listen(object aListener)
		{
			TcpListener listener = (TcpListener)aListener;
			try
			{
				while (true)
					ThreadPool.QueueUserWorkItem(Serve, listener.AcceptTcpClient());
			}
			catch (SocketException) { }       // Deactivate stopped the listener
			catch (ObjectDisposedException) { }
		}

		private void Serve(object aClient)
		{
			try
			{
				using (TcpClient client = (TcpClient)aClient)
				using (NetworkStream stream = client.GetStream())
				{
					BinaryMessage message = new BinaryMessage();
					message.Load(Frame.Read(stream));
					Dispatch(message);
					Frame.Write(stream, message.Data);
				}
			}
			catch (Exception ex)
			{
				// The connection broke: the client sees that as its own error.
				Console.Error.WriteLine("TcpServerChannel: " + ex.Message);
			}
		}

		/// <summary>Runs the request in aMessage and leaves the response (or exception) in it.</summary>
		public void Dispatch(IMessage aMessage)
		{
			try
			{
				Type serviceType = FindService(aMessage.InterfaceName);
				ServiceAttribute attribute = (ServiceAttribute)serviceType.GetCustomAttributes(typeof(ServiceAttribute), false)[0];
				MethodInfo invoke = attribute.InvokerClass.GetMethod("Invoke_" + aMessage.MessageName, BindingFlags.Public | BindingFlags.Static);
				if (invoke == null)
					throw new MissingMethodException(attribute.InvokerClass.FullName, "Invoke_" + aMessage.MessageName);
				IROService instance = (IROService)Activator.CreateInstance(serviceType);
				try
				{
					invoke.Invoke(null, new object[] { instance, aMessage, this, null });
				}
				catch (TargetInvocationException ex)
				{
					throw ex.InnerException;
				}
				finally
				{
					IDisposable disposable = instance as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
			}
			catch (Exception ex)
			{
				aMessage.InitializeExceptionMessage(this, ex);
			}
		}

		private static Type FindService(string aName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException ex) { types = ex.Types; }
				foreach (Type type in types)
				{
					if (type == null)
						continue;
					foreach (ServiceAttribute attribute in type.GetCustomAttributes(typeof(ServiceAttribute), false))
						if (attribute.Name == aName)
							return type;
				}
			}
			throw new InvalidOperationException("No service named " + aName);
		}
	}
}

namespace RemObjects.SDK.Server.ClassFactories
{
	/// <summary>One service instance per call (what TcpServerChannel does).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class StandardClassFactoryAttribute : Attribute { }
}
