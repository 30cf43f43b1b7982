/*
 * Holds the shared-token check and the switch that decides whether exception details reach
 * clients. It also declares the exception types the worker raises for a bad token and for a bad
 * block offset.
 */
using System;
using System.Security;
using Evmeria.A2.Information;

namespace Evmeria.A2.Server
{
	/// <summary>
	/// Helper class for security checks.
	/// </summary>
	class Security
	{
		/// <summary>
		/// Token:
		/// Note that there is no default: without a Token setting no token is valid
		/// You can configure this value in the App.config file
		/// </summary>
		static string Token
		{
			get
			{
				return Configuration.GetAppSettingAsString("Token", null);
			}
		}

		/// <summary>
		/// TokenValid:
		/// </summary>
		public static bool TokenValid(string token)
		{
			// The expected value is fetched from the Token setting at each check and compared with
			// string.CompareTo, which orders culture-sensitively; only a result of zero counts as
			// a match.
			return token.CompareTo(Token) == 0;
		}

		/// <summary>
		/// Specifies whether real error messages are sent to the client for debugging.  Default is false.  In production this should be false.
		/// </summary>
		public static bool MarshalExceptionsToClient
		{
			get
			{
				// When true, the worker rethrows each caught exception after logging instead of
				// only returning a failure code.
				return Configuration.GetAppSettingAsBool("MarshalExceptionsToClient", false);
			}
		}
	}

	/// <summary>
	/// InvalidTokenException:
	/// </summary>
	public class InvalidTokenException : SecurityException
	{
		public InvalidTokenException(string token)
			: base("Invalid security token [" + token + "]")
		{
		}
	}

	/// <summary>
	/// InvalidBlockException:
	/// </summary>
	public class InvalidBlockException : ArgumentException
	{
		/// <summary>
		/// The worker passes the upload file's name here, which is the file id rather than the
		/// client's file name.
		/// </summary>
		public InvalidBlockException(string fileName)
			: base("startByte is greater than current length of file " + fileName)
		{
		}
	}

	/// <summary>
	/// DecryptionException:
	/// </summary>
	public class DecryptionException : ArgumentException
	{
		/// <summary>
		/// DecryptionException:
		/// </summary>
		public DecryptionException(string cipherTextFileName, string plainTextFileName)
			: base("Error decrypting file " + 
						 cipherTextFileName + " to "+ 
						 plainTextFileName)
		{
		}
	}
}
