/*
 * Sends serialized log messages to a dispatcher process through a base class and two subclasses,
 * each of which overrides TransportMessage. The base class finds, starts and closes the dispatcher
 * window. CheckDispatcher is called with a CodeSiteObject before sending: it looks up the window,
 * starts the dispatcher when none exists, and clears the object's connection flags whenever the
 * handle is missing or has changed. The window-message transporter sends to the cached handle as a
 * WM_COPYDATA block, so it relies on CheckDispatcher having stored that handle. The TCP
 * transporter skips the window check, opens a socket on first send, writes a framed header and
 * UTF-8 text, and reads back a four-byte big-endian result.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace Ralrevex.CodeSiteLogging
{

	//------------------------------------------------------------------------------	
	// CodeSiteTransporter class. Base class for transport
	//
	
	public class CodeSiteTransporter
	{
		#region Protected & Private Variables

		/// <summary>
		/// Window handle of the dispatcher as last found by CheckDispatcher, where zero means none
		/// is known; CloseDispatcher and the WM_COPYDATA send both use it.
		/// </summary>
		protected uint _DispatcherHandle = 0;

		#endregion


		protected const uint WM_CLOSE = 0x0010;


		//-------------------------------------------
		[DllImport("User32.dll")]
		public static extern uint FindWindow(string className, string windowName);

		//--------------------------------------------
		// GetDispatcherWindow. Locate the dispatcher window and 
		//                      return the handle
		//
		protected uint GetDispatcherWindow()
		{
			// Matches on both window class name and caption, and a zero result means no matching
			// window exists.
			return FindWindow("TFrmDispatcher", "CodeSite Dispatcher");
		}

		//-------------------------------------------
        [DllImport("User32.dll")]
        private static extern int SendMessage([MarshalAs(UnmanagedType.I4)]uint handle, [MarshalAs(UnmanagedType.I4)]uint msg, [MarshalAs(UnmanagedType.I4)]uint wParam, [MarshalAs(UnmanagedType.I4)]uint lParam);


		//--------------------------------------------
		// StartDispatcher. Start the CodeSite dispatcher (CSDispatcher.exe)
		//
        // Waits for the dispatcher to be ready to accept input.
        //
		protected bool StartDispatcher()
		{
			bool retVal = false;

		    string exe = Utility.GetDispatcherFileName();
			if (exe.Length == 0)
			{
				// An empty configured file name falls back to this bare executable name.
				exe = "CSDispatcher.exe";
			}
			if (exe.Length > 0)
			{
                Process proc = null;
                try
                {
                    proc = Process.Start(exe);

                }// try
                catch (System.ComponentModel.Win32Exception e)
                {
                    // Whatever the native error code, proc is still null after a Win32Exception,
                    // so a failed start makes the method return false rather than throw; other
                    // exception types are not caught here.
                    if (2 == e.NativeErrorCode)
                    {
                        proc = null;
                    }
                }// catch
                if (proc != null)
                {
                    // Blocks until the new process's message loop is idle, so the FindWindow call
                    // that CheckDispatcher makes next can see its window.
                    using (proc)
                        proc.WaitForInputIdle();
                    retVal = true;
                }// if
			}// if
			return retVal;
		}
		//--------------------------------------------
		// CloseDispatcher. Close the dispatcher
		//
		public void CloseDispatcher()
		{
			// Get window handle to the dispatcher window
			if (_DispatcherHandle != 0)
			{
				// The stored handle stays set after this, and the next CheckDispatcher call finds
				// the window missing or changed and updates it.
				SendMessage(_DispatcherHandle, WM_CLOSE, 0, 0);
			}
		}

		/// <summary>
		/// Clears both connection flags on the object; called whenever the dispatcher handle is
		/// found missing or different.
		/// </summary>
		protected void ResetConnection(CodeSiteObject csObj)
		{
			csObj._Connected = false;
			csObj._Connecting = false;
		}

		//--------------------------------------------
		// CheckDispatcher. Make sure that the dispatcher is running
		//
		public virtual bool CheckDispatcher(CodeSiteObject csObj, int msgType)
		{
			bool retVal = true;

			// Get window handle to the dispatcher window
			uint Handle = GetDispatcherWindow();
			// No dispatcher. Start it
			if (Handle == 0)
			{
			    // An unregister message never launches a dispatcher, so with none running the
			    // handle stays zero and false is returned.
			    if (msgType != CodeSiteMsgType.UnregisterDispatchID)
			    {
                    StartDispatcher();
                    Handle = GetDispatcherWindow();
			    }
				// The handle is stored and the connection reset even when the start failed, so a
				// zero handle is cached and the next call looks again.
				_DispatcherHandle = Handle;
				ResetConnection(csObj);

				if (Handle == 0)
				{
					retVal = false;
				}
			}
			// The handle has changed. Save it
			else if (Handle != _DispatcherHandle)
			{
				// A different nonzero handle means a different dispatcher window, so connection
				// flags tied to the old one are cleared while true is still returned.
				_DispatcherHandle = Handle;
				ResetConnection(csObj);
			}
			
			return retVal;

		}

		//--------------------------------------------
		// TransportMessage. Transport the message to the dispatcher
		//
		public virtual Int32 TransportMessage(CodeSiteMessage csMsg)
		{
			// The base transporter sends nothing and reports zero.
			return 0;
		}
		
	} // class CodeSiteTransporter


	//------------------------------------------------------------------------------	
	// CodeSiteDefaultTransporter class. Subclass of CodeSiteTransporter
	//
	// Uses windows message passing to transport the serialized message to the 
	// CodeSite dispatcher

	public class CodeSiteDefaultTransporter : CodeSiteTransporter, ICloneable
	{

		//-------------------------------------------
        [StructLayout(LayoutKind.Sequential)]
        protected class CopyDataStruct
        {
            /// <summary>
            /// Sequential layout keeps these fields in the order of the Win32 COPYDATASTRUCT when
            /// marshalled.
            /// </summary>
            public Int32 dwData;           // Integer data
            public Int32 cbData;           // Length of data
            [MarshalAs(UnmanagedType.LPStr)] 
            public string lpData;          // Pointer to data
        } // CopyDataStruct

        
        //-------------------------------------------
        [DllImport("User32.dll")]
        private static extern int SendMessage([MarshalAs(UnmanagedType.I4)]uint handle, [MarshalAs(UnmanagedType.I4)]uint msg, [MarshalAs(UnmanagedType.I4)]uint wParam, [MarshalAs(UnmanagedType.LPStruct)]CopyDataStruct lParam);


        #region Protected & Private Variables

        protected const uint WM_COPYDATA = 0x004A;
        #endregion




        //--------------------------------------------
        // Constructor
        //
        public CodeSiteDefaultTransporter()
		{
		}


        //--------------------------------------------
        // Clone method
        //
        public object Clone()
        {
            return new CodeSiteDefaultTransporter();
        }


        //--------------------------------------------
        // TransportMessage. Uses WM_COPYDATA to send the serialized
        //                   message to CodeSite Dispatcher
		//
        public override Int32 TransportMessage(CodeSiteMessage csMsg)
		{

            CopyDataStruct cds = new CopyDataStruct();
			// Serialize the message
            string Data = CodeSiteSerializer.Serialize(csMsg);
            // The byte count is that of the ANSI (system default) text lpData is marshalled to,
            // with the appended terminator: a 10-character ASCII string gives 10 + 1 = 11.
            cds.cbData = Encoding.Default.GetByteCount(Data) + 1;
            // Fixed tag sent with every message; the TCP header writes the same number.
            cds.dwData = 2130706433;
			// Add \x0
            cds.lpData = Data + "\0";
            // Send the WM_COPYDATA
			return SendMessage(_DispatcherHandle, WM_COPYDATA, 0, cds);
		}

		//--------------------------------------------
		// Return config name for default transporter ("Default")
		// Used by CodeSiteSerializer to get config propertoes for this transporter
		// (like max of stack trace)
		//
        public string ConfigName
		{
            get
            {
                return "Default";
            }
		}
	} // class CodeSiteDefaultTransporter

	
	/// <summary>
	/// Sends messages over one blocking TCP socket that is opened lazily and reused while it stays
	/// connected.
	/// </summary>
	public class CodeSiteTcpTransporter : CodeSiteTransporter, ICloneable, IDisposable
	{
        private Socket _Socket;
        private String _Host;
        private Int32 _Port;

        byte[] crlf = { 0x0D, 0x0A };
        /// <summary>
        /// One shared four-byte buffer serves both outgoing integers and the reply, so concurrent
        /// sends on one instance would share it.
        /// </summary>
        private byte[] _IntegerBytes = new byte[4];
		
		//--------------------------------------------
		// Default Constructor
		//
		public CodeSiteTcpTransporter() : base()
		{
            this._Host = "localhost";
            // Defaults to the local machine on port 3434; the host/port constructor runs this
            // first and then overwrites both.
            this._Port = CodeSiteManager.DefaultTcpPort;
		}


		//--------------------------------------------
		// Host/Port Constructor
		//
        public CodeSiteTcpTransporter(string Host, int Port)
			: this()
		{
            this._Host = Host;
            this._Port = Port;
		}


		//--------------------------------------------
		// Dispose
		//
        public void Dispose()
		{
            if (this._Socket == null)
            {
                return;
            }
            // Shuts down both directions of a connected socket before closing, and returns early
            // when no socket was ever opened.
            if (this._Socket.Connected)
                this._Socket.Shutdown(SocketShutdown.Both);
            this._Socket.Close();
		}

		//--------------------------------------------
		// Connect to Dispatcher
		//
        public void ConnectToDispatcher()
		{
            IPHostEntry host;
            host = Dns.Resolve(_Host);
            // Only the first resolved address is used.
            IPEndPoint remoteEP = new IPEndPoint(host.AddressList[0], _Port);

            // Create TCP/IP stream socket, closing the one it replaces
            if (_Socket != null)
                _Socket.Close();
            _Socket = new Socket(remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // Connect to CodeSite Dispatcher
            _Socket.Blocking = true;
            // A blocking connect, so a refused or unreachable dispatcher throws out to the
            // TransportMessage caller.
            _Socket.Connect(remoteEP);
		}

        public object Clone()
		{
            // A clone gets the same host and port but no socket, so it connects on its own first
            // send.
            return new CodeSiteTcpTransporter(_Host, _Port);
		}

        protected void WriteInteger(Int32 Value)
        {
            // Writes the value big-endian: 300 (0x0000012C) becomes bytes 00 00 01 2C.
            _IntegerBytes[0] = (byte)(Value >> 24);
            _IntegerBytes[1] = (byte)(Value >> 16);
            _IntegerBytes[2] = (byte)(Value >> 8);
            _IntegerBytes[3] = (byte)(Value);
            _Socket.Send(_IntegerBytes, 0, 4, SocketFlags.None);
        }


        protected void WriteString(String s, Int32 length)
        {
            // Length is a byte count, not a character count: the string is encoded again here and
            // only the first length bytes are sent.
            _Socket.Send(Encoding.UTF8.GetBytes(s), 0, length, SocketFlags.None);
        }


        protected void WriteString(String s)
        {
            // Counts UTF-8 bytes, so a character such as "é" counts as 2.
            WriteString(s, Encoding.UTF8.GetByteCount(s));
        }

		//--------------------------------------------
		// TransportMessage. Send serialized message to CodeSite Dispatcher via TCP/IP
		//
        public override Int32 TransportMessage(CodeSiteMessage csMsg)
		{
			// Serialize the message
            String Data = CodeSiteSerializer.Serialize(csMsg);

			// Connect to the dispatcher if not connected
		    if (_Socket == null || !_Socket.Connected)
		    {
                // Connects on the first send and again after the socket reports it is no longer
                // connected.
                ConnectToDispatcher();
		    }

			// Write header
            WriteInteger(2130706433); //Header
            // After the fixed tag come the message type and the payload length in UTF-8 bytes, all
            // big-endian, and then the payload with no terminator.
            WriteInteger(csMsg.MsgType);
            Int32 Length = Encoding.UTF8.GetByteCount(Data);
            WriteInteger(Length); //MessageLength

			// Write data
            WriteString(Data, Length);
            // Waits for the dispatcher's four-byte reply, reusing the integer buffer.
            Int32 Received = 0, Count;
            while (Received < 4 && (Count = _Socket.Receive(_IntegerBytes, Received, 4 - Received, SocketFlags.None)) > 0)
                Received += Count;
            // Reassembles the reply big-endian, the reverse of WriteInteger: bytes 00 00 01 2C
            // give 300.
            return (this._IntegerBytes[0] << 24) + (this._IntegerBytes[1] << 16) + (this._IntegerBytes[2] << 8) + this._IntegerBytes[3];
		}


		//--------------------------------------------
		// CheckDispatcher. The check for the dispatcher has
		//                  already been made so just
		//                  return true
		//
		public override bool CheckDispatcher(CodeSiteObject csObj, int msgType)
		{
			// The TCP path never looks up or starts a dispatcher window and leaves the object's
			// connection flags untouched; connection failures surface from the socket calls
			// instead.
			return true;
		}

		//--------------------------------------------
		// Return config name for TCP transporter ("TCP")
		// Used by CodeSiteSerializer to get config propertoes for this transporter
		// (like max of stack trace)
		//
        public string ConfigName
		{
            get
            {
                return "TCP";
            }
		}

	} // class CodeSiteTcpTransporter


	/// <summary>
	/// Selects between the window-message transporter and the TCP transporter.
	/// </summary>
	public enum CodeSiteTransportMethod
	{
		Default = 0,
		Tcp = 1
	}

}// namespace
