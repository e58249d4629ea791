/*
 * Shows a promotional banner whose picture is chosen by id from built-in textures, and reports its
 * bundle and scheme ids to OnBannerClicked when played.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

using Zenject;

namespace Kitchen
{
	public class BannerItemView : MonoBehaviour
	{
		public GameObject defaultPicture;
		public RawImage urlPicture;

		public Texture2D[] backPictures;

		private Vector2 _backSize = new Vector2(361, 98);

		private string _url;
		private string _bundleId;
		private string _schemeId;

		public Action<string, string> OnBannerClicked;

		public void playPressed()
		{
			if (OnBannerClicked != null) OnBannerClicked(_bundleId, _schemeId);
		}

		public void updateView(string idUrl, string bundle_id, string scheme_id)
		{
			this.urlPicture.texture = getBackTextureById(idUrl);
			this.urlPicture.enabled = true;
			// SetNativeSize runs after the texture is assigned, so the image takes that texture's
			// size, including the blank fallback.
			this.urlPicture.SetNativeSize();

			this._url = idUrl;
			this._bundleId = bundle_id;
			this._schemeId = scheme_id;
		}



		/// <summary>
		/// Matches the id against texture names; with no match it returns a new blank 361 by 98
		/// texture built from _backSize.
		/// </summary>
		private Texture2D getBackTextureById(string id)
		{
			for (int i = 0; i < backPictures.Length; ++i)
			{
				if (backPictures[i].name == id)
					return this.backPictures[i];
			}

			return new Texture2D((int)_backSize.x, (int)_backSize.y);
		}

		private IEnumerator imageLoad()
		{
			urlPicture.enabled = false;
			defaultPicture.SetActive(false);

			if (string.IsNullOrEmpty(_url))
			{
				defaultPicture.SetActive(true);
				yield break;
			}
			using (WWW www = new WWW(_url))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
					yield break;
				}

				urlPicture.texture = www.texture;
				urlPicture.enabled = true;
			}
		}
	}
}
