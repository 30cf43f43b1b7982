/*
 * Runs a single background thread that loops forever. Each pass deletes upload files not written
 * within the upload expiry, then any file under the store folder older than the store expiry, then
 * sleeps. The instance and its thread are created in static fields when the class is first used. A
 * Thread can be started only once, so StartWork works once per process, and StopWork ends the loop
 * by aborting the thread.
 */
using System;
using System.IO;
using System.Threading;

using Evmeria.A2.Information;

namespace Evmeria.A2.Server
{
  /// <summary>
  /// A2Housekeeper
  /// </summary>
  public class A2Housekeeper
  {
    private static A2Housekeeper housekeeper = new A2Housekeeper();
    private static Thread housekeepingThread = new Thread(housekeeper.DoWork);

    /// <summary>
    /// StartWork
    /// </summary>
    public static void StartWork()
    {
      housekeepingThread.Priority = ThreadPriority.BelowNormal;
      housekeepingThread.Name = "Housekeeping";
      housekeepingThread.Start();
    }

    /// <summary>
    /// StopWork
    /// </summary>
    public static void StopWork()
    {
      housekeepingThread.Abort();
    }

    /// <summary>
    /// DoWork
    /// </summary>
    public void DoWork()
    {
      while (true)
      {
        // A failed pass (a missing folder, a locked file) is logged, and the next pass tries again.
        try
        {
          ClearUploadFolder();
          ClearStoreFolder();
        }
        catch (Exception X)
        {
          Logging.LogError(X, ToString());
        }
        Thread.Sleep(SleepDuration);
      }
    }

    private void ClearUploadFolder()
    {
      DirectoryInfo di = new DirectoryInfo(UploadFolderPath);
      FileInfo[] fileInfos = di.GetFiles();
      TimeSpan expireOffset = ExpiryDuration;
      DateTime now = DateTime.Now;
      foreach (FileInfo fileInfo in fileInfos)
      {
        DateTime lastWriteTime = fileInfo.LastWriteTime;
        // A file is deleted once its last write time plus the expiry is earlier than now: with the
        // default 1440 minutes, a file last written 25 hours ago goes and one written 23 hours ago
        // stays. Every block written resets this clock.
        if (lastWriteTime.Add(expireOffset).CompareTo(now) < 0)
          fileInfo.Delete();
      }
    }

    private void ClearStoreFolder()
    {
      DirectoryInfo di = new DirectoryInfo(StoreFolderPath);
      // Every subfolder is searched, and only files are deleted, so the dated store folders remain
      // even when emptied.
      FileInfo[] fileInfos = di.GetFiles("*.*", SearchOption.AllDirectories);
      TimeSpan expireOffset = StoreExpiryDuration;
      DateTime now = DateTime.Now;
      foreach (FileInfo fileInfo in fileInfos)
      {
        DateTime lastWriteTime = fileInfo.LastWriteTime;
        if (lastWriteTime.Add(expireOffset).CompareTo(now) < 0)
          fileInfo.Delete();
      }
    }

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

    private TimeSpan SleepDuration
    {
      get
      {
        // Sleep and upload expiry are read in minutes, and the settings are read again on every
        // pass of the loop.
        int minutes = Configuration.GetAppSettingAsInt("SleepDuration", 60);
        return new TimeSpan(0, minutes, 0);
      }
    }

    private TimeSpan ExpiryDuration
    {
      get
      {
        int minutes = Configuration.GetAppSettingAsInt("ExpiryDuration", 1440);
        return new TimeSpan(0, minutes, 0);
      }
    }

    private TimeSpan StoreExpiryDuration
    {
      get
      {
        int days = Configuration.GetAppSettingAsInt("StoreExpiryDuration", 60);
        // Store expiry is counted in days, unlike the two minute-based settings above.
        return new TimeSpan(days, 0, 0, 0);
      }
    }
  }
}
