/*
 * Shows a user's avatar picture. update chooses a placeholder texture by gender ("male", "female",
 * otherwise the chief texture) and toggles which avatar object is active. When the user has an
 * image URL, update then starts imageLoad, a coroutine that downloads the image with WWW and puts
 * the downloaded texture in place of the placeholder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;
using mapLib;
using UnityEngine;
using UnityEngine.UI;

public class TBuildingAvatarData : MonoBehaviour
{
	public RawImage rawImage;
	public GameObject defaultAvatar;
	public GameObject myAvatar;
	public Texture2D defaultAvatarBoy;
	public Texture2D defaultAvatarGirl;
	public Texture2D defaultAvatarChief;
	private String _iconUrl;

	IEnumerator imageLoad()
	{
		// Hiding the image first keeps the placeholder invisible until the download succeeds; on a
		// download error it stays hidden.
		this.rawImage.enabled = false;

        if (string.IsNullOrEmpty(this._iconUrl))
        {
	        yield break;
        }

		using (var www = new WWW(this._iconUrl))
		{
			yield return www;

			if (!string.IsNullOrEmpty(www.error)) {
				Debug.LogWarningFormat("downloadAvatar error={0}", www.error);

				yield break;
			}
			
			this.rawImage.texture = www.texture;
			this.rawImage.enabled = true; 
		}
	}

	internal void update(BaseUser userData)
	{
		this._iconUrl = userData.bigImageUrl;
		// defaultAvatar is shown for an MUser and myAvatar for any other BaseUser.
		this.defaultAvatar.SetActive(userData is MUser);
		this.myAvatar.SetActive(!(userData is MUser));
		this.rawImage.texture = userData.gender == "male"
			? defaultAvatarBoy
			: userData.gender == "female"
				? defaultAvatarGirl
				: defaultAvatarChief;

		if (!string.IsNullOrEmpty(this._iconUrl))
		{
			StartCoroutine(this.imageLoad());
		}
	}
}
