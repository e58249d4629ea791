/*
 * Classifies a receipt by decoding it from base64 and scanning the bytes for the fixed signature
 * in _sandbox. The tester account methods do nothing.
 */
using UnityEngine;
using System;
using Purchases;

namespace Purchases
{
	public class SandboxDetectorIOS : SandboxDetector
	{
		readonly Engine.ILog _log;
		readonly byte[] _sandbox = new byte[] { 83, 97, 110, 100, 98, 111, 120 };

		public SandboxDetectorIOS(Engine.ILog log)
		{
			_log = log;
		}

		public bool isSnadbox(string receipt)
		{
			try
			{
				byte[] myByte2 = Convert.FromBase64String(receipt);
				int len = myByte2.Length;
				// A decoded receipt shorter than the signature cannot contain it.
				if(len < _sandbox.Length)
				{
					return false;
				}
				// Only the first 1024 start offsets are scanned, which bounds the cost on large
				// receipts.
				if(len > 1024)
				{
					len = 1024;
				}
				for (int i = 0; i < len; ++i)
				{
					if (isMatch(myByte2, i))
					{
						return true;
					}
				}
				return false;
			}
			catch(Exception ex)
			{
				_log.logException(ex);
				return false;
			}
		}

		public void setTesterAccount(string[] accounts)
		{
		}
		
		public void addTesterAccount(string account)
		{
		}

		private bool isMatch(byte[] data, int offset)
		{
			int count = _sandbox.Length; 
			for (int i = 0; i < count; ++i)
			{
				if (data[offset + i] != _sandbox[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
