using System;

using utils;
using kitchenLib;
using UnityEngine;

using Zenject;
using UnityEngine.UI;
using System.Collections;

using Models;
using LitJson;
using Social;
using Engine;

namespace Kitchen
{
public class FriendItemView : MonoBehaviour
{
	public Action<string> OnClick;
	public GameObject earnBlock;
	public Text earnCountText;
	public Text orderText;

	public RawImage avatarRawImage;
	public Button challengeButton;
	public Texture2D defaultAvatarBoy;
	public Texture2D defaultAvatarGirl;
	public Texture2D defaultAvatarChief;

	private FriendListData _model;
	/// <summary>
	/// Score 0 shows only the challenge button, and a positive score shows only the earned block.
	/// </summary>
	public void setData(FriendListData friendData)
	{
		_model = friendData;

		//Скачиваем и ставим аватар с учетом пола или стандартный по полу
		this.StartCoroutine(downloadAvatar(friendData.iconUrl));
		//Кнопка вызова, если очков нет
		this.challengeButton.gameObject.SetActive(friendData.score == 0);
		//Статистика, если есть очки
		this.earnBlock.SetActive((friendData.score > 0));
		this.earnCountText.text = friendData.score.ToString();
	}

	public void challengeButtonPressed()
	{
		if (OnClick != null) OnClick(_model.id);
	}

	//скачиваем файл аватарки
	#region Download avatar
	private IEnumerator downloadAvatar(string avatarUrl)
	{
		//Задаем изображение по умолчанию в зависимости от пола.

		this.avatarRawImage.texture = _model.gender == "male" ? defaultAvatarBoy : 
			_model.gender == "female" ? defaultAvatarGirl : defaultAvatarChief;

		if (string.IsNullOrEmpty(avatarUrl)) yield break;


		using (WWW www = new WWW(avatarUrl))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarningFormat("downloadAvatar error={0}",www.error);
				yield break;
			}
			//Задаем текстуру полученную с Url
			this.avatarRawImage.texture = www.texture;
		}
	}
	#endregion
}}
