using System;
using System.Xml;
using app;
using Engine;
using LitJson;
using Server;
using UnityEngine;
using Zenject;

namespace Kitchen
{
	/// <summary>
	/// Model for the tournament reward window. The tournament's end notice names the reward's range
	/// (the player's place); the window shows its coins, and getting them claims the range on the game
	/// server, which pays it.
	/// </summary>
	public class TournamentRewardModel : ITournamentRewardModel
	{
		public const string field_reward = "reward";

		private readonly IUIManager _uiManager;
		private readonly ILibrary _library;

		[Inject]
		private readonly Net.IServerFacade _serverFacade;

		private int _range;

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
		/// Raises the reward as one gift item node, id "gold" with the coins of the range (the place
		/// in the tournament's rewards) as its count.
		/// </summary>
		public void setData(int value)
		{
			_range = value;
			XmlElement item = new XmlDocument().CreateElement("item");
			item.SetAttribute("id", "gold");
			item.SetAttribute("count", Game.instance.tourXML.getRewards()[value - 1].ToString());
			WindowModelHelper.safeCall(OnChanged, field_reward, null, item);
		}

		public Sprite getImage(string idKey)
		{
			return kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
		}

		public void close(bool isCanceled)
		{
			if (!isCanceled)
				_serverFacade.getTournamentReward(paid, null, _range.ToString());
			_uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
		}

		private static void paid(object answer)
		{
			int gold = (int)((JsonData)answer)["r"]["gold"];
			Game.instance.user.gold += gold;
			LocalServer.instance.user.addGold(gold);
		}
	}
}
