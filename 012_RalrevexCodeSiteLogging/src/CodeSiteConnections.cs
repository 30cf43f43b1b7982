/*
 * Sends log messages to a dispatcher and keeps each logger's routing registered with it.
 * CodeSiteConnection holds the shared flow. SendCodeSiteMessage checks that a dispatcher is
 * reachable and gives the caller a dispatch ID. It registers the logger's current destination
 * under that ID when the destination code has changed, then sends the message tagged with the ID.
 * The two subclasses supply the transport by overriding DispatcherIsRunning and
 * SendMessageToDispatcher: one sends WM_COPYDATA to a local dispatcher window and starts the
 * dispatcher if no window is found, the other writes length-prefixed frames over TCP. Disposing
 * unregisters every registered ID before the transport closes.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace Ralrevex.CodeSiteLogging
{

	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,UnmanagedCode=true)]
public class CodeSiteConnection : IDisposable 
{
  /// <summary>
  /// Maps each dispatch ID handed out to the destination code registered under it, with -1 meaning
  /// nothing is registered yet; the synchronized wrapper lets loggers on several threads share one
  /// connection.
  /// </summary>
  private System.Collections.Hashtable fDestinationCodes = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

  public void Close()
  {
    Dispose();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this); 
  }
  
  protected virtual void Dispose(bool disposing)
  {
    // The finalizer passes false, so a subclass can use CanDisconnect to skip sending unregister
    // messages when its transport objects may already be finalized.
    if (CanDisconnect(disposing)) Disconnect(); 
  }

  ~CodeSiteConnection()
  {
    Dispose(false); 
  }

  protected virtual bool CanDisconnect(bool disposing)
  {
    return true;
  }

  internal void Disconnect()
  {
    // Only IDs whose stored code is not -1 produce a message; for the rest UnregisterDestination
    // returns false without sending.
    foreach (string dispID in fDestinationCodes.Keys)
    {
      UnregisterDestination(dispID, "");
    }
  }

  private void AddNewDispatchID(ref string dispatchID, ref DateTime dispatchIDDate)
  {
    dispatchID = Guid.NewGuid().ToString(); 
    dispatchIDDate = DateTime.Today;
    // -1 marks the ID as not yet registered, so SendCodeSiteMessage registers the destination on
    // this ID as soon as its code differs from -1.
    fDestinationCodes.Add(dispatchID, -1);
  }

  protected virtual bool DispatcherIsRunning()
  {
    return true;
  }

  public virtual void CloseDispatcher()
  {
  }

  private CodeSiteDestination GetCurrentDestination(CodeSiteLogger logger)
  {
    if (logger.Destination == null)
      return CodeSiteManager.DefaultDestination;
    else
      return logger.Destination;
  }

  private bool RegisterDestination(string dispatchID, CodeSiteDestination dest, string category)
  {
    // Validate throws InvalidDestinationException outside the try below, so a bad destination
    // reaches the caller of SendCodeSiteMessage instead of being turned into a false result.
    dest.Validate();
    string strPacket = dest.ToString();

    CodeSiteMessage msg = new CodeSiteMessage();
    msg.MsgType = CodeSiteMsgType.RegisterDispatchID;
    msg.DispatchID = dispatchID;
    msg.MsgText = strPacket;
    msg.ProcessID = CodeSiteManager.ProcessID;
    msg.AppName = CodeSiteManager.AppName;
    msg.ComputerName = System.Windows.Forms.SystemInformation.ComputerName;   
    msg.Category = category;

    bool result = false;
    try
    {
      // Any nonzero reply from the dispatcher counts as registered; a transport exception counts
      // as failure rather than propagating.
      result = (SendMessageToDispatcher(msg) != 0);
    }
    catch
    {
      result = false;
    }
    
    return result;   
  }

  private bool UnregisterDestination(string dispatchID, string category)
  {
    if (!fDestinationCodes.Contains(dispatchID))
      return false;
	    
    int destCode = (int)fDestinationCodes[dispatchID];
    // An ID that was never registered has nothing to remove on the dispatcher side, so no message
    // is sent for it.
    if (destCode != -1)
    {
      CodeSiteMessage msg = new CodeSiteMessage();
      msg.MsgType = CodeSiteMsgType.UnregisterDispatchID;
      msg.DispatchID = dispatchID;
      msg.AppName = CodeSiteManager.AppName;
      msg.ComputerName = System.Windows.Forms.SystemInformation.ComputerName;
      msg.Category = category;
      msg.ProcessID = CodeSiteManager.ProcessID;

      bool result = false;
      try
      {
        result = (SendMessageToDispatcher(msg) != 0);
      }
      catch
      {
        result = false;
      }
      return result;
    }
    else
      return false; 
 }

  /// <summary>
  /// The base class has no transport and returns 0 here, so on its own it reaches no dispatcher and
  /// RegisterDestination reports failure.
  /// </summary>
  protected virtual int SendMessageToDispatcher(CodeSiteMessage msg)
  {
    return 0;
  }

  /// <summary>
  /// Returns the dispatcher's reply, or 0 when no dispatcher is reachable, registration fails or
  /// sending throws. dispatchID and dispatchIDDate belong to the caller and are rewritten whenever
  /// a new ID is issued, so the caller must keep them between calls.
  /// </summary>
  public int SendCodeSiteMessage(CodeSiteLogger logger, ref string dispatchID, ref DateTime dispatchIDDate, CodeSiteMessage msg)    
  {
    if (!DispatcherIsRunning())
      return 0; 

    // An ID dated yesterday compares equal to Today.AddDays(-1) and is kept; one dated two days
    // ago compares lower and is replaced.
    if ((dispatchID.Length == 0) || (!fDestinationCodes.Contains(dispatchID)) || 
       (DateTime.Compare(dispatchIDDate, DateTime.Today.AddDays(-1)) < 0))
    {
      // if the dispatchID is emptyString or doesn't exist in the collection, 
      // assume that the dispatch ID is gone or has never been used.
      AddNewDispatchID(ref dispatchID, ref dispatchIDDate);
    }
    
    CodeSiteDestination dest = GetCurrentDestination(logger);
    int currentDestCode = dest.DestinationCode;
    int existingDestCode = (int)fDestinationCodes[dispatchID];
    // A registered ID is never re-registered with new routing: it is unregistered and a fresh ID
    // issued first, then the new routing is registered and its code stored.
    if (currentDestCode != existingDestCode)
    {
      if (existingDestCode != -1)
      {
        UnregisterDestination(dispatchID, logger.Category);
        fDestinationCodes.Remove(dispatchID);
        AddNewDispatchID(ref dispatchID, ref dispatchIDDate);
      }
      if (RegisterDestination(dispatchID, dest, logger.Category))
        fDestinationCodes[dispatchID] = currentDestCode;
      else
        return 0; 
    }	

    int result = 0;
    try
    {
      // Tags the message with the ID its routing was registered under.
      msg.DispatchID = dispatchID;
      result = SendMessageToDispatcher(msg);
    }
    catch
    {
      result = 0;
    }	
    return result;             
  } 
}

[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,UnmanagedCode=true)]
public class CodeSiteCopyDataConnection : CodeSiteConnection
{
  private const int CSCopyDataSignature = 0x7F000004;
  private const uint WM_CLOSE = 0x0010;
  private const uint WM_COPYDATA = 0x004A;

  /// <summary>
  /// Cached dispatcher window, refreshed by DispatcherIsRunning before each send and checked with
  /// IsWindow before it is used.
  /// </summary>
  private IntPtr fDispatcherHandle = IntPtr.Zero;

  public CodeSiteCopyDataConnection() : base()
  {
  }

  private IntPtr GetDispatcherWindow()
  {
    return Win32.FindWindow("TFrmDispatcher", "CodeSite Dispatcher"); 
  }

  private bool StartDispatcher()
  {
    bool result = false;

    string dispatcher = Utility.GetDispatcherFileName(); 
    if (dispatcher.Length > 0)
    {
      System.Diagnostics.Process proc = null;

      try
      {
        // Any Win32Exception leaves proc null, and the method then returns false.
        proc = System.Diagnostics.Process.Start(dispatcher);
      }
      catch (System.ComponentModel.Win32Exception e)
      {
        if (e.NativeErrorCode == 2) // ERROR_FILE_NOT_FOUND
          proc = null; 
      }
      
      if (proc != null)
      {
        try
        {
          // Returns once the new process reaches its message loop, giving it time to create its
          // window before DispatcherIsRunning retries FindWindow.
          using (proc)
            proc.WaitForInputIdle();
          result = true;
        }
        catch
        {
          result = false;
        }
      }
    }

    return result;
  }

  protected override bool DispatcherIsRunning()
  {
    bool result = true;
    // Looks the window up on every call, so a restarted dispatcher with a new window is picked up;
    // with no window found, the dispatcher is started and the lookup retried once.
    IntPtr wnd = GetDispatcherWindow(); 
    if (wnd == IntPtr.Zero)
    {
      StartDispatcher(); 
      fDispatcherHandle = GetDispatcherWindow(); 
      if (fDispatcherHandle == IntPtr.Zero) 
        result = false;
    }
    else if (wnd != fDispatcherHandle)
    {
      fDispatcherHandle = wnd; 
      if (fDispatcherHandle == IntPtr.Zero) 
        result = false;
    }

    return result;
  }

  public override void CloseDispatcher()
  {
    if (Win32.IsWindow(fDispatcherHandle)) 
      Win32.SendMessage(fDispatcherHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero); 
  }

  protected override int SendMessageToDispatcher(CodeSiteMessage msg)
  {
     int result = 0;
     // A window that has gone away yields 0, which callers treat as failure.
     if (Win32.IsWindow(fDispatcherHandle))
     {
        Win32.CopyDataStruct cds = new Win32.CopyDataStruct(); 
        string strPacket = msg.AsTransportPacket();   
        byte [] buffer = Encoding.UTF8.GetBytes(strPacket);

        cds.dwData = (IntPtr)CSCopyDataSignature; 
        // The payload is copied to unmanaged memory because only a pointer crosses to the
        // dispatcher's window; SendMessage returns after the dispatcher has handled it, so the
        // block is freed in finally right afterwards.
        cds.lpData = System.Runtime.InteropServices.Marshal.AllocHGlobal(buffer.Length);          

        try
        {
          Marshal.Copy(buffer, 0, cds.lpData, buffer.Length);
          cds.cbData = buffer.Length;

          result = (int)Win32.SendMessage(fDispatcherHandle, WM_COPYDATA,
            IntPtr.Zero, cds); 
        }
        finally
        {
          Marshal.FreeHGlobal(cds.lpData); 
        }
     }
     return result; 
  }
}

[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,UnmanagedCode=true)]
public class CodeSiteTcpConnection : CodeSiteConnection
{
  private const int CSTcpPacketSignature = 0x7F000004;

  private string fHost; 
  private int fPort; 
  /// <summary>
  /// Created by SendMessageToDispatcher on the first send, and again whenever the link is found
  /// closed.
  /// </summary>
  private TcpClient fTcpClient;   
  private NetworkStream fNetStream;

  public CodeSiteTcpConnection() : base()
  {
    fHost = "localhost";
    // Defaults to localhost on port 3434; the other constructors chain here and then overwrite.
    fPort = CodeSiteManager.DefaultTcpPort;
  }
  
  public CodeSiteTcpConnection(string host) : this()
  {
    fHost = host;
  }
  
  public CodeSiteTcpConnection(string host, int port) : this()
  {
    fHost = host;
    fPort = port; 
  }

  protected override void Dispose(bool disposing)
  {
    // Unregistering goes first because it still sends over the stream that is closed next.
    base.Dispose(disposing);
    if (disposing)
    {
      if (fNetStream != null)
        fNetStream.Close();
      if (fTcpClient != null)
        fTcpClient.Close();
    }
  }

  protected override bool CanDisconnect(bool disposing)
  {
    // Only an explicit Dispose unregisters; from the finalizer the client and stream may already
    // be finalized, so nothing is sent.
    return disposing; 
  }

  protected void ConnectToDispatcher()
  {
    if (fTcpClient != null)
      fTcpClient.Close();
    fTcpClient = new TcpClient(fHost, fPort);
    fNetStream = fTcpClient.GetStream();    
  }
  
  protected void WriteInteger(int Value)
  {
    byte[] buffer = new byte[4];

    // Big-endian order: 300 is written as the bytes 0, 0, 1, 44.
    buffer[0] = (byte) (Value >> 24);
    buffer[1] = (byte) (Value >> 16);
    buffer[2] = (byte) (Value >> 8);
    buffer[3] = (byte) Value;
    fNetStream.Write(buffer, 0, 4);
  }
  
  protected void WriteString(string s, int length)
  {
    // length counts UTF-8 bytes, not characters.
    fNetStream.Write(Encoding.UTF8.GetBytes(s), 0, length);
  }
  
  protected void WriteString(string s)
  {
    WriteString(s, Encoding.UTF8.GetByteCount(s));
  }

  protected override int SendMessageToDispatcher(CodeSiteMessage msg)
  {
    byte[] buffer = new byte[4];
    string strPacket = msg.AsTransportPacket();
    int iLen;
   
    // The lock keeps each frame and its reply together, so concurrent senders cannot interleave
    // frames or read each other's replies.
    lock(this)
    {
      if ((fTcpClient == null) || (!fTcpClient.Connected))
        ConnectToDispatcher();      

      // Frame layout: signature, payload length in UTF-8 bytes, payload; then a 4-byte reply is
      // read back.
      WriteInteger(CSTcpPacketSignature);
      iLen = Encoding.UTF8.GetByteCount(strPacket); 
      WriteInteger(iLen);
      WriteString(strPacket, iLen);
      int read = 0, n;
      while ((read < 4) && ((n = fNetStream.Read(buffer, read, 4 - read)) > 0))
        read += n;
    }
    // Reassembles the big-endian reply, the reverse of WriteInteger.
    return (buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3]; 
  }
}
}
