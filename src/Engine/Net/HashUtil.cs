using System.Security.Cryptography;
using System.Text;

namespace Engine.Net
{
	public static class HashUtil
	{
		/// <summary>
		/// MD5 of the UTF-8 text as 32 lower-case hex digits.
		/// </summary>
		public static string md5HexDigest(string text)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			foreach(byte b in hash)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}
}
