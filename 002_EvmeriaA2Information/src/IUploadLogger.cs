/*
 * Contract for recording one uploaded file's name, size and practice code.
 */
namespace Evmeria.A2.Information
{
	public interface IUploadLogger
	{
		void LogUpload(string fileName, long fileLength, string practiceCode);
	}
}
