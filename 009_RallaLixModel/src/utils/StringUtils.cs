/*
 * Static string helpers. They check IP addresses, emails, user names and passwords against fixed
 * regex patterns or character blacklists. They convert between strings and ASCII bytes, lowercase
 * hex, and Base64 of BinaryFormatter output. They split URL query strings into dictionaries and
 * turn URLs into backslash paths. They also strip long underscore-prefixed alphanumeric suffixes
 * from names by regex matching in ParsHostName. The class is abstract with a protected
 * constructor, so it is never instantiated directly.
 */
#region Using directives

using System;
using System.Text;
using System.Text.RegularExpressions;


using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

namespace RallaLix.Model.utils
{
	/// <summary>
	/// Summary description for StringUtils.
	/// </summary>
	public abstract class StringUtils
	{
		#region Fields

		/// <summary>
		/// VerifyUserName uses MaxLengthName; VerifyPassword accepts lengths from MinLengthPass
		/// through MaxLengthPass inclusive, so 6 to 20 characters.
		/// </summary>
		private const int MaxLengthName		= 250;
		private const int MaxLengthPass		= 20;
		private const int MinLengthPass		= 6;
		/// <summary>
		/// One shared encoder; ASCIIEncoding turns characters above 127 into '?' when encoding, and
		/// bytes above 127 into '?' when decoding.
		/// </summary>
		private static ASCIIEncoding asciiEncoding	= new ASCIIEncoding();

		#endregion
		
		#region IsEmpty

		/// <summary>
		/// Returns true if the string is empty (either null string or
		/// zero size string). False otherwise.
		/// 
		/// According to .NET Programming for .NET Framework book 
		/// 1 ms to check 100,000 strings that are not empty
		/// 0 ms to check 100,000 empty strings
		/// </summary>
		public static bool IsEmpty(String s)
		{
			return (s == null || s.Length == 0);
		}

		#endregion IsEmpty
		
		#region String to Byte[] and vice versa

		/// <summary>
		/// Encode all characters in the given string as 8-bit ASCII.
		/// </summary>
		public static byte[] ToASCIIByteArray(String s)
		{
			return asciiEncoding.GetBytes(s);
		}
		
		/// <summary>
		/// Decodes the 8-bit ASCII array to string.
		/// </summary>
		public static String FromASCIIByteArray(byte[] bytes)
		{
			return asciiEncoding.GetString(bytes,0,bytes.Length);
		}

		#endregion String to Byte[] and vice versa

		#region Transformations
		/// <summary>
		/// Returns true if needle is one of the strings in the haystack.
		/// Needle is case-sensitive.
		/// </summary>
		public static bool Contains(String[] haystack, String needle)
		{
			// An empty needle returns false even when the haystack holds an empty string.
			if ( haystack == null || haystack.Length < 1 || StringUtils.IsEmpty(needle) )
			{
				return false;
			}
			foreach(string h in haystack)
			{
				if(h.Equals(needle))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Hack for .NET1 which returns string with last char replaced by '\0'
		/// </summary>
		public static string Replace(string sourceString, string oldString, string newString)
		{
			string r = sourceString.Replace(oldString,newString);
			return r;
		}

		public static string ToBase64String(Object data)
		{
			// A null object serializes to an empty array and therefore to an empty Base64 string;
			// FromBase64String turns that back into null.
			return Convert.ToBase64String(SerializeObject(data));
		}

		public static Object FromBase64String(string sourceString)
		{
			return DeserializeObject(Convert.FromBase64String(sourceString));
		}

		public static string FromByteArrayToX2(byte[] data)
		{
			StringBuilder strBuf = new StringBuilder();
			foreach (byte barr in data)
			{
				// Each byte becomes two lowercase hex digits, so {0x0F, 0xA0} gives "0fa0".
				strBuf.Append(barr.ToString("X2").ToLower());
			}

			return strBuf.ToString();
		}

		public static byte[] ToByteArrayFromX2(string data)
		{
			// Input of odd length throws on its last Substring call, because only one character is
			// left; for example, length 5 fails when i is 4. Non-hex pairs throw FormatException.
			byte[] rc = new byte[data.Length/2];

			int j=0;
			for(int i=0; i<data.Length; i+=2)
			{
				rc[j] = Convert.ToByte(data.Substring(i,2),16);
				j++;
			}

			return rc;
		}
		// Hack for .NET1 which returns string with last char replaced by '\0'
		public static string RemoveEndOfStr(string data)
		{
			int spaces = 0;
			// Scans backward over trailing '\0' characters and stops at the first other character.
			// Index 0 is never checked, so "\0\0\0" becomes "\0", while "ab\0\0" becomes "ab".
			for(int i = data.Length - 1; i>0; i--)
			{
				if(data[i] == '\0')
				{
					spaces ++;
					continue;
				}
				break;
			}
			if(spaces > 0)
				return data.Remove(data.Length - spaces, spaces);
			else
				return data;
		}

		public static string TruncateUserID(string userId)
		{
			// Matches one or more underscores followed by at least 12 letters or digits at the end
			// of the string, for example "john_0123456789AB" yields "_0123456789AB" and the result
			// "john".
			string pattern = @"\.*(_+([0-9a-zA-Z]{12,}))$";
			string truncatable = ParsHostName(userId.Trim(), pattern);

			if(IsEmpty(truncatable))
				return userId;

			// The match comes from the trimmed string, but it is removed from the untrimmed
			// original, at every place it occurs.
			return userId.Replace(truncatable, "");
		}

		public static string TruncateNetworkName(string ntName)
		{
			// Unanchored, so each call removes the leftmost such suffix and then recurses until
			// none is left. For example, "net_AAAAAAAAAAAA_BBBBBBBBBBBB" becomes
			// "net_BBBBBBBBBBBB" and then "net".
			string pattern = @"\.*(_+[0-9a-zA-Z]{12,}).*?";
			string truncatable = ParsHostName(ntName.Trim(), pattern);

			if(IsEmpty(truncatable))
				return ntName;

			ntName = ntName.Replace(truncatable, "");
			return TruncateNetworkName(ntName.Trim());
		}

		public static Dictionary<string,string> ParseURL(string url)
		{
			Dictionary<string,string> prms = new Dictionary<string,string>();

			// Every piece is parsed as parameters, including the part before '?'. For example,
			// "page?a=1&b=2" gives page="", a="1", b="2". Split always returns at least one
			// element, and a repeated key keeps its last value.
			string[] parsed = url.Split('?');

			if(parsed.Length >= 1)
			{
				foreach(string word in parsed)
				{
					ParseSubURL(prms, word);
				}
			}

			return prms;
		}

		private static void ParseSubURL(Dictionary<string,string> prms,
			string source)
		{
			string[] splitted = source.Split('&');

			if(splitted.Length > 1)
			{
				foreach(string param in splitted)
				{
					string[] prm = SplitURLParams(param);
					prms[prm[0]] = prm[1];
				}
			}
			else if(splitted.Length == 1)
			{
				string[] prm = SplitURLParams(splitted[0]);
				prms[prm[0]] = prm[1];
			}
		}

		private static string[] SplitURLParams(string param)
		{
			string[] rc = new string[2];
			// Only the first two parts are kept, so "a=b=c" maps a to "b". A piece without '='
			// maps to an empty value.
			string[] parsed = param.Split('=');
			if(parsed.Length > 1)
			{
				rc[0] = parsed[0];
				rc[1] = parsed[1];
			}
			else
			{
				rc[0] = parsed[0];
				rc[1] = string.Empty;
			}
			return rc;
		}

		public static string PrepareURL(string url)
		{
			// A null or empty URL is returned unchanged.
			if(!IsEmpty(url))
			{
				Configuration.Instance.ToConsole("Incoming URL '{0}'", url);

				// Worked example: "leaf:server/share/" becomes "server\share\", then
				// "\server\share\". It has no double backslash, so another one is prefixed, giving
				// "\\server\share\". The trailing backslash is then removed, leaving
				// "\\server\share".
				url = url.Replace("RallaLix.Model:", "").Replace("leaf:", "").Replace("/","\\");
				url = string.Format("\\{0}", url.Replace("\\\\", "\\"));
				if(url.IndexOf("\\\\") == -1)
					url = string.Format("\\{0}", url);

				if(url.IndexOf("\\", url.Length - 1) != -1)
					url = url.Remove(url.Length - 1, 1);

				Configuration.Instance.ToConsole("Processed URL '{0}'", url);
			}
			return url;
		}

		private static string ParsHostName(string hostname, string pattern)
		{
			try
			{
				// A new compiled Regex is built on every call; any exception, such as a null
				// input, is swallowed and yields an empty string.
				Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);

				if(regex != null)
				{
					Match match = regex.Match(hostname, 0);
					if(match.Success)
					{
						// Returns only the first match, including any leading dots the pattern
						// captured.
						return match.Value;
					}
				}
			}
			catch
			{
			}

			return string.Empty;
		}
		#endregion

		#region Regex patterns check
		/// <summary>
		/// Four dot-separated octets from 0 to 255 between word boundaries; the pattern is
		/// unanchored, so VerifyIP accepts any text that contains such an address.
		/// </summary>
		public static string IPPattern
		{
			// You can check IP addresses with the following regex:
			get{return @"\b(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";}
		}

		public static bool VerifyIP(string ip)
		{
			return Regex.Match(ip, IPPattern).Success;
		}

		public static string EmailPattern
		{
			get{return @"^(?<name>[_a-zA-Z0-9-]+(\.[_a-zA-Z0-9-]+)*)@(?<domain>[a-zA-Z0-9-]+(\.[a-zA-Z0-9-]+)*(\.[a-zA-Z]{2,4}))$";}
		}

		public static bool VerifyEmail(string email)
		{
			return Regex.Match(email, EmailPattern).Success;
		}

		/// <summary>
		/// Returns the first address found in the source, or an empty string when none is found or
		/// matching throws.
		/// </summary>
		public static string GetIP(string source)
		{
			try
			{
				Regex regex = new Regex(IPPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);

				if(regex != null)
				{
					Match match = regex.Match(
						source, 		// string to be searched
						0   			// begin search at position zero
						);
					if(match.Success)
					{
						return match.Value;
					}
				}
			}
			catch 
			{
				return string.Empty;
			}

			return string.Empty;
		}

		public static bool IsFileShare(string url)
		{
			try
			{
				string pattenr = @"(\b(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b).(\S)+";

				Regex regex = new Regex(pattenr, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);

				if(regex != null)
				{
					Match match = regex.Match(url, 0);

					return match.Success;
				}
			}
			catch(Exception e)
			{
				Configuration.Instance.ToConsole("IsFileShare threw exception - {0}", e.Message);
			}
			return false;
		}
		
		public static string InvalidUserIdSymbols
		{
			// A name fails if it contains any of these characters, including space, or if it is
			// longer than MaxLengthName; an empty name passes.
			get{return @"\/|,=*+[];:""<>?%()!@^~`#& ";}
		}
		
		public static bool VerifyUserName(string userId)
		{
			char[] symbols = InvalidUserIdSymbols.ToCharArray();
			if(userId.IndexOfAny(symbols) != -1)
				return false;
			if(userId.Length > MaxLengthName)
				return false;

			return true;
		}

		public static string InvalidPasswordSymbols
		{
			// The password blacklist is shorter than the user-name one, so characters such as '*',
			// '?', '%' and '@' are allowed.
			get{return @"\/|,=[];:""<>()";}
		}
		
		public static bool VerifyPassword(string password)
		{
			char[] symbols = InvalidPasswordSymbols.ToCharArray();
			if(password.IndexOfAny(symbols) != -1)
				return false;

			if(password.Length < MinLengthPass || password.Length > MaxLengthPass)
				return false;

			return true;
		}
		#endregion

		public static string GetRemotePassword(string template)
		{
			// Wraps the template between a fixed literal prefix and suffix.
			return string.Format(@"<REMOTE_PASSWORD_PREFIX>{0}<REMOTE_PASSWORD_SUFFIX>", template);
		}

		private static byte[] SerializeObject(Object data)
		{
			if (data == null)
				return new byte[0];

			// BinaryFormatter requires every type in the object graph to be serializable;
			// otherwise it throws SerializationException.
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			bf.Serialize(ms, data);
			return ms.ToArray();
		}

		private static Object DeserializeObject(byte[] data)
		{
			// Mirrors SerializeObject: a null array throws, and an empty array decodes to null.
			if (data == null)
				throw new ArgumentNullException("data");

			if (data.Length == 0)
				return null;
			
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream(data);
			return bf.Deserialize(ms);
		}

		protected StringUtils(){}
	}
}
