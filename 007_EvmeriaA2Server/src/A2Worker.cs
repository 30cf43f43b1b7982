/*
 * Receives uploads in blocks and decrypts each finished upload into the store. SendFileBlock
 * writes every block into a file in the upload folder named after the file id: a block at offset
 * zero starts that file afresh, and later blocks write from their offset. PostFile then checks
 * that upload file, builds a dated store path and runs the decryptor on it, on a new thread once
 * the file reaches the size threshold. Both methods check the shared token first and turn every
 * failure into a result code, rethrowing to the client only when the security setting allows it.
 */
using System;
using System.IO;

using Evmeria.A2.Information;
using Evmeria.A2.Decryptor;

using RemObjects.SDK.Types;

namespace Evmeria.A2.Server
{
	class A2Worker
	{
		public virtual void SendFileBlock(string token, string fileId, int startByte, int blockSize, Binary buffer, out Result_SendFileBlock result, out string errMsg)
		{
			// Result starts as failure so the finally block always logs a defined value and any
			// path that never sets it still reports failure.
			result = Result_SendFileBlock.res_sfbFailure;
			errMsg = String.Empty;
			Logging.LogEnterMethod("A2Worker.SendFileBlock", ToString());
			try
			{
				// The token is masked so it never reaches the log; the other arguments are logged
				// as given.
				Logging.LogVariable("token", "********");
				Logging.LogVariable("fileId", fileId);
				Logging.LogVariable("startByte", startByte);
				Logging.LogVariable("blockSize", blockSize);
				try
				{
					if (Security.TokenValid(token))
					{
						if (fileId == null)
							throw new ArgumentNullException("fileId");
						// Because the id becomes a file name under the upload folder, it must be a
						// bracketed GUID: 32 hex digits, four hyphens and two enclosing brackets
						// make 38 characters, and the parse below rejects anything else of that
						// length.
						if (fileId.Length != 38)
							throw new ArgumentException("Invalid length", "fileId");
						try
						{
							// The parsed value is discarded; the constructor runs only for its
							// exceptions, which are rewrapped as ArgumentException so they fall to
							// the general catch below.
							Guid g = new Guid(fileId);
						}
						catch (FormatException f)
						{
							throw new ArgumentException("Not a GUID", "fileId", f);
						}
						catch (OverflowException f)
						{
							throw new ArgumentException("Not a GUID", "fileId", f);
						}
						// blockSize is only validated and logged, and the number of bytes written
						// comes from the buffer itself.
						if (startByte < 0)
							throw new ArgumentOutOfRangeException("startByte");
						if (blockSize <= 0)
							throw new ArgumentOutOfRangeException("blockSize");
						if (buffer == null)
							throw new ArgumentNullException("buffer");

						DirectoryInfo uploadFolder = new DirectoryInfo(UploadFolderPath);
						FileInfo uploadFile = new FileInfo(UploadFolderPath + "\\" + fileId);
						if (!uploadFolder.Exists)
							uploadFolder.Create();

						FileStream writer = null;
						try
						{
							// A continuing block must start within or at the end of the data
							// already received: with 1000 bytes stored, startByte 1000 appends and
							// 500 overwrites from byte 500, while 1001 would leave a gap and is
							// rejected as an invalid block.
							if (startByte > 0)
							{
								if (!uploadFile.Exists)
									throw new FileNotFoundException("Upload file not found [" + uploadFile.FullName + "]");
								if (uploadFile.Length < startByte)
									throw new InvalidBlockException(uploadFile.Name);
								// OpenWrite keeps the existing content, so with 1000 bytes stored,
								// a 200-byte block at 500 leaves bytes 700 to 999 in place.
								writer = File.OpenWrite(uploadFile.FullName);
								writer.Seek(startByte, SeekOrigin.Begin);
							}
							else
							{
								// A block at offset zero always restarts the upload, discarding
								// any earlier partial file with the same id.
								if (uploadFile.Exists)
									uploadFile.Delete();
								writer = uploadFile.Create();
							}

							buffer.SaveToStream(writer);
						}
						finally
						{
							// Closing in finally releases the file handle even when the write
							// throws, so the next block for this id can open the file.
							if (writer != null)
								writer.Close();
						}

						// Optional pause from the ResponseDelay setting, zero by default, taken
						// only after a successful write.
						System.Threading.Thread.Sleep(Configuration.GetAppSettingAsInt("ResponseDelay", 0));
						Logging.LogInformation(String.Format("Received file {0} block {1} to {2}", fileId, Convert.ToString(startByte), Convert.ToString(startByte + blockSize)), ToString());
						result = Result_SendFileBlock.res_sfbSuccess;
						errMsg = String.Empty;
					}
					else
					{
						throw new InvalidTokenException(token);
					}
				}
				catch (InvalidTokenException ieX)
				{
					// Only the presented token is audited; with marshalling off, the client gets a
					// failure code and an empty message.
					Logging.LogFailureAudit(token, ToString());
					result = Result_SendFileBlock.res_sfbFailure;
					errMsg = String.Empty;
					if (Security.MarshalExceptionsToClient)
						throw ieX;
				}
				catch (FileNotFoundException fnX)
				{
					fnX.Source = String.Format("{0} (fileId {1})", GetType().Name, fileId);
					Logging.LogError(fnX, ToString());
					// A missing upload file for a non-zero offset is reported as an invalid block,
					// the same as an out-of-range offset.
					result = Result_SendFileBlock.res_sfbInvalidBlock;
					errMsg = String.Empty;
					if (Security.MarshalExceptionsToClient)
						throw fnX;
				}
				catch (InvalidBlockException bX)
				{
					bX.Source = String.Format("{0} (fileId {1})", GetType().Name, fileId);
					Logging.LogError(bX, ToString());
					result = Result_SendFileBlock.res_sfbInvalidBlock;
					errMsg = String.Empty;
					if (Security.MarshalExceptionsToClient)
						throw bX;
				}
				catch (Exception X)
				{
					// Tagging Source with the file id lets the logged error be traced to one
					// upload.
					X.Source = String.Format("{0} (fileId {1})", GetType().Name, fileId);
					Logging.LogError(X, ToString());
					result = Result_SendFileBlock.res_sfbFailure;
					if (Security.MarshalExceptionsToClient)
					{
						// The exception text goes back in errMsg only when marshalling is on, and
						// then the exception is also rethrown.
						errMsg = X.Message;
						throw X;
					}
					errMsg = String.Empty;
				}
			}
			finally
			{
				Logging.LogVariable("result", result.ToString());
				Logging.LogVariable("errMsg", errMsg);
				Logging.LogExitMethod("A2Worker.SendFileBlock", ToString());
			}
		}

		object storeFileNameLock = new object();

		private void Copy(Stream input, Stream output)
		{
			int blockSize = 32768;
			int totalBytes = 0;
			input.Seek(0, SeekOrigin.Begin);
			output.Seek(0, SeekOrigin.Begin);
			while (totalBytes < input.Length)
			{
				Binary buffer = new Binary();
				try
				{
					input.Seek(totalBytes, SeekOrigin.Begin);
					if (totalBytes + blockSize < input.Length)
						buffer.LoadFromStream(input, blockSize);
					else
						buffer.LoadFromStream(input);
					buffer.SaveToStream(output);
				}
				finally
				{
					buffer.Close();
				}
				totalBytes += blockSize;
			}
		}

		public virtual void PostFile(string token, string fileId, string practiceCode, string fileName, DateTime timeStamp, out Result_PostFile result, out string errMsg)
		{
			result = Result_PostFile.res_pfFailure;
			errMsg = String.Empty;
			Logging.LogEnterMethod("A2Worker.PostFile", ToString());
			try
			{
				// One Utilities instance supplies both the store file name and the private key
				// handed to the decryptor.
				Utilities utilities = new Utilities();

				Logging.LogVariable("token", "********");
				Logging.LogVariable("fileId", fileId);
				Logging.LogVariable("practiceCode", practiceCode);
				Logging.LogVariable("fileName", fileName);
				Logging.LogVariable("timeStamp", timeStamp);
				try
				{
					if (Security.TokenValid(token))
					{
						if (fileId == null)
							throw new ArgumentNullException("fileId");
						// Same id checks as SendFileBlock, since the id names the upload file to
						// read.
						if (fileId.Length != 38)
							throw new ArgumentException("Invalid length", "fileId");
						try
						{
							Guid g = new Guid(fileId);
						}
						catch (FormatException f)
						{
							throw new ArgumentException("Not a GUID", "fileId", f);
						}
						catch (OverflowException f)
						{
							throw new ArgumentException("Not a GUID", "fileId", f);
						}

						FileInfo uploadFile = new FileInfo(UploadFolderPath + "\\" + fileId);
						// The upload must already exist from earlier SendFileBlock calls, and its
						// length at this moment decides which decryption path is taken.
						if (!uploadFile.Exists)
							throw new FileNotFoundException("Upload file not found", uploadFile.FullName);

						DirectoryInfo storeFolder = new DirectoryInfo(StoreFolderPath);
						// The subfolder comes from the caller's timeStamp without zero padding:
						// with the default format, month 3 and day 2 give year\3\2 under the store
						// folder.
						FileInfo storeFile = new FileInfo(utilities.GetStoreFileName(GetStoreSubFolderPath(timeStamp), practiceCode, fileName));
						// The resolved store file must sit under the store folder, so a name that
						// resolves outside it, for example through parent-folder steps, is
						// rejected.
						if (!IsInsideFolder(storeFolder, storeFile))
							throw new ArgumentException("Store file name outside store folder", "fileName");

						//  If file to large, fork a thread and decrypt and return immediately.
						if (uploadFile.Length < DecryptSizeThreshold)
						{
							// Below the threshold the decryption runs on this thread, so any
							// exception it throws reaches the catch blocks below.
							A2Decryptor decryptor = new A2Decryptor(uploadFile, storeFile, utilities.PrivateKey, practiceCode, UseDailyLog);
							decryptor.Decrypt();
							result = Result_PostFile.res_pfSuccess;
							errMsg = String.Empty;
						}
						else
						{
							string msg = String.Format("Length of file {0} greater than DecryptSizeThreshold [{1}] so decrypting to {2} asynchronously.", uploadFile.FullName, DecryptSizeThreshold.ToString(), storeFile.FullName);
							Logging.LogWarning(msg, ToString());
							A2Decryptor decryptor = new A2Decryptor(uploadFile, storeFile, utilities.PrivateKey, practiceCode, UseDailyLog);
							// Success is returned as soon as the thread starts, so later
							// decryption errors are not seen here but logged on that thread; errMsg
							// carries the warning, and a success with a non-empty message means
							// decryption was still running.
							System.Threading.Thread thread = new System.Threading.Thread(() =>
							{
								try { decryptor.Decrypt(); }
								catch (Exception dX) { Logging.LogError(dX, ToString()); }
							});
							thread.Start();
							result = Result_PostFile.res_pfSuccess;
							errMsg = msg;
						}
					}
					else
					{
						throw new InvalidTokenException(token);
					}
				}
				catch (InvalidTokenException ieX)
				{
					ieX.Source = String.Format("{0} (practiceCode {1})(fileId {2})", GetType().Name, practiceCode, fileId);
					Logging.LogFailureAudit(token, ToString());
					result = Result_PostFile.res_pfFailure;
					errMsg = String.Empty;
					if (Security.MarshalExceptionsToClient)
						throw ieX;
				}
				catch (Exception X)
				{
					X.Source = String.Format("{0} (practiceCode {1})(fileId {2})", GetType().Name, practiceCode, fileId);
					Logging.LogError(X, ToString());
					result = Result_PostFile.res_pfFailure;
					if (Security.MarshalExceptionsToClient)
					{
						errMsg = X.Message;
						throw X;
					}
					errMsg = String.Empty;
				}
			}
			finally
			{
				Logging.LogVariable("result", result.ToString());
				Logging.LogVariable("errMsg", errMsg);
				Logging.LogExitMethod("A2Worker.PostFile", ToString());
			}
		}

		private static bool IsInsideFolder(DirectoryInfo folder, FileInfo file)
		{
			// Appending a separator stops a sibling folder with the same prefix from matching:
			// C:\A2\StoreX\f passes a plain prefix test against C:\A2\Store but fails against
			// C:\A2\Store\. The comparison ignores case.
			string basePath = folder.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return file.FullName.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		private bool UseDailyLog
		{
			get
			{
				return Configuration.GetAppSettingAsBool("UseDailyLog", false);
			}
		}

		private string GetDailyLogFileName
		{
			get
			{
				// Create datestamp
				DateTime now = DateTime.Now;
				string yr = now.Year.ToString();
				string month = now.Month.ToString();
				string day = now.Day.ToString();
				//
				string logFolderPath = Configuration.GetAppSettingAsString("LogFolderPath", @"C:\A2\Logs");
				// Return logfile name
				return String.Format(@"{0}\{1}_{2}_{3}.log", logFolderPath, yr, month, day);
			}
		}

		/// <summary>
		/// The housekeeper reads the same setting key with the same default, so the two must stay
		/// in step for expired uploads to be found.
		/// </summary>
		private string UploadFolderPath
		{
			get
			{
				return Configuration.GetAppSettingAsString("UploadFolderPath", @"C:\A2\Upload");
			}
		}

		private string StoreFolderPath
		{
			get
			{
				return Configuration.GetAppSettingAsString("StoreFolderPath", @"C:\A2\Store");
			}
		}

		/// <summary>
		/// GetStoreSubFolderPath
		/// </summary>
		private string GetStoreSubFolderPath(DateTime timeStamp)
		{
			DirectoryInfo fd = new DirectoryInfo(StoreFolderPath);
			if (!fd.Exists)
				fd.Create();
			string year = timeStamp.Year.ToString();
			string monthOfYear = timeStamp.Month.ToString();
			string dayOfMonth = timeStamp.Day.ToString();
			// CreateSubdirectory creates every missing level and returns the existing folder if
			// there is one, so repeated posts for one day share a folder.
			DirectoryInfo storeSubFolder = fd.CreateSubdirectory(String.Format(StoreSubFolderFormat, year, monthOfYear, dayOfMonth));
			return storeSubFolder.FullName;
		}

		private string StoreSubFolderFormat
		{
			get
			{
				return Configuration.GetAppSettingAsString("StoreSubFolderFormat", @"{0}\{1}\{2}");
			}
		}

		/// <summary>
		/// The threshold is compared with the upload length in bytes; an upload of exactly 2097152
		/// bytes or more is decrypted in the background.
		/// </summary>
		private int DecryptSizeThreshold
		{
			get
			{
				return Configuration.GetAppSettingAsInt("DecryptSizeThreshold", 2097152);
			}
		}
	}
}
