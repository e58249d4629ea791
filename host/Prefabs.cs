using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.ui.DevConsolePopup;
using Engine.Bindings;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace KitchenHost
{
    /// <summary>
    /// What the few prefabs whose content the code counts on would hold: there are no prefab files,
    /// and a prefab built from its class holds only placeholders (README, "Stand-ins").
    /// </summary>
    public partial class GameHost
    {
        /// <summary>
        /// The language item's prefab (LangsWindowView's langItemView) holds one flag image per language
        /// of xml/langs, named after its type: LangItemView takes the language whose type contains a flag's name.
        /// </summary>
        private void langFlags()
        {
            var item = Resources.Load<GameObject>("UI/Windows/LangsWindowView").GetComponent<LangsWindowView>().langItemView.GetComponent<LangItemView>();
            var langs = container.Resolve<Xmls.LangsXmlWrapper>().getLangs();
            for (int i = 0; i < langs.Count && i < item.flags.Length; i++)
                item.flags[i].name = utils.XmlDataAdapter.attrAsString(langs[i], "type");
        }

        /// <summary>
        /// Map 0's view (config/maps.json: maps/bonus/TMapView) holds, after its five level doors, the
        /// door of its bonus level: a door whose DoorData type is "door_5". The other maps' views have none.
        /// </summary>
        private static void bonusDoor()
        {
            var view = Resources.Load<GameObject>("maps/bonus/TMapView").GetComponent<mapLib.TMapView>();
            if (view.doors.Length > Resources.PlaceholderArrayLength)
                return;
            Door door = Object.Instantiate(view.doors[0], view.transform);
            door.name = "bonusDoor";
            field(typeof(DoorData), "_type")
                .SetValue(door.prefab.GetComponent<DoorData>(), "door_5");
            view.doors = view.doors.Append(door).ToArray();
        }

        /// <summary>
        /// A map view's floors hold their level's door and their escalator (one level a floor, xml/game
        /// maps; the bonus door on the first floor, its bonus level's), as a map prefab would: TFloorView
        /// finds them among its children. The doors stand left of the escalators (a walk to a door
        /// that ends at the stairs opens no level).
        /// </summary>
        private static void floorParts()
        {
            foreach (string path in LitJson.JsonMapper.ToObject<string[]>(Resources.Load<TextAsset>("config/maps").text).Distinct())
            {
                var view = Resources.Load<GameObject>(path).GetComponent<mapLib.TMapView>();
                for (int i = 0; i < view.doors.Length; i++)
                {
                    view.doors[i].transform.SetParent(view.floors[i < view.floors.Length ? i : 0].transform, false);
                    view.doors[i].transform.localPosition = new Vector3(-100f, 0f, 0f);
                }
                for (int i = 0; i < view.escalators.Length; i++)
                    view.escalators[i].transform.SetParent(view.floors[i].transform, false);
            }
        }

        /// <summary>
        /// The chest window's prefab (UI/Windows/ChestOpenView) holds one chest a sub of the chest data
        /// (xml/game chests: two), each with its reward slots, price and buy button.
        /// </summary>
        private static void chestItems()
        {
            var view = Resources.Load<GameObject>("UI/Windows/ChestOpenView").GetComponent<ChestOpenView>();
            var chests = (List<ChestOpenItem>)field(typeof(ChestOpenView), "_availableChests").GetValue(view);
            for (int i = chests.Count; i < 2; i++)
            {
                GameObject chest = Resources.BuildPrefab(typeof(ChestOpenItem), "_availableChests" + i);
                chest.transform.SetParent(view.transform, false);
                chests.Add(chest.GetComponent<ChestOpenItem>());
            }
        }

        /// <summary>
        /// The lottery window's ticket (UI/Windows/LotteryWindowView) holds the nine cells LotteryTicket fills.
        /// </summary>
        private static void lotteryCells()
        {
            var view = Resources.Load<GameObject>("UI/Windows/LotteryWindowView").GetComponent<LotteryWindowView>();
            var ticket = (LotteryTicket)field(typeof(LotteryWindowView), "_ticket").GetValue(view);
            var cells = (List<LotteryTicketCell>)field(typeof(LotteryTicket), "_cells").GetValue(ticket);
            for (int i = cells.Count; i < 9; i++)
            {
                GameObject cell = Resources.BuildPrefab(typeof(LotteryTicketCell), "_cells" + i);
                cell.transform.SetParent(ticket.transform, false);
                cells.Add(cell.GetComponent<LotteryTicketCell>());
            }
        }

        /// <summary>
        /// A map view's prefab (config/maps) holds the chefs of the maps it shows (xml/game maps' helps):
        /// a ChefInMap with its chief's id and the ChefInMapView it finds in its children, with the chef's
        /// animators, waiting and giving ("wait", "action", as the view plays them).
        /// </summary>
        private void mapChefs()
        {
            string[] paths = LitJson.JsonMapper.ToObject<string[]>(Resources.Load<TextAsset>("config/maps").text);
            foreach (System.Xml.XmlNode map in container.Resolve<Xmls.GameXmlWrapper>()["maps"].ChildNodes)
            {
                GameObject view = Resources.Load<GameObject>(paths[utils.XmlDataAdapter.attrAsInt(map, "id")]);
                foreach (string id in utils.XmlDataAdapter.attrAsString(map["helps"], "id").Split(','))
                    if (id != "" && !view.GetComponentsInChildren<ChefInMap>(true).Any(c => c.ID.ToString() == id))
                    {
                        GameObject chef = Resources.BuildPrefab(typeof(ChefInMap), "chef" + id);
                        field(typeof(ChefInMap), "_id").SetValue(chef.GetComponent<ChefInMap>(), int.Parse(id));
                        var helper = (Animations.AnimatorControllerHelper)field(typeof(mapLib.ChefInMapView), "animator")
                            .GetValue(chef.GetComponent<mapLib.ChefInMapView>());
                        field(typeof(Animations.AnimatorControllerHelper), "Animators").SetValue(helper,
                            new[] { "wait", "action" }.Select(n => new Animations.AnimatorInfo { name = n, animator = helper.transform.Find(n).GetComponent<Animator>() }).ToArray());
                        chef.transform.SetParent(view.transform, false);
                    }
            }
        }

        /// <summary>
        /// The viral quest window's prefab (UI/Windows/ViralQuestView) holds one item a step of the quest,
        /// each of its ViralQuestItemType, in the enum's order.
        /// </summary>
        private static void viralItems()
        {
            var view = Resources.Load<GameObject>("UI/Windows/ViralQuestView").GetComponent<ViralQuestView>();
            var items = (List<ViralQuestItem>)field(typeof(ViralQuestView), "_viralItems").GetValue(view);
            var types = (ViralQuestView.ViralQuestItemType[])Enum.GetValues(typeof(ViralQuestView.ViralQuestItemType));
            keep(items, types.Length);
            for (int i = 0; i < items.Count; i++)
                items[i].ItemType = types[i];
        }

        /// <summary>
        /// The first offer's prefab (UI/Windows/FirstOfferView) holds three offer items: the first
        /// offer's three packs.
        /// </summary>
        private static void firstOfferItems()
        {
            var view = Resources.Load<GameObject>("UI/Windows/FirstOfferView").GetComponent<FirstOfferView>();
            var items = (List<FirstOfferItemView>)field(typeof(FirstOfferView), "_offerItems").GetValue(view);
            keep(items, 3);
        }

        /// <summary>
        /// The chef's prefab (library "Girl") holds one animator per animation TMyPers plays: standing
        /// (idle0) and walking in eight facings (0..7), each with 0, 1 or 2 items carried, the idle
        /// variants and the happy ones. No clip plays here, so no animation event ends them.
        /// </summary>
        private static void chefAnimators()
        {
            var chef = Resources.Load<GameObject>("kitchen/GirlView").GetComponent<kitchenLib.GirlView>();
            var names = new List<string> { "idle1_0", "idle2_0", "idle3_0", "happy", "happy_2", "happy_3", "happy_4" };
            foreach (string pose in new[] { "idle0", "0", "1", "2", "3", "4", "5", "6", "7" })
                for (int items = 0; items < 3; items++)
                    names.Add(pose + "_" + items);
            chef.Animators = names.Select(n => new Animations.AnimatorInfo { name = n, animator = chef.transform.Find(n).GetComponent<Animator>() }).ToArray();
        }

        /// <summary>
        /// The windows' texts, lists and inputs that the code binds to the window's model (Engine.Bindings):
        /// the message box's title, text and button label, the no-connection window's description (a
        /// localization key), the error popup's error, and the developer console's host list (rows of
        /// HostsItemView, which the view owns) and its gold, money and keys amounts (typed as numbers).
        /// </summary>
        private static void windowBindings()
        {
            foreach (string property in new[] { "title", "text", "closeButtonText" })
                boundText("UI/Windows/MessageBoxView", property, TextBindingType.valueAsString);
            boundText("UI/Windows/NoConnectionView", "descriptionStringId", TextBindingType.formattedKey);
            boundText("UI/Windows/ErrorPopupView", "error", TextBindingType.valueAsString);

            var console = Resources.Load<GameObject>("UI/Windows/DevConsoleView").GetComponent<DevConsoleView>();
            var main = ((GameObject)field(typeof(DevConsoleView), "_mainContent").GetValue(console)).transform;
            var hosts = bound<Transform, CollectionBinding>(main, "hosts");
            hosts.valuePropertyName = "hosts";
            hosts.owner = console;
            Resources.BuildPrefab(typeof(HostsItemView), "item_0").transform.SetParent(hosts.transform, false);
            foreach (string property in new[] { "goldToAdd", "moneyToAdd", "keysToAdd" })
            {
                var amount = bound<InputField, InputFieldBinding>(main, property);
                amount.valuePropertyName = property;
                amount.saveAs = SaveValueType.asInt;
            }
        }

        /// <summary>A text of the window's prefab showing a property of its model: its value, or the localized text of the key it holds.</summary>
        private static void boundText(string prefab, string property, TextBindingType type)
        {
            bound<Text, TextBinding>(Resources.Load<GameObject>(prefab).transform, property).bindingDesc =
                new TextBindigDesc { bindingType = type, stringId = "{0}", valuePropertyName = new[] { property } };
        }

        /// <summary>
        /// A part of a window's prefab as its file holds it (its own components, no placeholders), named
        /// after the property: the UI component and its binding to the window's model, which follows the
        /// model's changes.
        /// </summary>
        private static B bound<C, B>(Transform parent, string name) where C : Component where B : UIBinding<C>
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<C>();
            B binding = go.AddComponent<B>();
            binding.valueSourceType = ValueSourceType.model;
            binding.updateType = UpdateType.listenField;
            go.transform.SetParent(parent, false);
            go.SetActive(true);
            return binding;
        }

        /// <summary>A private field the prefab sets (the inspector's serialized fields).</summary>
        private static System.Reflection.FieldInfo field(Type type, string name)
        {
            return type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        }

        /// <summary>A prefab list holding its first count items: the placeholders past them are switched off.</summary>
        private static void keep<T>(List<T> items, int count) where T : Component
        {
            for (int i = items.Count - 1; i >= count; i--)
            {
                items[i].gameObject.SetActive(false);
                items.RemoveAt(i);
            }
        }
    }
}
