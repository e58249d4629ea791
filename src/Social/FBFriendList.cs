/*
 * Holds a deserialized friends response: the friend entries plus paging and summary objects, and
 * joins the entries' ids into one string. Invitable friends and friend entries reuse these shapes
 * unchanged.
 */
using System.Collections.Generic;
using Social;

namespace Social
{
	public class FBFriendList
	{
		
		private List<FBFriendData> _data;
		private Paging _paging;
		private Summary _summary;
		
		public List<FBFriendData> data 
		{
			set { _data = value; }		    
            get { return _data; }
		}

		public Paging paging 
		{
			set { _paging = value; }		    
            get { return _paging; }
		}

		public Summary summary 
		{
			set { _summary = value; }		    
            get { return _summary; }
		}

		
		public FBFriendList()
		{
			
		}
		
		/// <summary>
		/// Requires data to be set. Each id gets a trailing comma, so two friends give "a,b," and
		/// an empty list gives an empty string.
		/// </summary>
		public string getIds()
		{
			if (_data.Count > 0)
			{
				var sb = new System.Text.StringBuilder();

				foreach (FBFriendData fb in _data)
				{
					sb.Append(fb.id + ',');
				}

				return sb.ToString();
			}
			return string.Empty;
		}
	}
	
	public class FBInvitableFriendList : FBFriendList
	{
		public FBInvitableFriendList()
		{
			
		}
	}
	
	public class FBFriendData : FBUserData
	{
		public FBFriendData()
		{
			
		}
	}
}
