/*
 * Exposes two remote operations: uploading one block of a file, then posting the finished upload.
 * Each call is handed straight to a worker object created when the service instance is built. The
 * framework reaches these methods through the invoker class named in the attribute. The two enums
 * define the result codes sent back in each reply.
 */
using System;
using System.ComponentModel;

using RemObjects.SDK;
using RemObjects.SDK.Types;
using RemObjects.SDK.Server;
using RemObjects.SDK.Server.ClassFactories;

namespace Evmeria.A2.Server
{
	[Service(Name = "Evmeria_A2_Service", InvokerClass = typeof(Evmeria_A2_Service_Invoker))]
	[StandardClassFactory()]
	public class Evmeria_A2_Service : Service, IEvmeria_A2_Service
	{
		#region Internal declarations

		private Container components = null;
		private A2Worker _A2Worker;

		private void InitializeComponent()
		{
			_A2Worker = new A2Worker();
		}

		#endregion

		public Evmeria_A2_Service()
		{
			//
			// This call is required.
			//
			InitializeComponent();
		}

		protected override void Dispose(bool aDisposing)
		{
			if (aDisposing)
			{
				if (components != null)
					components.Dispose();
				_A2Worker = null;
			}
			base.Dispose(aDisposing);
		}

		public virtual void SendFileBlock(string token, string fileId, int startByte, int blockSize, Binary buffer, out Result_SendFileBlock result, out string errMsg)
		{
			_A2Worker.SendFileBlock(token, fileId, startByte, blockSize, buffer, out result, out errMsg);
		}

		public virtual void PostFile(string token, string fileId, string practiceCode, string fileName, DateTime timeStamp, out Result_PostFile result, out string errMsg)
		{
			_A2Worker.PostFile(token, fileId, practiceCode, fileName, timeStamp, out result, out errMsg);
		}
	}

	[Remotable()]
	public enum Result_SendFileBlock
	{
		/// <summary>
		/// Zero is the failure value, and the worker assigns it before doing any work, so every
		/// path that does not reach success reports failure.
		/// </summary>
		res_sfbFailure = 0,
		res_sfbSuccess = 1,
		/// <summary>
		/// Covers a start offset beyond the data already received and a missing upload file for a
		/// continuing block, so these differ from a general failure.
		/// </summary>
		res_sfbInvalidBlock = 2
	}

	[Remotable()]
	public enum Result_PostFile
	{
		res_pfFailure = 0,
		res_pfSuccess = 1
	}
}
