/*
 * Listens to the model's changes from init until destroy, and turns a reward change into a
 * one-item list for the view's tournament layout. Close cancels without a claim, while get closes
 * as not cancelled, which makes the model claim the reward on the server.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// Fills the shared gift view in its tournament layout from the model's reward.
	/// </summary>
	public class TournamentRewardPresenter : ITournamentRewardPresenter
	{
		private ITournamentRewardModel _model;
		private GiftFromFriendsView _view;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ITournamentRewardModel) model;
			_view = (GiftFromFriendsView) view;
			_model.OnChanged += OnChanged;
		}

		private void OnChanged(string field, object prev, object curr)
		{
			switch (field)
			{
				case TournamentRewardModel.field_reward:
					// curr is the gold item node raised by the model's setData.
					_view.initTournament(new List<XmlNode> { (XmlNode) curr });
					break;
			}
		}

		public void destroy()
		{
			_model.OnChanged -= OnChanged;
		}

		public void closePressed()
		{
			_model.close(true);
		}

		public void getPressed()
		{
			_model.close(false);
		}

		public Sprite getImage(string idKey)
		{
			return _model.getImage(idKey);
		}
	}
}
