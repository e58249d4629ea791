/*
 * Shows one friend slot: empty and buyable, taken by the chef, or taken by a friend whose avatar
 * loads in the background. Buying checks local money and asks the server to buy. On the response
 * it opens the first closed lock of each slot locally, deducts the cost, calls OnClick and logs
 * analytics.
 */
using System;
using Net;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Models;
using app;
using Zenject;
using mapLib;
using LitJson;
using Server;
using System.Collections.Generic;

using analytics;

public class OneSlotForFriendView : MonoBehaviour
{
	[Inject]
	readonly IUnlocksAll _unlockAll;
	
	[Inject]
	readonly FlashVars _flashVars;
	
	[Inject]
	readonly IServerFacade _serverFacade;
	
	public Text moneyTF;
	public RawImage icon;
	public GameObject buyPositionBtn;
	
	[SerializeField]
	Texture2D _defaultCheffAvatar;

	[SerializeField]
	Texture2D _defaultAvatar;

	[SerializeField]
	Texture2D _defaultAvatarBoy;
	
	[SerializeField]
	Texture2D _defaultAvatarGirl;
	
	[SerializeField]
	Texture2D _defaultAvatarChief;
	
	[HideInInspector]
	public Action OnClick;
	
	private ClickReciever clickListener;
	
	/// <summary>
	/// The money cost of opening a slot; it is shown on the button and deducted in the response
	/// callback.
	/// </summary>
	private const int COST_POSITION = 5;
	private int _position;
	
	public void createOneBlockForFriend (GameObject clip, int value, string value2)
	{
		_position = value;
		moneyTF.text = COST_POSITION.ToString();
		// "0" is an empty slot with a buy button and "1" is the chef. Anything else is a friend id
		// looked up among app friends, and an unknown id leaves the icon unchanged.
		if (value2 == "0")
		{
			buyPositionBtn.SetActive(true);
			icon.texture = _defaultAvatar;
		}
		else
		if (value2 == "1")
		{
			buyPositionBtn.SetActive(false);
			icon.texture = _defaultCheffAvatar;
		}
		else
		{
			buyPositionBtn.SetActive(false);
			BaseUser chosenFriend = Game.instance.user.getAppFriend(value2);
			if(chosenFriend != null)
			{
				// The gender default shows until the download finishes.
				icon.texture = chosenFriend.gender == "male" ? _defaultAvatarBoy : (chosenFriend.gender == "female" ? _defaultAvatarGirl : _defaultAvatarChief);
				createAvatar(icon, (chosenFriend).bigImageUrl);
			}
		}
	}
	
	private void createAvatar (RawImage clip, string avatarLink)
	{
		RawImage icon = clip;
		object[] parms = new object[2]{icon, avatarLink};
		StartCoroutine(imageLoad(parms));
	}
	
	private IEnumerator imageLoad(object[] parms)
    {
    	RawImage img = (RawImage) parms[0];
		string url = (string) parms[1];
		// The image is hidden during the download and shown again on every path; on an error the
		// earlier texture stays.
		img.enabled = false;
		if(string.IsNullOrEmpty(url))
		{
			img.enabled = true;
			yield break;
		}
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			img.texture = www.texture;
		}
		img.enabled = true;
		www.Dispose();
    }
	
	public void buyPosition (){
		// The money check happens locally, before any server call.
		if (Game.instance.user.money < COST_POSITION){
			Game.instance.showNoValuteAlert(false);
		}
		else{
			_serverFacade.itemsBuy(serverRespond, null, "31000", false);
		}
	}
	
	private void serverRespond(object data)
	{
		for (int i=0; i<Game.instance.user.unlocks.Length; i++){
			System.Collections.IDictionary unlockData =  Game.instance.user.unlocks[i];
			
			System.Collections.ICollection keys = unlockData.Keys;
			
			//key: слот, value: массив замков на соответствующем слоте
			foreach (string key in keys){
				System.Collections.IList locks = (System.Collections.IList)unlockData[key];
				
				for (int j  = 0; j < locks.Count; j++) {
					JsonData _lock = Game.instance.user.unlocks[i][key][j];
					string lockStr = _lock.ToString();
					// The break leaves only the inner loop, so each response opens one closed lock
					// per slot key.
					if (lockStr == "0")
					{
						Game.instance.user.unlocks[i][key][j] = "1";
						break;
					}
				}
			}
		}
		
		// Money is deducted locally in the response callback, by the same COST_POSITION that the
		// check used.
		Game.instance.user.money -= COST_POSITION;
		OnClick();
		DevToDevController.instance.inAppPurchase("unlock","unlock",1,new Dictionary<string, int>{{"money", COST_POSITION}});;
		DevToDevController.postEvent("typeFbPost1");
	}
	
}
