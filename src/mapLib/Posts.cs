/*
 * Keeps one map's posts in a list indexed by post id and sized from the post XML's child count.
 * The xml setter must run before addPost, because it sets that count. addPost builds a Post for
 * the id, stores it at that index, then refreshes every post against the injected user's level.
 */
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using mapLib;
using Models;
using UnityEngine;
using Zenject;
using utils;
using IPosts = mapLib.IPosts;
using IUser = Models.IMUser;

namespace mapLib
{
	public class Posts : IPosts
	{
		private readonly PostFactory _postFactory;
		private readonly ILog _log;
		private List<Post> _posts;
		private int _xmlPostCount;
		private XmlNode _xml;

		[Inject]
		private IUser _user;

		public XmlNode xml
		{
			get
			{
				return _xml;
			}
			set
			{
				_xml = value;
				// Assigning null throws here, because the count is read through the property
				// straight away.
				_xmlPostCount = xml.ChildNodes.Count;
			}
		}

		public Posts(PostFactory postFactory, ILog log)
		{
			_postFactory = postFactory;
			_log = log;
		}

		public int length
		{
			// Zero before the first addPost.
			get{return _posts != null ? this._posts.Count : 0;}
		}

		public int xmlPostCount
		{
			get
			{
				return _xmlPostCount;
			}
		}

		public Post activePost
		{
			get
			{
				// The first active post, or null when none is active or no post has been added.
				return _posts != null ? _posts.Find((x) => {return x.isActived;}) : null;
			}
		}

		public Post GetPost(int postId)
		{
			// Throws if called before any addPost, because the list is still null.
			return _posts.Find(p => {return p.Id == postId;});
		}

		#region IPosts

		public void  addPost (int postId, int mapId)
		{
			// On the first add, the list is filled with nulls up to the XML post count, so any id
			// below that count can be set by index; an id at or above it throws.
			if (_posts == null)
			{
				_posts = new List<Post> ();

				// это первая точка на карте?
				for (int i = 0; i < _xmlPostCount; ++i)
				{
					_posts.Add(null);
				}
			}

			var post = new Post(postId, getPostXml(postId), _log);

			// добавить пост в список карты
			_posts[postId] = post;

			// обновление состояния постов в зависимости от уровня чела
			updatePosts(_user.level);
		}

		// возвращает XML данные для id точки
		public XmlNode getPostXml (int post) {
			// Ids at or beyond the count give null; otherwise a clone of the child whose id
			// attribute matches is returned.
			if (post >= xmlPostCount) return null;

			return _xml.findChild(x => { return x.attrAsInt("id") == post; }).Clone ();
		}

		// обновляет состояния всех точек

		public void updatePosts (int userLevel) {
			int postsCount = this.length;
			for (int i = 0; i < postsCount; i++) {
				Post post = _posts [i];
				if (post != null) {
					post.update (xmlPostCount, userLevel, _user.postBlockLevel);
				}
			}
		}
		#endregion
	}
}
