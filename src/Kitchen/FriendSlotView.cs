/*
 * Shows a friend's avatar in a slot. On start it hides the image, downloads the picture from
 * avatarUrl in a coroutine, and shows it only when the download reports no error. The ask button
 * only writes a log line.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Engine;

namespace Kitchen
{
	public class FriendSlotView : MonoBehaviour
	{
		private const int COST_POSITION = 5;

		public Text costText;
		public RawImage avatarRawImage;
		public Button challengeButton;
		public string avatarUrl;

		private Button btBuyPosition;

		private int _position;
		private UnlockEpisodePresenter _presenter;

		[Inject] private ILog _log;

		private IEnumerator Start()
		{
			// Hidden first, so an empty URL or a failed download leaves the image off.
			avatarRawImage.enabled = false;

			if (string.IsNullOrEmpty(avatarUrl))
				yield break;

			using(WWW www = new WWW(avatarUrl))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
					yield break;
				}
				avatarRawImage.texture = www.texture;
				avatarRawImage.enabled = true;
			}		
			
		}

		public void askButtonPressed()
		{
			_log.logFormat("[FriendSlotView.askButtonPressed] Клик по кнопке - Попросить друга.");
		}
	}
}
