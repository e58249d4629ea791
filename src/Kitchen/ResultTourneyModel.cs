/*
 * Builds the tournament standings shown after a game and handles the result window's buttons.
 * playersWithServerData copies the stored player list, updates or appends the current user with
 * the local game counter as score, and returns the list sorted by descending score, which is the
 * order PlayersList expects. openInfo closes the window and opens the tournament info window only
 * when the user is logged in.
 */
using Social;
using Engine;
using Kitchen;
using System;
using System.Collections.Generic;
using LitJson;
using Models;
using utils;
using System.Linq;
using app;

namespace Kitchen
{
  public class ResultTourneyModel : IResultTourneyModel
	{
		private readonly IUIManager _uiManager;
    private readonly ISocialManager _socialManager;

    public System.Action<string, object, object> OnChanged { get;set; }

    public ResultTourneyModel(IUIManager uiManager,
      ISocialManager socialManager)
		{
			_uiManager = uiManager;
      _socialManager = socialManager;
    }

    public List<LitJson.JsonData> playersWithServerData() 
		{
      List<LitJson.JsonData> playerTourney = new List<LitJson.JsonData>();

      int count = Game.instance.user.appPlayersTourney.Length;
      for (int i = 0; i < count; i++) {
        playerTourney.Add(Game.instance.user.appPlayersTourney[i]);
      }

      JsonData newU = new JsonData();
      newU["u"] = _socialManager.getUserId();
      newU["n"] = Game.instance.user.firstname;
      newU["i"] = Game.instance.user.bigImageUrl;
      newU["s"] = Game.instance.user.tournamentGameCounter;
      // With no rank from the server, the user is placed one past the listed players; with 20
      // listed the rank is 21. The count is taken before the user is appended.
      if (Game.instance.user.appUserTourney["p"] == null) {
        newU["p"] = playerTourney.Count + 1;
      } else {
        newU["p"] = Game.instance.user.appUserTourney["p"];
      }
  
      var idUser = false;
        
      // A matching row only gets its score updated, so newU and its rank are dropped in that case.
      for (int i = 0; i < playerTourney.Count; i++) {
        if(playerTourney[i]["u"].ToString() == newU["u"].ToString()) {
          playerTourney[i]["s"] = Game.instance.user.tournamentGameCounter;
          idUser = true;
        }
      }
      if(!idUser) {
        playerTourney.Add(newU);
      } 
      
      // OrderByDescending is a stable sort, so equal scores keep their stored order.
      List<LitJson.JsonData> sortByCounter = playerTourney.OrderByDescending(o=>int.Parse(o["s"].ToString())).ToList();

      return sortByCounter;
    }

		public void init() 
		{
    }

    public void openInfo() {
      _uiManager.closeWindow(this);
      if(_socialManager.isLoggedIn)
        _uiManager.showWindow(typeof(TTournamentInfo));
    }

    public void close() {
      _uiManager.closeWindow(this);
    }

    public void destroy() 
		{
		}
	}
}
