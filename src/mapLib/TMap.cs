/*
 * Models one map, built from the maps XML node that matches its id. Zenject calls init after
 * construction. init reads the map node, creates bonus locations, adds a post for each post XML
 * child and parses the cook-book ids. It then builds the regular locations through show and
 * creates or refreshes the shared chef characters. show frees the old locations and creates one
 * TLocation per level id from locationsfrom to locationsto. It then picks the current level and
 * the navigator's default page, and sets up the player zone and the cook book. Bonus locations and
 * characters are held in static lists shared by all maps.
 */
using LitJson;
using Xmls;
using Models;
using Zenject;
using Engine;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using utils;
using app;

namespace mapLib
{
	public class TMap
	{
		public readonly int id;
		
		public int kitchenID;

		public List<int> cookBookTasksId;	//индексы заданий для мини-игры 

		public List<int> cookBookRewardsId;

		public TPlayerZonesController playerZone;

		public List<TLocation> locations;

		/// <summary>
		/// Replaced by each map's initBonusLevel, so it holds the bonus locations of the map
		/// initialised most recently; updateBonusLevel walks it.
		/// </summary>
		public static List<TLocation> _bonusLevel;
		/// <summary>
		/// A value of -1 means no start level; show honours a start level only when it does not
		/// exceed the user's max open level.
		/// </summary>
		public static int startLevel = -1;
		
		public XmlNode mapXML;

		readonly GameXmlWrapper _gameXml;
		readonly TLocationFactory _locationFactory;

		readonly IPosts _posts;
		readonly IUnlocksAll _unlocks;

		readonly ILog _log;
		readonly IMUser _user;

		readonly TMapNavigator _mapNavigator;
		
		/// <summary>
		/// Shared across maps; createCharacters looks a character up by id before adding it, so
		/// each id is added once and later only updated.
		/// </summary>
		public readonly static List<MCharacter> characters = new List<MCharacter>();

		XmlNode _chiefsHelp;

		public TMap(int mapId, GameXmlWrapper gameXml, TLocationFactory locationFactory, IPosts posts,
			ILog log, IMUser user, TMapNavigator mapNavigator, TPlayerZonesController playerZone, IUnlocksAll unlocksAll)
		{
			id = mapId;
			_unlocks = unlocksAll;
			_gameXml = gameXml;
			_locationFactory = locationFactory;
			_posts = posts;
			_log = log;
			_user = user;
			_mapNavigator = mapNavigator;
			this.playerZone = playerZone;
		}

		private int _currentLevel = -1;
		public int currentLevel
		{
			get { return _currentLevel; }
		}

		public IPosts Posts
		{
			get { return _posts; }
		}

		/// <summary>
		/// mapXML is looked up first because every following step reads it.
		/// </summary>
		[Inject]
		public void init()
		{
			mapXML = _gameXml["maps"].findChild(x => x.attrAsInt("id") == id);
			_chiefsHelp = _gameXml["chiefshelp"];

			kitchenID = mapXML.attrAsInt("kitchenID");

			initBonusLevel();
			initPost();
			initUnlocks();
			initClouds(id);
			initCookBookIds();

			show(true);
			
			createCharacters();
		}

		void initClouds(int value)
		{
		}

		void initUnlocks()
		{
		}

		void initPost()
		{
			// The posts xml must be assigned before init, because both this loop and addPost
			// depend on it.
			foreach (XmlNode node in _posts.xml.ChildNodes)
			{
				_posts.addPost(node.attrAsInt("id"), this.id);
			}
		}

		void initCookBookIds()
		{
			cookBookRewardsId = new List<int>();
			cookBookTasksId = new List<int>();
			// reward_id and task_id are comma-separated integers, so "4,7,9" gives 4, 7 and 9; an
			// empty entry makes int.Parse throw.
			var ids = mapXML["cookbooktasks"].attrAsString("reward_id").Split(',').ToList();

			for (int i = 0; i < ids.Count; i++)
			{
				cookBookRewardsId.Add(int.Parse(ids[i]));
			}

			var ids2 = mapXML["cookbooktasks"].attrAsString("task_id").Split(',').ToList();

			for (int i = 0; i < ids2.Count; i++)
			{
				cookBookTasksId.Add(int.Parse(ids2[i]));
			}
		}

		public void UpdateCharacterStates()
		{
			// Blank entries, such as one after a trailing comma, are skipped; only characters
			// already in the shared list are updated.
			var helps = mapXML["helps"].attrAsString("id").Split(',');
			for (int i = 0; i < helps.Length; i++)
			{
				if (helps[i] != string.Empty)
				{
					var chef = characters.Find(c => c.id.ToString() == helps[i]);
					if (chef != null)
					{
						chef.UpdateLocalState(_user.level);
					}
				}
			}
		}

		void createCharacters()
		{
			var helps = mapXML["helps"].attrAsString("id").Split(',');
			for (int i = 0; i < helps.Length; i++)
			{
				if (helps[i] != string.Empty)
				{
					// A help id with no matching chiefshelp node is skipped.
					var x = _chiefsHelp.findChild(user => user.attrAsString("id") == helps[i]);
					if (x != null)
					{
						var ch = characters.Find(c => c.id.ToString() == helps[i]);

						if (ch == null)
						{
							ch = new MCharacter(new RewardDataVO() { nodeXml = x });
							characters.Add(ch);
						}
						else
						{
							ch.updateXML(x);
						}
					}
				}
			}
		}
		
		void initBonusLevel()
		{
			_bonusLevel = new List<TLocation>();
			
			// For each level id the helper passes back, a TLocation is created with the bonus flag
			// set.
			TMapHelper.initBonusLevel(mapXML, levId =>
			{
				var loc = (TLocation)_locationFactory.Create(this, levId, true);
				_bonusLevel.Add(loc);
			});
		}

		public void showAchievement()
		{
		}

		public void show(bool updatePlayer = false)
		{
			clear();

			TLocation playerLocation = null;
			locations = new List<TLocation>();
			int locFrom = mapXML.attrAsInt("locationsfrom");
			int locTo = mapXML.attrAsInt("locationsto");
			
			for (int i = locFrom; i <= locTo; i++)
			{
				TLocation location = (TLocation) _locationFactory.Create(this, i, false);

				locations.Add(location);
				
				// A location matches when it is the user's highest open level during a player
				// update and is not already current, or when it is an open start level. For
				// example, startLevel -1, max open level 12, updatePlayer true and current -1 make
				// location 12 match.
				if ((location.id == _user.maxOpenLevelId && updatePlayer && _currentLevel != location.id) || (startLevel >= 0 && location.id == startLevel 
				                                                                                                     && startLevel <= _user.maxOpenLevelId))
				{
					// With a start level set, the current level is replaced only while it is below
					// startLevel; with none set, every match replaces it.
					if (startLevel < 0 || _currentLevel < startLevel)
					{
						_currentLevel = location.id;
					}

					// The first match while the navigator has no default page sets the player
					// location and makes this map the default page; later matches leave both
					// unchanged.
					if (_mapNavigator.defaultPage == -1)
					{
						playerLocation = location;
						_mapNavigator.defaultPage = id;
					}

					if (mapXML.attrAsInt("locationsfrom") == _user.level)
					{
					}
				}
			}

			// This map's page is shown whenever any default page is set, even one set by another
			// map.
			if (_mapNavigator.defaultPage != -1)
			{
				_mapNavigator.showPage(id);
			}

			// The zone is initialised once, with whatever playerLocation resolved to, which may be
			// null; after that, show only updates it.
			if (!playerZone.isInit)
			{
				playerZone.init(this, playerLocation as TLocation);
			}
			else
			{
				playerZone.updateState(updatePlayer);
			}

			Game.instance.CookBook.init(this);
		}

		public void clear()
		{
			// Does nothing before the first show, while locations is still null.
			for (int i = 0, l = locations != null ? locations.Count : 0; i < l; i++)
			{
				locations[i].free();
			}
		}

		public TLocation getLevel(int id)
		{
			// Returns null when no regular location has the id; bonus locations are not searched.
			return locations.Find(x => x.id == id);
		}

		public static void updateBonusLevel()
		{
			// Throws if no map has run initBonusLevel yet, because the static list is still null.
			for (int i = 0; i < _bonusLevel.Count; i++)
			{
				var loc = _bonusLevel[i];
				var o = Game.instance.user.getBonusLevelData(loc.id);

				// A bonus level with no stored data is opened once the user's max open level
				// passes its openingLevel: openingLevel 20 opens at 21, not at 20. Each location
				// is then updated with that data, which may still be null.
				if ( o == null &&  Game.instance.user.maxOpenLevelId > loc.location.xml.attrAsInt("openingLevel"))
				{
					o = Game.instance.user.openBonusLevel(loc.id);
				}

				loc.update(o);
			}
		}
	}
}
