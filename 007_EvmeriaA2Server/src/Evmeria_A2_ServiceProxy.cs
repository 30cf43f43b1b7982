/*
 * Client-side counterpart of the invoker. The proxy implements the service interface by writing
 * each argument into a request message under the names the invoker reads, then dispatching it over
 * the client channel. It then reads result and errMsg back from the reply. The factory returns the
 * proxy typed as the interface, which the server-side service class also implements. A signature
 * change must therefore be made in the interface, proxy, service and invoker together.
 */
using System;

using RemObjects.SDK;
using RemObjects;
using RemObjects.SDK.Types;

namespace Evmeria.A2.Server
{
	public class Evmeria_A2_Service_Proxy : Proxy, IEvmeria_A2_Service
	{
		public Evmeria_A2_Service_Proxy(IMessage aMessage, IClientChannel aClientChannel) : base(aMessage, aClientChannel) { }

		public Evmeria_A2_Service_Proxy(IRemoteService aRemoteService) : base(aRemoteService) { }

		protected override string __GetInterfaceName()
		{
			// This name is written into every request as the interface name, so it must equal the
			// Name in the server's Service attribute.
			return "Evmeria_A2_Service";
		}

		public virtual void SendFileBlock(string token, string fileId, Int32 startByte, Int32 blockSize, Binary buffer, out Result_SendFileBlock result, out string errMsg)
		{
			__Message.InitializeRequestMessage(__ClientChannel, "Evmeria_A2_Library", __GetInterfaceName(), "SendFileBlock");
			__Message.WriteAnsiString("token", token);
			__Message.WriteAnsiString("fileId", fileId);
			__Message.WriteInt32("startByte", startByte);
			__Message.WriteInt32("blockSize", blockSize);
			__Message.Write("buffer", buffer, typeof(Binary), StreamingFormat.Default);
			__Message.FinalizeMessage();
			// After Dispatch the same message holds the reply, so the outputs are read from it
			// directly and Clear then empties it for the next call.
			__ClientChannel.Dispatch(__Message);
			result = (Result_SendFileBlock)__Message.Read("result", typeof(Result_SendFileBlock), StreamingFormat.Default);
			errMsg = __Message.ReadAnsiString("errMsg");
			__Message.Clear();
		}

		public virtual void PostFile(string token, string fileId, string practiceCode, string fileName, DateTime timeStamp, out Result_PostFile result, out string errMsg)
		{
			__Message.InitializeRequestMessage(__ClientChannel, "Evmeria_A2_Library", __GetInterfaceName(), "PostFile");
			__Message.WriteAnsiString("token", token);
			__Message.WriteAnsiString("fileId", fileId);
			__Message.WriteAnsiString("practiceCode", practiceCode);
			__Message.WriteAnsiString("fileName", fileName);
			__Message.WriteDateTime("timeStamp", timeStamp);
			__Message.FinalizeMessage();
			__ClientChannel.Dispatch(__Message);
			// The reply fields are read in the order the invoker writes them: result first, then
			// errMsg.
			result = (Result_PostFile)__Message.Read("result", typeof(Result_PostFile), StreamingFormat.Default);
			errMsg = __Message.ReadAnsiString("errMsg");
			__Message.Clear();
		}
	}

	public class CoEvmeria_A2_Service
	{
		public static IEvmeria_A2_Service Create(IMessage aMessage, IClientChannel aClientChannel)
		{
			return new Evmeria_A2_Service_Proxy(aMessage, aClientChannel);
		}

		public static IEvmeria_A2_Service Create(IRemoteService aRemoteService)
		{
			return new Evmeria_A2_Service_Proxy(aRemoteService);
		}
	}

	public interface IEvmeria_A2_Service : IROService
	{
		/// <summary>
		/// Offsets are 32-bit, so a block cannot start beyond 2147483647 bytes.
		/// </summary>
		void SendFileBlock(string token, string fileId, Int32 startByte, Int32 blockSize, Binary buffer, out Result_SendFileBlock result, out string errMsg);
		void PostFile(string token, string fileId, string practiceCode, string fileName, DateTime timeStamp, out Result_PostFile result, out string errMsg);
	}
}
