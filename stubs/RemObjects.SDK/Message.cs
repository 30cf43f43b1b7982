/*
 * Stand-in for the remoting framework's client side and message (namespaces RemObjects.SDK and
 * RemObjects.SDK.Types), written from 007's invoker, proxy and service only.
 *
 * A BinaryMessage holds named values. FinalizeMessage encodes them into Data, which a channel
 * sends as one frame (int32 length, then the bytes); Load decodes a received frame into the same
 * message. Encoding (BinaryWriter, little-endian): kind byte (0 request, 1 response, 2 exception),
 * library, interface and method names, the value count, then per value its name, a tag byte and
 * the value: 0 null, 1 string, 2 int32, 3 DateTime (ToBinary), 4 bytes (int32 length + bytes).
 * Enums travel as int32, Binary as bytes. An exception response carries the text as "Message".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using RemObjects.SDK.Types;

namespace RemObjects.SDK
{
	public enum StreamingFormat { Default }

	public enum ResponseOptions { roDefault }

	/// <summary>Marks a type that travels in messages.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct)]
	public class RemotableAttribute : Attribute { }

	/// <summary>A remote service (the proxy and the service class both implement it).</summary>
	public interface IROService { }

	/// <summary>The server channel handing a request to an invoker.</summary>
	public interface IServerChannelInfo { }

	public interface IClientChannel
	{
		/// <summary>Sends the finalized request and loads the response into the same message.</summary>
		void Dispatch(IMessage aMessage);
	}

	public interface IRemoteService
	{
		IMessage Message { get; }
		IClientChannel ClientChannel { get; }
	}

	public interface IMessage
	{
		string InterfaceName { get; }
		string MessageName { get; }
		/// <summary>The server's error text when the message is an exception response, else null.</summary>
		string ExceptionText { get; }
		byte[] Data { get; }
		void Load(byte[] data);

		void InitializeRequestMessage(IClientChannel aChannel, string aLibraryName, string aInterfaceName, string aMessageName);
		void InitializeResponseMessage(IServerChannelInfo aChannelInfo, string aLibraryName, string aInterfaceName, string aMessageName);
		void InitializeExceptionMessage(IServerChannelInfo aChannelInfo, Exception aException);
		void FinalizeMessage();
		void Clear();

		void WriteAnsiString(string aName, string aValue);
		void WriteInt32(string aName, int aValue);
		void WriteDateTime(string aName, DateTime aValue);
		void Write(string aName, object aValue, Type aType, StreamingFormat aFormat);
		string ReadAnsiString(string aName);
		int ReadInt32(string aName);
		DateTime ReadDateTime(string aName);
		object Read(string aName, Type aType, StreamingFormat aFormat);
	}

	public class BinaryMessage : IMessage
	{
		private const byte cRequest = 0, cResponse = 1, cException = 2;

		private byte fKind;
		private string fLibraryName = "", fInterfaceName = "", fMessageName = "";
		private readonly Dictionary<string, object> fValues = new Dictionary<string, object>();
		private byte[] fData;

		public string InterfaceName { get { return fInterfaceName; } }
		public string MessageName { get { return fMessageName; } }
		public string ExceptionText { get { return fKind == cException ? ReadAnsiString("Message") : null; } }
		public byte[] Data { get { return fData; } }

		public void InitializeRequestMessage(IClientChannel aChannel, string aLibraryName, string aInterfaceName, string aMessageName)
		{
			Initialize(cRequest, aLibraryName, aInterfaceName, aMessageName);
		}

		public void InitializeResponseMessage(IServerChannelInfo aChannelInfo, string aLibraryName, string aInterfaceName, string aMessageName)
		{
			Initialize(cResponse, aLibraryName, aInterfaceName, aMessageName + "Response");
		}

		public void InitializeExceptionMessage(IServerChannelInfo aChannelInfo, Exception aException)
		{
			Initialize(cException, fLibraryName, fInterfaceName, fMessageName);
			WriteAnsiString("Message", aException.GetType().Name + ": " + aException.Message);
			FinalizeMessage();
		}

		private void Initialize(byte aKind, string aLibraryName, string aInterfaceName, string aMessageName)
		{
			Clear();
			fKind = aKind;
			fLibraryName = aLibraryName;
			fInterfaceName = aInterfaceName;
			fMessageName = aMessageName;
		}

		public void Clear()
		{
			fValues.Clear();
			fData = null;
		}

		public void WriteAnsiString(string aName, string aValue) { fValues[aName] = aValue; }
		public void WriteInt32(string aName, int aValue) { fValues[aName] = aValue; }
		public void WriteDateTime(string aName, DateTime aValue) { fValues[aName] = aValue; }

		public void Write(string aName, object aValue, Type aType, StreamingFormat aFormat)
		{
			if (aValue is Binary)
				fValues[aName] = ((Binary)aValue).ToArray();
			else if (aType.IsEnum)
				fValues[aName] = Convert.ToInt32(aValue);
			else
				fValues[aName] = aValue;
		}

		public string ReadAnsiString(string aName) { return (string)Get(aName); }
		public int ReadInt32(string aName) { return (int)Get(aName); }
		public DateTime ReadDateTime(string aName) { return (DateTime)Get(aName); }

		public object Read(string aName, Type aType, StreamingFormat aFormat)
		{
			object value = Get(aName);
			if (aType == typeof(Binary) && value != null)
			{
				Binary binary = new Binary();
				byte[] bytes = (byte[])value;
				binary.Write(bytes, 0, bytes.Length);
				binary.Position = 0;
				return binary;
			}
			if (aType.IsEnum)
				return Enum.ToObject(aType, (int)value);
			return value;
		}

		private object Get(string aName)
		{
			object value;
			if (!fValues.TryGetValue(aName, out value))
				throw new InvalidDataException("Message " + fMessageName + " holds no value named " + aName);
			return value;
		}

		public void FinalizeMessage()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(fKind);
			writer.Write(fLibraryName);
			writer.Write(fInterfaceName);
			writer.Write(fMessageName);
			writer.Write(fValues.Count);
			foreach (KeyValuePair<string, object> pair in fValues)
			{
				writer.Write(pair.Key);
				object v = pair.Value;
				if (v == null) writer.Write((byte)0);
				else if (v is string) { writer.Write((byte)1); writer.Write((string)v); }
				else if (v is int) { writer.Write((byte)2); writer.Write((int)v); }
				else if (v is DateTime) { writer.Write((byte)3); writer.Write(((DateTime)v).ToBinary()); }
				else if (v is byte[]) { writer.Write((byte)4); writer.Write(((byte[])v).Length); writer.Write((byte[])v); }
				else throw new NotSupportedException("Cannot stream a value of type " + v.GetType());
			}
			writer.Flush();
			fData = stream.ToArray();
		}

		public void Load(byte[] data)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			Initialize(reader.ReadByte(), reader.ReadString(), reader.ReadString(), reader.ReadString());
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = reader.ReadString();
				switch (reader.ReadByte())
				{
					case 0: fValues[name] = null; break;
					case 1: fValues[name] = reader.ReadString(); break;
					case 2: fValues[name] = reader.ReadInt32(); break;
					case 3: fValues[name] = DateTime.FromBinary(reader.ReadInt64()); break;
					case 4: fValues[name] = reader.ReadBytes(reader.ReadInt32()); break;
					default: throw new InvalidDataException("Unknown value tag in message");
				}
			}
		}
	}

	/// <summary>Frames on a stream: an int32 length, then that many bytes.</summary>
	public static class Frame
	{
		public static void Write(Stream aStream, byte[] aData)
		{
			aStream.Write(BitConverter.GetBytes(aData.Length), 0, 4);
			aStream.Write(aData, 0, aData.Length);
			aStream.Flush();
		}

		public static byte[] Read(Stream aStream)
		{
			byte[] data = ReadExactly(aStream, 4);
			return ReadExactly(aStream, BitConverter.ToInt32(data, 0));
		}

		private static byte[] ReadExactly(Stream aStream, int aCount)
		{
			byte[] data = new byte[aCount];
			int done = 0;
			while (done < aCount)
			{
				int n = aStream.Read(data, done, aCount - done);
				if (n == 0)
					throw new EndOfStreamException("Connection closed inside a message");
				done += n;
			}
			return data;
		}
	}

	/// <summary>Sends each message over a new TCP connection to Host:Port and reads the reply.</summary>
	public class TcpClientChannel : IClientChannel
	{
		public string Host { get; set; }
		public int Port { get; set; }

		public TcpClientChannel(string aHost, int aPort)
		{
			Host = aHost;
			Port = aPort;
		}

		public void Dispatch(IMessage aMessage)
		{
			using (TcpClient client = new TcpClient(Host, Port))
			using (NetworkStream stream = client.GetStream())
			{
				Frame.Write(stream, aMessage.Data);
				aMessage.Load(Frame.Read(stream));
			}
			if (aMessage.ExceptionText != null)
				throw new Exception("Server error: " + aMessage.ExceptionText);
		}
	}

	/// <summary>Base of generated proxies: the message and the channel each call uses.</summary>
	public abstract class Proxy
	{
		protected Proxy(IMessage aMessage, IClientChannel aClientChannel)
		{
			__Message = aMessage;
			__ClientChannel = aClientChannel;
		}

		protected Proxy(IRemoteService aRemoteService) : this(aRemoteService.Message, aRemoteService.ClientChannel) { }

		protected IMessage __Message { get; private set; }
		protected IClientChannel __ClientChannel { get; private set; }

		protected abstract string __GetInterfaceName();
	}

	/// <summary>Disposes the disposable objects added to it (others are ignored).</summary>
	public class ObjectDisposer : IDisposable
	{
		private readonly List<object> fObjects;

		public ObjectDisposer(int aCapacity)
		{
			fObjects = new List<object>(aCapacity);
		}

		public void Add(object aObject)
		{
			fObjects.Add(aObject);
		}

		public void Dispose()
		{
			foreach (object o in fObjects)
			{
				IDisposable disposable = o as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			fObjects.Clear();
		}
	}
}

namespace RemObjects.SDK.Types
{
	/// <summary>A block of bytes passed in messages.</summary>
	public class Binary : MemoryStream
	{
		/// <summary>Replaces the content with the rest of aStream from its position.</summary>
		public void LoadFromStream(Stream aStream)
		{
			SetLength(0);
			aStream.CopyTo(this);
			Position = 0;
		}

		/// <summary>Replaces the content with the next aCount bytes of aStream (fewer at its end).</summary>
		public void LoadFromStream(Stream aStream, int aCount)
		{
			SetLength(0);
			byte[] buffer = new byte[aCount];
			int n;
			while (aCount > 0 && (n = aStream.Read(buffer, 0, aCount)) > 0)
			{
				Write(buffer, 0, n);
				aCount -= n;
			}
			Position = 0;
		}

		/// <summary>Writes the whole content at aStream's position.</summary>
		public void SaveToStream(Stream aStream)
		{
			WriteTo(aStream);
		}
	}
}
