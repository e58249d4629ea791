/*
 * Presenter that passes the start-level view's button presses on to its IStartLevelModel. init
 * must run first, since it casts and stores the model and view that every handler uses. Most
 * handlers forward straight to the model, which closes the window with a result.
 */
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using itemsLib;
using Models;

namespace
Kitchen
{
	public class
	StartLevelPresenter : IStartLevelPresenter
	{
		IStartLevelModel _model;
		StartLevelView _view;
		public IStartLevelModel model { get { return _model; } }

		public StartLevelView
		view {
			get {
				return _view;
			}
		}
		public StartLevelPresenter ()
		{
		}

		public void
		init (IWindowModel model, IWindowView view)
		{
			_model = (IStartLevelModel)model;
			_view = (StartLevelView)view;
		}

		public void
		playPressed (XmlNode[] boosters, XmlNode[] premium)
		{
			_model.play (boosters, premium, view);
		}

		public void
		shopPressed ()
		{
			_model.shop ();
		}

		public void
		invitePressed ()
		{
			// Runs only after the online check. If not logged in, it logs in first and invites in
			// the callback without looking at the login result.
			OnlineChecker.checkOnline (() => {
				if (_model.isFbConnected) {
					_model.invite ();
				} else {
					_model.fbLogin ((bool b) => {
						_model.invite ();
					});
				}
			});
		}

		public void
		tryRecipePressed (XmlNode model)
		{
			_model.tryRecipe (model);
		}

		public void
		buyPremiumFoodPressed (XmlNode model)
		{
			_model.buyPremiumFood (model);
		}

		public void
		challengeFriendPressed (string uid)
		{
			_model.challengeFriend (uid);
		}

		public void
		closePressed ()
		{
			_model.close ();
		}

		public void
		destroy ()
		{

		}

		public void
		connectPressed ()
		{
			// The window closes after login whether or not the login succeeded.
			_model.fbLogin ((bool b) => {
				_model.close();
			});
		}

		public List<FriendListData>
		getFriendsData ()
		{
			// Challenge friend data is looked up by the model's level as a string.
			return Game.instance.user.getFriendsDataForChallenge (_model.level.ToString ());
		}
	}

}
