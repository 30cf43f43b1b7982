/*
 * Event data that carries a CodeSiteMsgData and, through CancelEventArgs, lets a handler cancel
 * the send.
 */
using System.ComponentModel;

namespace Ralrevex.CodeSiteLogging
{
	/// <summary>
	/// Summary description for CodeSiteSendingEventArgs.
	/// </summary>
	public class CodeSiteSendingEventArgs : CancelEventArgs
	{
		private CodeSiteMsgData fMsgData;

		public CodeSiteMsgData MsgData
		{
			get{ return this.fMsgData; }
			set{ this.fMsgData = value; }
		}
	}
}
