/*
 * Lottery ticket in which init hands each cell its index and a click handler, and a cell click
 * asks the server to use the ticket. On success, createRewards fills every cell with a coefficient
 * and plays the coins animation. clearAnimation then shows the reward and passes the won factor to
 * the callback given to init.
 */
using System.Collections.Generic;
using System.Xml;
using LitJson;
using Net;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Xml = utils.XmlDataAdapter;

namespace Kitchen {
	public class LotteryTicket : MonoBehaviour {
		IServerFacade _serverFacade;
		
		[SerializeField]
		private GridLayoutGroup _scrollGrid;

		[SerializeField] 
		private List<LotteryTicketCell> _cells;

		/// <summary>
		/// Number of cells that createRewards fills, so _cells must hold at least this many.
		/// </summary>
		private static int CELLS = 9;

		[SerializeField]
		private Animations.AnimatorControllerHelper _animation;
		
		[SerializeField] 
		private Button _takeButton;
		
		[SerializeField]
		private Text _rewardTf;
		
		[SerializeField]
		private GameObject _award;

		private System.Action<double> _onClick;

		private double _rewardCellId;

		private float _factor;

		public void init(System.Action<double> onClick, IServerFacade serverFacade) {
			_onClick = onClick;
			_serverFacade = serverFacade;
			_animation.gameObject.SetActive(false);
			_takeButton.gameObject.SetActive(false);
			_award.SetActive(false);
			for (int i = 0; i < _cells.Count; i++) {
				_cells[i].init(i, onCellClick);
			}
		
		}

		private void onCellClick(double cellId)
		{
			// Kept for createRewards, which always gives this cell the won factor.
			_rewardCellId = cellId;
			_serverFacade.useLotteryTicket(createRewards,
				onErrorUseTicket);
		}
		
		private void onErrorUseTicket(object data = null)
		{
			UnityEngine.Debug.LogFormat("ERROR USE TICKET");
		}

		private void onFrame()
		{
			 _onClick.Invoke(_factor);
		}

		private void createRewards(object obj)
		{
			var random = new System.Random();
			List<double> rewards = new List<double>();
			XmlNode xlottery = app.Game.instance.specialOffersXML.getLottery();
			// Only the first cohort's reward coefficients are used.
			var xlotteryCohorts = Xml.getChildrenOfType(xlottery["cohorts"], "cohort");
			XmlNode xcohort = xlotteryCohorts[0];
			var xlotteryRewards = Xml.getChildrenOfType(xcohort["rewards"], "reward");
		
			_animation.gameObject.SetActive(true);
			_animation.StopCurrentAnimator(true);
			
			JsonData j = obj as JsonData;
			JsonData bk = j["bk"];

			// bk.c is the won factor; when it is above 1 it is also stored on the user, together
			// with bk.at as the bank factor time.
			_factor = float.Parse(bk["c"].ToString());

			if (_factor > 1)
			{
				app.Game.instance.user.bankFactorTime = System.Convert.ToInt32(bk["at"].ToString());
				app.Game.instance.user.bankFactor = _factor;
			}

			foreach(XmlNode xreward in xlotteryRewards){
				rewards.Add(Xml.attrAsDouble(xreward, "coefficient"));
			}

				
			// One copy of the won factor is removed so it is not also used as a decoy. The list is
			// then cut down to four other coefficients, and at least four are needed for the decoy
			// indexing below.
			if (rewards.IndexOf(_factor) != -1) {
				rewards.RemoveRange((int)rewards.IndexOf(_factor), 1);
			}
				
			while (rewards.Count > 4) {
				rewards.RemoveRange(random.Next(0, rewards.Count - 1), 1);	
			}
				
			List<int> grids = new List<int>(new int[] {0, 1, 2, 3});

			int firstGrid = random.Next(0, grids.Count - 1);
			int firstDecoy = grids[firstGrid];
			grids.RemoveAt(firstGrid);
			
			int secondGrid = random.Next(0, grids.Count - 1);
			int secondDecoy = grids[secondGrid];
			grids.RemoveAt(secondGrid);
			
			// Two of the four remaining coefficients are doubled and the won factor is added
			// twice, giving 4 + 2 + 2 = 8 values for the 8 cells other than the clicked one, so
			// the won factor shows three times in all.
			rewards.Add(rewards[firstDecoy]);
			rewards.Add(rewards[secondDecoy]);
			
			
			rewards.Add(_factor);
			rewards.Add(_factor);

			for (int i = 0; i < CELLS; i++) {
				if (i == (int) _rewardCellId)
				{
					_cells[i].setFactor(_factor, _factor);
					continue;
				}
				
				int drawn = random.Next(0, rewards.Count - 1);
				double fac = rewards[drawn];
				// Each drawn value is removed, so the pool is handed out without repeats.
				rewards.RemoveAt(drawn);
				
				_cells[i].setFactor(fac, _factor);
			}
			
			LocalDataManager.removeKeyFromAI("l");

			_animation.PlayCurrentAnimator("coins", true);
		}

		public void clearAnimation()
		{
			_animation.gameObject.SetActive(false);
			_takeButton.gameObject.SetActive(true);
			_rewardTf.text = _factor.ToString();
			_award.SetActive(true);
			onFrame();
		}

	}
}
