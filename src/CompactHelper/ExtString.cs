/*
 * A light scrambling of stored text: each UTF-8 byte is combined with a key, then the bytes are
 * written as Base64.
 */
using System;
using System.Linq;
using System.Text;

namespace CompactHelper
{
	public static class ExtString
	{
		public static string Encrypt64(string text, int key)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text).Select(b => (byte)(b ^ key)).ToArray());
		}

		/// <summary>
		/// Throws a FormatException when the text is not Base64.
		/// </summary>
		public static string Decrypt64(string text, int key)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(text).Select(b => (byte)(b ^ key)).ToArray());
		}
	}
}
