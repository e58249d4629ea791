using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Engine;
using itemsLib;
using kitchenLib;
using shop;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Xmls;
using Zenject;

namespace Kitchen
{
	/// <summary>
	/// The kitchen screen. It runs the kitchen of its start data (or the shop, which shows the same
	/// kitchen) and gives the kitchen its layers, panels and the item and device clips placed under
	/// items. The pause, back-from-shop and training buttons report through the presenter.
	/// </summary>
	public class MainGameView : MonoBehaviour, IMainGameView
	{
		[Inject]
		private DiContainer _container;

		public GameObject decor0;
		public GameObject decor1;
		public Text trainingText;
		public Button trainingButton;
		public GameObject pauseButton;
		public GameObject boostersPanel;
		public Transform gamePanels;
		public Button backShopButton;

		public Transform guestsLayer;
		public Transform shadowLayer;
		public Transform persLayer;
		public Transform rewardLayer;
		public Transform UI;

		public Transform heart_progress_gold_mc;
		public Transform heart_progress_mc_heart;
		public Transform progressMarkersStartPoint;
		public Transform progressMarkersEndPoint;
		public Transform[] starPoints;

		public RecipePanel recipePanel;

		[SerializeField]
		private Transform _items;

		private IMainGamePresenter _presenter;

		private void Start()
		{
			// The in-game booster bar the prefab holds on boostersPanel, injected as its parts are.
			_container.Inject(boostersPanel.GetComponent<IngameBoosterPanel>());
			pauseButton.GetComponent<Button>().onClick.AddListener(() => _presenter.pausePressed());
			backShopButton.onClick.AddListener(exitPressed);
			trainingButton.onClick.AddListener(exitPressed);
		}

		private void OnApplicationPause(bool pause)
		{
			_presenter.setApplicationPause(pause);
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IMainGamePresenter) presenter;
		}

		/// <summary>
		/// The shop leaves after its location (shopAfterLocID); a kitchen gets its map, level,
		/// premium items, boosters, the training recipe id when there is one, and the callback for
		/// its requests.
		/// </summary>
		public void showKitchen(StartKitchenData modelStartData)
		{
			addKitchenClips();
			if (modelStartData.isShop)
			{
				TNewShop shop = _container.Resolve<TNewShop>();
				shop.setClips(this);
				shop.init(modelStartData.shopAfterLocID);
			}
			else
			{
				TKitchen kitchen = _container.Resolve<TKitchen>();
				kitchen.setClips(this);
				kitchen.init(modelStartData.map, modelStartData.location, modelStartData.premium, modelStartData.boosters,
					modelStartData.tryRecipe != null ? modelStartData.tryRecipe.attrAsString("id") : null,
					modelStartData.kitchenCallback);
			}
		}

		public void kitchenFinished(KitchenResult kitchenResult)
		{
			_presenter.kitchenFinished(kitchenResult);
		}

		/// <summary>
		/// Leaving the shop or a training run.
		/// </summary>
		private void exitPressed()
		{
			kitchenFinished(new KitchenResult { type = KitchenResult.RESULT_EXIT });
		}

		#region items
		/// <summary>
		/// The kitchen scene's clips under items, which no scene file gives here: one "item{id}" clip
		/// per ingredient and one "{pic}_{ids}_" clip per device type, named with every id of the
		/// type (e.g. "pot_20001_20002_20003_20004_"), built from the game data as blank prefab parts
		/// and injected as the prefab's own parts are (the parts of a device clip's nested prefab,
		/// itemContainer and progressBar, are supplied when asked for).
		/// </summary>
		private void addKitchenClips()
		{
			if (_items.childCount > 0)
				return;
			XmlElement items = _container.Resolve<GameXmlWrapper>()["items"];
			foreach (XmlNode prod in items.getChildrenOfType("prod"))
				if (prod["recipes"] == null)
					addClip("item" + prod.attrAsString("id")).AddComponent<ItemView>();
			var names = new Dictionary<int, string>();
			List<XmlNode> devices = items.getChildrenOfType("item");
			foreach (XmlNode item in devices)
				if (item.attrAsInt("id") == item.attrAsInt("type"))
					names[item.attrAsInt("type")] = item.attrAsString("pic") + "_";
			foreach (XmlNode item in devices)
				if (names.ContainsKey(item.attrAsInt("type")))
					names[item.attrAsInt("type")] += item.attrAsString("id") + "_";
			foreach (KeyValuePair<int, string> type in names)
			{
				ItemDeviceView device = addClip(type.Value).AddComponent<ItemDeviceView>();
				addAnimators(device.gameObject.AddComponent<DeviceData>(), devices.FindAll(item => item.attrAsInt("type") == type.Key));
			}
			_container.InjectGameObject(_items.gameObject);
		}

		/// <summary>
		/// A device clip's animations: one animator per item of its type, named after the item's pic
		/// (animConfig maps the item id to it). Animators is the helper's private serialized field,
		/// which the scene's clip fills.
		/// </summary>
		private static void addAnimators(DeviceData data, List<XmlNode> items)
		{
			data.animConfig = items.ConvertAll(item => new DeviceData.AnimConfig { itemId = item.attrAsInt("id"), animatorName = item.attrAsString("pic") }).ToArray();
			Animations.AnimatorControllerHelper helper = data.transform.Find("_animator").GetComponent<Animations.AnimatorControllerHelper>();
			typeof(Animations.AnimatorControllerHelper).GetField("Animators", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(helper, data.animConfig.Select(config => new Animations.AnimatorInfo { name = config.animatorName, animator = helper.transform.Find(config.animatorName).GetComponent<Animator>() }).ToArray());
		}

		private GameObject addClip(string name)
		{
			GameObject clip = Instantiate(Resources.Load<GameObject>("kitchen/" + name), _items);
			clip.name = name;
			clip.SetActive(false);
			return clip;
		}

		public int itemsCount()
		{
			return _items.childCount;
		}

		public Transform items_getChild(int index)
		{
			return _items.GetChild(index);
		}

		/// <summary>
		/// The direct child of items with that name, or null (items lacks a clip for that name; it
		/// supplies none).
		/// </summary>
		public Transform items_getChild(string name)
		{
			foreach (Transform child in _items)
				if (child.name == name)
					return child;
			return null;
		}

		/// <summary>
		/// The item clip of that name anywhere under items, or null.
		/// </summary>
		public Transform findItem(string name)
		{
			return _items.FindChildRecursive(name);
		}

		/// <summary>
		/// The first device clip under items whose name holds the prefix (devices are named with
		/// "_{id}_"), or null.
		/// </summary>
		public Transform findDevice(string prefix)
		{
			foreach (Transform child in _items.GetComponentsInChildren<Transform>(true))
			{
				if (child != _items && child.name.Contains(prefix))
					return child;
			}
			return null;
		}
		#endregion
	}
}
