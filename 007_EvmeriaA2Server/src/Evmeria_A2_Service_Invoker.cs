/*
 * Server-side dispatch for the two remote operations. Each static method reads the request
 * parameters from the message by name and calls the matching method on the service instance. It
 * then writes result and errMsg into the same message as the response. Parameter names must match
 * those the proxy writes, and the disposer runs in finally whether or not the call throws.
 */
using System;

using RemObjects.SDK;
using RemObjects.SDK.Server;
using RemObjects.SDK.Types;
using RemObjects.SDK.Server.ClassFactories;

namespace Evmeria.A2.Server
{
	[Invoker()]
	public class Evmeria_A2_Service_Invoker : Invoker
	{
		public Evmeria_A2_Service_Invoker() : base() { }

		public static void Invoke_SendFileBlock(IROService __Instance, IMessage __Message, IServerChannelInfo __ServerChannelInfo, out ResponseOptions __oResponseOptions)
		{
			ObjectDisposer __objDisposer = new ObjectDisposer(2);
			try
			{
				string token = __Message.ReadAnsiString("token");
				string fileId = __Message.ReadAnsiString("fileId");
				Int32 startByte = __Message.ReadInt32("startByte");
				Int32 blockSize = __Message.ReadInt32("blockSize");
				Binary buffer = (Binary)__Message.Read("buffer", typeof(Binary), StreamingFormat.Default);
				// The received buffer is registered so it is released after the call, whether the
				// service returns or throws.
				__objDisposer.Add(buffer);
				Result_SendFileBlock result;
				string errMsg;
				((IEvmeria_A2_Service)__Instance).SendFileBlock(token, fileId, startByte, blockSize, buffer, out result, out errMsg);
				__objDisposer.Add(result);
				// The response is built only after the service returns; if the service throws,
				// nothing is written here and the exception propagates once the disposer has run.
				__Message.InitializeResponseMessage(__ServerChannelInfo, "Evmeria_A2_Library", "Evmeria_A2_Service", "SendFileBlock");
				__Message.Write("result", result, typeof(Result_SendFileBlock), StreamingFormat.Default);
				__Message.WriteAnsiString("errMsg", errMsg);
				__Message.FinalizeMessage();
				__oResponseOptions = ResponseOptions.roDefault;
			}
			finally
			{ __objDisposer.Dispose(); }
		}

		public static void Invoke_PostFile(IROService __Instance, IMessage __Message, IServerChannelInfo __ServerChannelInfo, out ResponseOptions __oResponseOptions)
		{
			ObjectDisposer __objDisposer = new ObjectDisposer(1);
			try
			{
				string token = __Message.ReadAnsiString("token");
				string fileId = __Message.ReadAnsiString("fileId");
				string practiceCode = __Message.ReadAnsiString("practiceCode");
				string fileName = __Message.ReadAnsiString("fileName");
				// timeStamp arrives as the client sent it, and it chooses the dated store folder
				// the file lands in.
				DateTime timeStamp = __Message.ReadDateTime("timeStamp");
				Result_PostFile result;
				string errMsg;
				((IEvmeria_A2_Service)__Instance).PostFile(token, fileId, practiceCode, fileName, timeStamp, out result, out errMsg);
				__objDisposer.Add(result);
				__Message.InitializeResponseMessage(__ServerChannelInfo, "Evmeria_A2_Library", "Evmeria_A2_Service", "PostFile");
				__Message.Write("result", result, typeof(Result_PostFile), StreamingFormat.Default);
				__Message.WriteAnsiString("errMsg", errMsg);
				__Message.FinalizeMessage();
				__oResponseOptions = ResponseOptions.roDefault;
			}
			finally
			{ __objDisposer.Dispose(); }
		}
	}
}
