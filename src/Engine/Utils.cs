/*
 * Static helpers shared by the engine. They load JSON-described objects through a resource manager
 * or loader and strip file extensions. Two coroutines mirror the progress of a WWW request or an
 * AsyncOperation into an AsyncProcess. Others build a hierarchy path for a scene object, fill a
 * dictionary from alternating keys and values, parse XML without comments and read the current
 * Unix time.
 */
using System;
using externalLib;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

namespace Engine
{
	///<summary>Single point of access to different auxiliary constructs</summary>
	/**
	 * It's all kinds of helpers, extension methods and addidional services.
	 * Class designed to be static.
	 */
	public static class Utils
	{
		//old version
		public static T loadObjectFromJson<T>(string path, IResourceManager resMgr)
		{
			string source = resMgr.loadText(path);
			return source.ToObject<T>();
		}

		//real version
		public static T loadObjectFromJson<T>(string path, IResourceLoader resLdr)
		{
			string source = resLdr.loadText(path);
			return source.ToObject<T>();
		}
		
		
		public static string removeFileExtension(string path)
		{
			string ext = Path.GetExtension(path);

			if(String.IsNullOrEmpty(ext))
				return path;

			// GetExtension includes the dot, so "ui/main.json" becomes "ui/main"; a path without
			// an extension is returned unchanged.
			return path.Substring(0, path.Length - ext.Length);
		}
		
		
		public static IEnumerator waitForWWW(WWW www, AsyncProcess res, Action onCompleted)
		{
			// Polls once per frame until the request finishes or reports an error, copying its
			// progress on each pass.
			while(!www.isDone && String.IsNullOrEmpty(www.error))
			{
				res.progress = www.progress; 
				yield return null;
			}

			if(String.IsNullOrEmpty(www.error))
			{
				// On success the WWW itself becomes the result and progress is forced to 1; on
				// error only the error text is stored, and progress keeps its last value.
				res.result = www;
				res.progress = 1f;
			}
			else
			{
				res.error = www.error;
			}
			
			res.isDone = true;

			if(onCompleted != null)
				onCompleted();
		}
		
		
		public static IEnumerator waitForAsyncOperation(AsyncOperation ao, AsyncProcess res, Action onCompleted)
		{
			while(!ao.isDone)
			{
				res.progress = ao.progress;
				yield return null;
			}
			
			res.progress = 1f;
			// isDone is set before onCompleted runs, so the callback sees a finished process.
			res.isDone = true;

			if(onCompleted != null)
				onCompleted();
		}
		

		//add recursive to parents
		public static string createFullNameOfObject(UnityEngine.Object obj)
		{
			if(obj == null)
				return "null";

			StringBuilder path = new StringBuilder(obj.name);

			GameObject go = null;
			
			if(obj is GameObject)
			{
				go = (GameObject)obj;
			}
			else if(obj is Component)
			{
				go = ((Component)obj).gameObject;
			}
			
			if(go != null)
			{
				// Walks up to the root, prepending each ancestor's name; for example, Button under
				// Panel under Canvas gives "Canvas/Panel/Button". Objects that are neither a
				// GameObject nor a Component yield just their own name.
				while(go.transform.parent != null)
				{
					go = go.transform.parent.gameObject;
					path.Insert(0, '/');
					path.Insert(0, go.name);
				}
			}

			return path.ToString();
		} //createFullNameOfObject


		//extension methods for Dictionary<string,object>
		public static Dictionary<string,object> addKeyValues(
			this Dictionary<string,object> dictionary, params object[] keyValues)
		{
			int pairCount = keyValues != null ? keyValues.Length : 0;

			// Arguments alternate key, value; an odd count throws, and null counts as zero pairs.
			// Example: ("a", 1, "b", 2) gives pairCount 2 and adds a→1 and b→2. Keys go through
			// ToString, and Dictionary.Add throws on a key that is already present.
			if(pairCount % 2 != 0)
				throw new ArgumentException( String.Format("wrong key count: {0}", pairCount), "keyValues");
			
			pairCount /= 2;
			
			for(int i=0, j=0; i < pairCount; i++, j+=2)
			{
				dictionary.Add(keyValues[j].ToString(), keyValues[j+1]);
			}
			
			return dictionary;
		}
		
		
		/**
		 * type of xml is slightly different from xmldata in engine,
		 * so we'll process it separately.
		 * 
		 * take into account comments and spaces before xml description (optional)
		 */
		public static XmlDocument loadXmlWithoutComments(string xml) {
			XmlDocument doc = new XmlDocument();
			
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreComments = true; 
			// A null resolver keeps the reader from fetching external resources such as DTDs.
			settings.XmlResolver = null;
			
			using(var sreader = new StringReader(xml))
			using(XmlReader reader = XmlReader.Create(sreader, settings))
			{
				doc.Load(reader);
			}
			
			return doc;
		} //loadXmlWithoutComments


		public static int unixTime()
		{
			// Whole seconds since the Unix epoch, truncated by the int cast.
			int timeNow = (int)(DateTime.UtcNow - new DateTime (1970, 1, 1)).TotalSeconds;
			return timeNow;
		}
	} //class Utils
}
