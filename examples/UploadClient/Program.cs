/*
 * Example client of the A2 server. "send" uploads a file in blocks with SendFileBlock through the
 * service proxy (CoEvmeria_A2_Service) over the client channel, then calls PostFile, printing each
 * result. "keys" and "encrypt" make a key pair and an encrypted upload in the A2Security
 * stand-in's format.
 *   UploadClient send <host> <port> <token> <file> <practiceCode> [blockSize]
 *   UploadClient keys <privateKeyFile> <publicKeyFile>
 *   UploadClient encrypt <publicKeyFile> <plainFile> <uploadFile>
 */
using System;
using System.IO;
using A2SecurityLib;
using Evmeria.A2.Server;
using RemObjects.SDK;
using RemObjects.SDK.Types;

namespace UploadClient
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length >= 6 && args[0] == "send")
				return Send(args[1], int.Parse(args[2]), args[3], args[4], args[5], args.Length > 6 ? int.Parse(args[6]) : 32768);
			if (args.Length == 3 && args[0] == "keys")
			{
				A2SecurityClass.CreateKeyPair(args[1], args[2]);
				return 0;
			}
			if (args.Length == 4 && args[0] == "encrypt")
			{
				A2SecurityClass.Encrypt(args[2], args[3], args[1]);
				return 0;
			}
			Console.Error.WriteLine("usage: UploadClient send <host> <port> <token> <file> <practiceCode> [blockSize]");
			Console.Error.WriteLine("       UploadClient keys <privateKeyFile> <publicKeyFile>");
			Console.Error.WriteLine("       UploadClient encrypt <publicKeyFile> <plainFile> <uploadFile>");
			return 2;
		}

		private static int Send(string host, int port, string token, string file, string practiceCode, int blockSize)
		{
			IEvmeria_A2_Service service = CoEvmeria_A2_Service.Create(new BinaryMessage(), new TcpClientChannel(host, port));
			string fileId = Guid.NewGuid().ToString("B");
			Result_SendFileBlock blockResult;
			string errMsg;
			using (FileStream input = File.OpenRead(file))
			{
				byte[] block = new byte[blockSize];
				int startByte = 0;
				int count;
				while ((count = input.Read(block, 0, blockSize)) > 0)
				{
					Binary buffer = new Binary();
					buffer.Write(block, 0, count);
					service.SendFileBlock(token, fileId, startByte, count, buffer, out blockResult, out errMsg);
					Console.WriteLine("SendFileBlock {0} bytes {1} to {2}: {3} {4}", fileId, startByte, startByte + count, blockResult, errMsg);
					if (blockResult != Result_SendFileBlock.res_sfbSuccess)
						return 1;
					startByte += count;
				}
			}
			Result_PostFile postResult;
			service.PostFile(token, fileId, practiceCode, Path.GetFileName(file), DateTime.Now, out postResult, out errMsg);
			Console.WriteLine("PostFile {0} as {1}: {2} {3}", fileId, Path.GetFileName(file), postResult, errMsg);
			return postResult == Result_PostFile.res_pfSuccess ? 0 : 1;
		}
	}
}
