using System;
using System.Xml;
using app;
using Engine;
using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// Model for the tournament reward window. The reward is the coins of the player's place,
	/// already given by the server with the tournament's end notice, so the window only shows it.
	/// </summary>
	public class TournamentRewardModel : ITournamentRewardModel
	{
		public const string field_reward = "reward";

		private readonly IUIManager _uiManager;
		private readonly ILibrary _library;

		public Action<string, object, object> OnChanged { get; set; }

		public TournamentRewardModel(IUIManager uiManager, ILibrary library)
		{
			_uiManager = uiManager;
			_library = library;
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		/// <summary>
		/// Raises the reward as one gift item node, id "gold" with the value as its count.
		/// </summary>
		public void setData(int value)
		{
			XmlElement item = new XmlDocument().CreateElement("item");
			item.SetAttribute("id", "gold");
			item.SetAttribute("count", value.ToString());
			WindowModelHelper.safeCall(OnChanged, field_reward, null, item);
		}

		public Sprite getImage(string idKey)
		{
			return kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
		}

		public void close(bool isCanceled)
		{
			_uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
		}
	}
}
