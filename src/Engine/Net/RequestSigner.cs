using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Engine.Net
{
	/// <summary>
	/// MD5 signatures of request data, in lowercase hex.
	/// </summary>
	public static class RequestSigner
	{
		/// <summary>
		/// Signs the parameters sorted by key as "key=value" pairs joined by '&amp;', followed by the key.
		/// </summary>
		public static string getRequestSignature(Dictionary<string, object> data, string signatureKey)
		{
			var pairs = data.OrderBy(x => x.Key, StringComparer.Ordinal).Select(x => x.Key + "=" + x.Value);
			return simpleSignature(string.Join("&", pairs) + signatureKey);
		}

		public static string simpleSignature(string data)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(data));
				return string.Concat(hash.Select(b => b.ToString("x2")));
			}
		}
	}
}
