/*
 * Moves one uploaded file into the store. When the Decrypt setting is on (the default) it decrypts
 * through the COM security class; otherwise it does a plain File.Move. Success means the store
 * file exists and the security class reported no error. Only then is the upload deleted and, if
 * requested, recorded by a daily logger and a relay logger, each created by reflection from an
 * assembly-qualified class name in configuration. On failure the upload stays in place, the error
 * is logged and eEvent subscribers are told.
 */
using System;
using System.IO;
using System.Reflection;
using Evmeria.A2.Information;

namespace Evmeria.A2.Decryptor
{
    // Define a delegate for notifications
    public delegate void DecryptorNotificationHandler(string info);

    /// <summary>
    /// Takes an incoming list of files and decrypts them with a given algorithm.
    /// </summary>
    public class A2Decryptor
    {
        /// <summary>
        /// Class name before the comma, assembly after it; used when the configured daily logger
        /// cannot be created or fails while logging.
        /// </summary>
        const string cDefaultUploadLoggerClass = "Evmeria.A2.Information.FileDailyLog, Evmeria.A2.Information";

        private FileInfo mUploadFile;
        private FileInfo mStoreFile;
        private string mPrivateKey;
        private string mPracticeCode;
        private bool mLogUpload;

        /// <summary>
        /// Raised only on failure, that is when no store file results or the security class reports
        /// an error; with no subscribers the failure is only logged.
        /// </summary>
        public event DecryptorNotificationHandler eEvent;

        /// <summary>
        /// Ctor - takes an uploaded file, decrypts it and places it in a store.
        /// </summary>
        /// <param name="uploadFile"></param>
        /// <param name="storeFile"></param>
        /// <param name="privateKey"></param>
        /// <param name="logUpload">True will raise an event which will cause logging to run.</param>
        public A2Decryptor(FileInfo uploadFile, FileInfo storeFile, string privateKey, string practiceCode, bool logUpload)
        {
            Logging.LogEnterMethod("Entering A2Decrypter Construct", ToString());

			//--Validate the preconditions, so as to fail early.
			if (uploadFile == null) throw new ArgumentNullException("uploadFile");
			if (storeFile == null) throw new ArgumentNullException("storeFile");
			if (privateKey == null) throw new ArgumentNullException("privateKey");
			if (practiceCode == null) throw new ArgumentNullException("practiceCode");

			Logging.LogInformation(String.Format("A2Decryptor preconditions have been met for " +
							 "uploadFile: {0}", uploadFile.FullName), ToString());
			//--- Assign the construction values
			this.mUploadFile = uploadFile;
			this.mStoreFile = storeFile;
			this.mPrivateKey = privateKey;
            this.mPracticeCode = practiceCode;
            // When false, a successful Decrypt still deletes the upload but writes no daily or
            // relay log entry.
            this.mLogUpload = logUpload;
        }

        /// <summary>
        /// Decrypts the incoming file and places it in the store location
        /// </summary>
        public void Decrypt()
        {
            Logging.LogInformation(string.Format("Decrypting file {0} to {1}",
                mUploadFile.FullName,
                mStoreFile.FullName), ToString());

            // Create the decryptor, and call the decrypt method to decrypt the current file.
            string LastError = string.Empty;
            // The setting defaults to true when absent. On the move path LastError stays empty, so
            // success there rests only on the store file existing.
            if (Configuration.GetAppSettingAsBool("Decrypt", true))
            {
                Logging.LogInformation( "The Decrypt flag has been set to true.\r\nAbout to decrypt and move the file." , ToString());

                A2SecurityLib.A2SecurityClass A2Security = new A2SecurityLib.A2SecurityClass();
                Logging.LogInformation("Created A2SecurityClass created", ToString());

                // The security class reports failure through its LastError property, not by
                // exception, so that property is read straight after this call.
                A2Security.Decrypt(mUploadFile.FullName, mStoreFile.FullName, mPrivateKey);
                Logging.LogInformation("Created A2SecurityClass.Decrypt Called." , ToString());

                LastError = A2Security.LastError;
                Logging.LogInformation("Finished with A2SecurityClass.Decrypt.", ToString());
            }
            else
            {
                Logging.LogInformation("The Decrypt flag has been set to false.\r\nMoving file to store location without decryption", ToString());

                // File.Move throws if the store file already exists; any exception here leaves
                // Decrypt before the upload is deleted and without raising eEvent.
                File.Move(mUploadFile.FullName, mStoreFile.FullName);
            }
            //--- If the store file exists and the errorInfo string is empty, then all's well, so finish up (delete old file).
            if (mStoreFile.Exists && (LastError == null || LastError == String.Empty))
            {
                Logging.LogSuccessAudit(String.Format(
                    "LastError was empty and the mStoreFile exists.\r\nAbout to delete the upload file: {0}",
                    mUploadFile.FullName), ToString());

                // The upload is deleted before logging runs, so later logging failures leave only
                // the store file.
                File.Delete(mUploadFile.FullName);
                //Mark processed

                #region

                if (mLogUpload)
                {
                    // Creating the configured logger sits outside the try, so an exception from
                    // loading its class leaves Decrypt.
                    IUploadLogger dailyLogger = GetUploadLogger();
                    try
                    {
                        dailyLogger.LogUpload(mStoreFile.FullName, mStoreFile.Length, mPracticeCode);
                    }
                    catch (Exception ex)
                    {
                        // If LogUpload fails, the entry is written again through the default
                        // FileDailyLog class; an exception from that second attempt is not caught.
                        Logging.LogError(ex, ToString());
                        Logging.LogWarning("Using default DailyLogImplementationClass", ToString());
                        dailyLogger = GetDefaultUploadLogger();
                        dailyLogger.LogUpload(mStoreFile.FullName, mStoreFile.Length, mPracticeCode);
                    }

                    // Relay logging is independent of the daily log. Any failure here, including
                    // loading its class, is logged and swallowed, so the file still counts as
                    // posted.
                    try
                    {
                        Logging.LogInformation(string.Format(
                                                   "About to run the Relay Logger on File: {0} - Length: {1} - PracticeCode: {2}",
                                                   mStoreFile.FullName, mStoreFile.Length, mPracticeCode),
                                               ToString());
                        IUploadLogger relayLogger = GetRelayUploadLogger();
                        relayLogger.LogUpload(mStoreFile.FullName, mStoreFile.Length, mPracticeCode);

                        Logging.LogSuccessAudit(String.Format(
                                                    "Successfull logging of file: {0} to the relay log.",
                                                    mStoreFile.FullName), ToString());
                    }
                    catch (Exception ex)
                    {
                        Logging.LogError(ex, ToString());
                    }

                }

                #endregion
                Logging.LogInformation(String.Format(
                    "Posted file {0} as {1}",
                        mUploadFile.FullName, mStoreFile.FullName), ToString());
            }
            else
            {
                //--- Return the error
                Logging.LogWarning(String.Format("The Decryption failed for File: {0}\r\n" +
                                        "With StoreFileName: {1}", mUploadFile.FullName, mStoreFile.FullName), ToString());

                // The failure branch also runs when LastError is empty but the store file is
                // missing, so an exception is logged only when there is error text.
                if (LastError != null && LastError != String.Empty)
                {
                    Logging.LogError(new Exception(LastError), ToString());
                }
                RaiseNotificationEvent(
                    String.Format("The Decryption failed for File: {0}\r\nWith StoreFileName: {1}",
                    mUploadFile.FullName, mStoreFile.FullName));
            }

            Logging.LogExitMethod("Leaving A2Decryptor Decrypt Method", ToString());
        }

        private IUploadLogger GetUploadLogger()
        {
            // tryDefault is true, so a class that loads but yields no IUploadLogger falls back to
            // the default logger.
            return GetUploadLogger(DailyLogImplementationClass, true);
        }

        private IUploadLogger GetDefaultUploadLogger()
        {
            return GetUploadLogger(cDefaultUploadLoggerClass, false);
        }

        private IUploadLogger GetRelayUploadLogger()
        {
            // No fallback for the relay logger: a class that cannot be created throws, and Decrypt
            // catches and logs it.
            return GetUploadLogger(Evmeria.A2.Information.Configuration.GetAppSettingAsString("RelayLogImplementationClass",
                                                                    "Evmeria.A2.Relay.UploadLog, Evmeria.A2.Relay"),
                                                                    false);
        }

        private IUploadLogger GetUploadLogger(string qualClassName, bool tryDefault)
        {
            // Part 0 is the class and part 1 the assembly; any further parts are ignored, and a
            // value with no comma throws IndexOutOfRangeException.
            string[] parts = qualClassName.Split(',');
            string className = parts[0];
            string assemblyName = parts[1];
            IUploadLogger uploadInstance = null;

            // create a new instance of the Instance class
            Assembly assembly = Assembly.Load(assemblyName);
            if (assembly != null)
            {
                // A type that is not found, or that does not implement IUploadLogger, leaves
                // uploadInstance null after the as cast.
                object instance = assembly.CreateInstance(className);
                uploadInstance = instance as IUploadLogger;
            }
            if (uploadInstance == null)
            {
                if (tryDefault)
                {
                    Logging.LogWarning(
                        "Unable to instantiate DailyLogImplementationClass " + qualClassName +
                        ". Using default implementation.", ToString());
                    // GetDefaultUploadLogger passes tryDefault false, so this fallback recurses
                    // only once and throws if the default cannot be created either.
                    uploadInstance = GetDefaultUploadLogger();
                }
            }
            if (uploadInstance == null)
            {
                throw new Exception("Unable to instantiate DailyLogImplementationClass " + qualClassName);
            }
            return uploadInstance;
        }

        private string DailyLogImplementationClass
        {
            get
            {
                return Configuration.GetAppSettingAsString("DailyLogImplementationClass", cDefaultUploadLoggerClass);
            }
        }

        /// <summary>
        /// Raises the notification event defined in the client dll.
        /// </summary>
        /// <param name="msg"></param>
        private void RaiseNotificationEvent(string msg)
        {
            if (eEvent != null)
                eEvent(msg);
        }
    }
}
