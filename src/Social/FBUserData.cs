/*
 * Models a Facebook user profile as LitJson fills it, with property names matching the JSON keys,
 * plus small nested types for picture, paging, summary and devices. Some getters derive values:
 * the birthday is reformatted on read, and the large image falls back to the picture URL.
 */
using System;
using LitJson;

namespace Social
{
	public class FBUserData : ISocialUserData
	{
		private string _id;
		private string _fullName;
		/// <summary>
		/// These placeholder names are returned until JSON or a caller sets real values; the
		/// read-only firstname and lastname aliases return the same fields.
		/// </summary>
		private string _fName = "firstName";
		private string _lName = "lastName";
		
		private string _locale = string.Empty;
		private string _gender = "-1";
		
		private Devices[] _devices;
		private Picture _picture;
		
		private string _imageUrl = string.Empty;
		private string _bigImageUrl = string.Empty;
		private bool _installed = false;
		
		private string _birthday = string.Empty;
		
		public bool installed {
		    set { _installed = value; }
            get { return _installed; }
		}
		
		public string birthday {
		    set { _birthday = value; }
            get { return getBirthdayInNormalFormat(_birthday); }
		}
		
		public string imageUrl {
		    set { _imageUrl = value; }
            get { return _imageUrl; }
		}
		
		public string bigImageUrl {
		    set { _bigImageUrl = value; }
            get
		    {
		        // An explicitly set URL wins. Otherwise the picture's URL is used, which requires
		        // picture.data to be filled whenever picture is.
		        if(string.IsNullOrEmpty(_bigImageUrl) && _picture != null)
		        {
		            return _picture.data.url;
		        }
		        return _bigImageUrl;
		    }
		}
		
		
		public string gender {
		    set { _gender = value; }
            get { return _gender; }
		}
		
		public string locale {
		    set { _locale = value; }
            get { return _locale; }
		}

		public string id {
		    set { _id = value; }
            get { return _id; }
		}

		public string name {
		    set { _fullName = value; }
            get { return _fullName; }
		}

		public string first_name {
		    set { _fName = value; }
            get { return _fName; }
		}

		public string firstname {
            get { return _fName; }
		}

		public string last_name {
		    set { _lName = value; }
            get { return _lName; }
		}
		
		public string lastname {
            get { return _lName; }
		}

		public Devices[] devices {
		    set { _devices = value; }
            get { return _devices; }
		}

		public Picture picture {
		    set { _picture = value; }
            get { return _picture; }
		}
		
		public FBUserData()
		{
			
		}
		
		/// <summary>
		/// Splits on '/' and swaps the first two parts into day.month.year, filling empty or
		/// missing parts with DD, MM or YY: "12/25/1990" gives "25.12.1990", "12/25" gives
		/// "25.12.YY", and "/25" gives "25.MM.YY". Input that is null, empty or has no slash comes
		/// back as is.
		/// </summary>
		private string getBirthdayInNormalFormat(string birthday)
		{
		    if(string.IsNullOrEmpty(birthday) || birthday.IndexOf('/') == -1)
		        return birthday;
		    string[] birthdayInArray = birthday.Split('/');
		        return (!string.IsNullOrEmpty(birthdayInArray[1]) ? birthdayInArray[1] : "DD") + "." + (!string.IsNullOrEmpty(birthdayInArray[0]) ? birthdayInArray[0] : "MM") + "." + (birthdayInArray.Length > 2 && !string.IsNullOrEmpty(birthdayInArray[2]) ? birthdayInArray[2] : "YY");
		}
	}
	
	public class Picture
	{
	    /// <summary>
	    /// Mirrors the JSON object under picture.data, so LitJson can fill it by field name.
	    /// </summary>
	    public Data data;
	}

	public class Data
	{
	    public int height;
	    public int width;
	    public bool is_silhouette;
	    public string url;
	}

	public class Paging
	{
	    public Cursors cursors;
	}

	public class Cursors
	{
	    public string before;
	    public string after;
	} 

	public class Summary
	{
	    public int total_count;
	}

	public class Devices
	{
	    public string os;
	    public string hardware;
	}
}
