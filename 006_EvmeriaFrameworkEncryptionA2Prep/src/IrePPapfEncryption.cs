/*
 * The COM interface of rePPapfEncryption: what the class offers its COM callers.
 */
using System.Runtime.InteropServices;

namespace Evmeria.Framework.Encryption.Interop
{
	[ComVisible(true)]
	public interface IrePPapfEncryption
	{
		void ProcessFile(string inputFileName, string outputFileName, string reportGuid);
	}
}
