/*
 * Merges locally kept progress data into the "response" object of a server JSON reply and returns
 * the whole reply re-serialized. modify walks every top-level key of the progress data. The "u"
 * and "p" sections are merged field by field. Other keys are renamed or unwrapped into the shape
 * the response uses, and keys the response lacks are mostly only logged. When zeroPack is set,
 * checkEndedOffers first strips offer blocks that progress lacks, and keys other than "u" and "p"
 * are copied as they are, with "aa" merged per entry by checkZeroActiveActionsData. The "vq"
 * sub-object goes through updateVQ or updateVQCopy, which turn progress lists into counters.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;
using utils;

namespace Server
{
	/* Helper for updating: p.body, u.body */
	public static class AIModifyHelper
	{
		public static string modify(JsonData progressData, string aiBody, bool zeroPack = false)
		{
			// response is the node held inside json, so every write to it below shows up in the
			// string serialized from json at the end.
			var json = externalLib.Json.ToObject(aiBody);
			var response = json["response"];


			Debug.Log("\n---------------------AI MODIFICATION START----------------------");
			var keys = ((IDictionary)progressData).Keys;
			// Must run before the loop: it removes "bp" and "l" from the response when progress
			// lacks them, and the zeroPack branch below re-adds them when progress has them, so
			// both end up matching progress.
			if (zeroPack)
				checkEndedOffers(progressData, response);
			foreach (string key in keys)
			{
				var item = progressData[key];

				// "u" and "p" - have similar keys inside
				if (key == "u" || key == "p")
				{
					ICollection uKeys = ((IDictionary)progressData[key]).Keys;
					foreach (string uKey in uKeys)
					{
						// A sub-key is merged only when the response already holds both the
						// section and that sub-key; when it does not, only "vq" is still written,
						// at the response's top level.
						if (JsonDataAdapter.hasOwnProperty(response, key) && JsonDataAdapter.hasOwnProperty(response[key], uKey))
						{
							if (uKey == "dl")
							{
								if (JsonDataAdapter.hasOwnProperty(progressData[key][uKey], "e"))
								{
									// The progress "e" value feeds both fields: e = 1 gives s =
									// true and q = 1, while e = 0 gives s = false and q = 0.
									// int.Parse throws if "e" does not print as an integer.
									var v = int.Parse(progressData[key][uKey]["e"].ToString());
									if (JsonDataAdapter.hasOwnProperty(response[key][uKey], "s"))
									{
										response[key][uKey]["s"] = v == 1 ? true : false;
										response[key][uKey]["q"] = v;
									}
								}
							}
							else if (uKey == "ap")
							{
								// "ap" is lifted out of its section: it is written to
								// response["ap"], not response[key]["ap"].
								response[uKey] = progressData[key][uKey];
							}
							else if (uKey == "vq")
							{
								updateVQ(progressData, response, key, uKey);
							}
							else if (key == "u" && (uKey == "g" || uKey == "m"))
							{
								//client values must be on server
							}
							else
							{
								// Any other sub-key is replaced wholesale by the progress value.
								response[key][uKey] = progressData[key][uKey];
							}
						}
						else
						{
							if (uKey == "vq")
							{
								// The response section lacks "vq" here, so the copy is built at
								// the top-level response["vq"].
								updateVQCopy(progressData, response, key, uKey);
							}
							else
							{
								Debug.LogFormat("\t[ AIModifyHelper field {0} doesn't contains {1}", key, uKey);
							}
						}
					}
				}
				else if (zeroPack)
				{
					if (JsonDataAdapter.hasOwnProperty(response, key))
					{
						// In zeroPack mode other keys skip the renaming done further down; "aa"
						// alone is merged per entry, and everything else present in the response
						// is overwritten by the progress value.
						if (key == "aa")
							response[key] = checkZeroActiveActionsData(item, response[key]);
						else
							response[key] = item;
					}
					else
					{
						// "bp" and "l" are the only keys added when the response lacks them; any
						// other missing key is only logged.
						if (key == "bp" || key == "l")
						{
							response[key] = item;
						}
						else
							Debug.LogFormat("\t[ AIModifyHelper ZeroPack field {0} NOT modified", key);
					}
				}
				else if (JsonDataAdapter.hasOwnProperty(response, key))
				{
					if (key == "g")
					{
						// Progress wraps some values one level deeper than the response: g.g
						// becomes response g, t.t becomes response t and t.c is published as the
						// separate response key "ct".
						response[key] = progressData[key][key];
					}
					else if (key == "t")
					{
						if (JsonDataAdapter.hasOwnProperty(progressData[key], key))
						{
							response[key] = progressData[key][key];
						}
						if (JsonDataAdapter.hasOwnProperty(progressData[key], "c"))
						{
							if (!JsonDataAdapter.hasOwnProperty(response, "ct"))
							{
								JsonData dt = new JsonData();
								dt.SetJsonType(JsonType.Array);
								response["ct"] = dt;
							}
							response["ct"] = progressData[key]["c"];
						}
					}
					else if (key == "ur" || key == "pr")
					{
						// An empty "ur" or "pr" section leaves the response value as it is;
						// otherwise its "u" entry replaces it.
						if (progressData[key].Count > 0)
						{
							response[key] = progressData[key]["u"];
						}
					}
					else if (key == "i")
					{
						// Progress i.i becomes response i, and progress i.e, when present, becomes
						// response oi.
						response[key] = progressData[key]["i"];
						if (JsonDataAdapter.hasOwnProperty(progressData[key], "e"))
						{
							response["oi"] = progressData[key]["e"];
						}
					}
					else
					{
						response[key] = progressData[key];
					}
				}
				else
				{
					Debug.LogFormat("\t[ AIModifyHelper field {0} NOT modified", key);
				}
			}
			Debug.Log("---------------------AI MODIFICATION END----------------------\n\n");
			// Serializes the whole parsed document, wrapper included, not only the response node.
			var ret = externalLib.Json.ToJson(json, false, false);
			return ret;
		}

		/// <summary>
		/// For each index, an entry with both end_time and time gets time set to its end_time, and
		/// an entry without end_time is taken from progress unchanged; an entry with end_time but
		/// no time is left alone. When progress is an array, the response is patched in place and
		/// must have an entry at each index progress has; when progress is an object, a matching
		/// entry makes progress itself the result. Example: progress [{time:5,end_time:9}] with
		/// response [{time:5}] gives response [{time:9}].
		/// </summary>
		private static JsonData checkZeroActiveActionsData(JsonData progressData, JsonData aiResponseData)
		{
			// An empty progress value is returned as the result, so it replaces the response
			// value.
			if (progressData.Count <= 0)
				return progressData;

			for (int key = 0; key < progressData.Count; key++)
			{
				if (JsonDataAdapter.hasOwnProperty(progressData[key], "end_time"))
				{
					if (JsonDataAdapter.hasOwnProperty(progressData[key], "time"))
					{
						if (progressData.IsObject)
						{
							progressData[key]["time"] = progressData[key]["end_time"];
							aiResponseData = progressData;
						}
						else
							aiResponseData[key]["time"] = progressData[key]["end_time"];
					}
				}
				else
				{
					if (progressData.IsObject)
					{
						aiResponseData = progressData;
					}
					else
						aiResponseData[key] = progressData[key];
				}
			}
			return aiResponseData;
		}

		/// <summary>
		/// Removes "bp" from the response when progress has no "bp", and likewise "l"; keys that
		/// progress does have are left for modify to copy.
		/// </summary>
		private static void checkEndedOffers(JsonData progressData, JsonData aiResponseData)
		{

			bool single = JsonDataAdapter.hasOwnProperty(progressData, "bp");
			bool common = JsonDataAdapter.hasOwnProperty(progressData, "l");
			if (!single)
			{
				if (JsonDataAdapter.hasOwnProperty(aiResponseData, "bp"))
					JsonDataAdapter.removeProperty(aiResponseData, "bp");
			}
			if (!common)
			{
				if (JsonDataAdapter.hasOwnProperty(aiResponseData, "l"))
					JsonDataAdapter.removeProperty(aiResponseData, "l");
			}
		}

		/// <summary>
		/// Writes the progress section's "vq" into the top-level response["vq"]. An array-typed
		/// progress "vq" is skipped entirely. Scalars g, w, st and s are copied, a progress "i"
		/// becomes the "h" of an {m, h} object, and a progress "l" list becomes a count.
		/// </summary>
		private static void updateVQCopy(JsonData progressJsonData, JsonData responseData, string key, string iNkey)
		{
			if (!progressJsonData[key][iNkey].IsArray)
			{
				// set iNkey if not created
				if (!JsonDataAdapter.hasOwnProperty(responseData, iNkey)
					|| (responseData[iNkey].IsArray && responseData[iNkey].Count == 0))
				{
					// A missing or empty-array response vq is replaced by an empty object so named
					// fields can be set on it.
					responseData[iNkey] = new JsonData();
					responseData[iNkey].SetJsonType(JsonType.Object);
				}

				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "g"))
				{
					responseData[iNkey]["g"] = progressJsonData[key][iNkey]["g"];
				}
				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "w"))
				{
					responseData[iNkey]["w"] = progressJsonData[key][iNkey]["w"];
				}
				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "st"))
				{
					responseData[iNkey]["st"] = progressJsonData[key][iNkey]["st"];
				}
				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "s"))
				{
					responseData[iNkey]["s"] = progressJsonData[key][iNkey]["s"];
				}

				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "i"))
				{
					// An existing response "i" is updated only if it already has "h"; otherwise it
					// is left as it is.
					if (JsonDataAdapter.hasOwnProperty(responseData[iNkey], "i"))
					{
						if (JsonDataAdapter.hasOwnProperty(responseData[iNkey]["i"], "h"))
						{
							responseData[iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
						}
					}
					else
					{
						// A new "i" gets m = 3 and h set to the progress value.
						responseData[iNkey]["i"] = new JsonData();
						if (!JsonDataAdapter.hasOwnProperty(responseData[iNkey]["i"], "m"))
						{
							responseData[iNkey]["i"]["m"] = 3;
						}
						responseData[iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
					}
				}

				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "l"))
				{
					if (JsonDataAdapter.hasOwnProperty(responseData[iNkey], "l"))
					{
						if (JsonDataAdapter.hasOwnProperty(responseData[iNkey]["l"], "h"))
						{
							// h counts the progress list: with progress l = [3, 4, 5], h becomes
							// 3.
							var p = JsonDataAdapter.toArray(progressJsonData[key][iNkey]["l"]);
							responseData[iNkey]["l"]["h"] = (int)p.Length;
						}
					}
					else
					{
						// A new "l" gets m = 15 and h = 0, not the list length.
						responseData[iNkey]["l"] = new JsonData();
						if (!JsonDataAdapter.hasOwnProperty(responseData[iNkey]["l"], "m"))
						{
							responseData[iNkey]["l"]["m"] = 15;
						}
						responseData[iNkey]["l"]["h"] = 0;
					}
				}
			}
		}

		/// <summary>
		/// Same as updateVQCopy but writes into response[key][iNkey].
		/// </summary>
		private static void updateVQ(JsonData progressJsonData, JsonData responseData, string key, string iNkey)
		{
			// An array-typed progress "vq" is skipped. modify only calls this when
			// response[key][iNkey] exists, so the next check replaces it only when it is an empty
			// array.
			if (!progressJsonData[key][iNkey].IsArray)
			{
				// set key if not created
				if (!JsonDataAdapter.hasOwnProperty(responseData, key)
					|| (responseData[key][iNkey].IsArray && responseData[key][iNkey].Count == 0))
				{
					responseData[key][iNkey] = new JsonData();
					responseData[key][iNkey].SetJsonType(JsonType.Object);
				}

				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "g"))
				{
					responseData[key][iNkey]["g"] = progressJsonData[key][iNkey]["g"];
				}
				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "w"))
				{
					responseData[key][iNkey]["w"] = progressJsonData[key][iNkey]["w"];
				}
				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "st"))
				{
					responseData[key][iNkey]["st"] = progressJsonData[key][iNkey]["st"];
				}
				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "s"))
				{
					responseData[key][iNkey]["s"] = progressJsonData[key][iNkey]["s"];
				}

				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "i"))
				{
					// When the response vq "i" has no "h", it is replaced by a new object with m =
					// 3 and h taken from progress.
					if (JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["i"], "h"))
					{
						responseData[key][iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
					}
					else
					{
						responseData[key][iNkey]["i"] = new JsonData();
						if (!JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["i"], "m"))
						{
							responseData[key][iNkey]["i"]["m"] = 3;
						}
						responseData[key][iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
					}
				}

				if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "l"))
				{
					// Same counting as updateVQCopy: h becomes the length of progress l, and a
					// fresh "l" gets m = 15 and h = 0.
					if (JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["l"], "h"))
					{
						var p = JsonDataAdapter.toArray(progressJsonData[key][iNkey]["l"]);
						responseData[key][iNkey]["l"]["h"] = (int)p.Length;
					}
					else
					{
						responseData[key][iNkey]["l"] = new JsonData();
						if (!JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["l"], "m"))
						{
							responseData[key][iNkey]["l"]["m"] = 15;
						}
						responseData[key][iNkey]["l"]["h"] = 0;
					}
				}
			}
		}
	}
}
