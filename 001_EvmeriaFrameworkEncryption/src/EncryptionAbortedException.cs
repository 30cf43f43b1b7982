/*
 * Thrown when an event subscriber stops a run; it carries no extra data.
 */
using System;

namespace Evmeria.Framework.Encryption
{
	public class EncryptionAbortedException : Exception
	{
		#region Constructor

		public EncryptionAbortedException() : base()
                {}

		#endregion Constructor

        
	}
}
