/*
 * Shows the player's photo and a friend's photo side by side. initWindow first puts a gender-based
 * default avatar on each image, then starts one coroutine per image. Each coroutine downloads the
 * bigImageUrl and swaps in the texture only when the download has no error. The buttons forward
 * close and share to the presenter.
 */
using System.Collections;
using app;
using Engine;
using Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class BeatFriendView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;

        [SerializeField] private RawImage _playersPhoto;
        [SerializeField] private RawImage _friendsPhoto;
        [SerializeField] private Texture2D _defaultAvatarBoy;
        [SerializeField] private Texture2D _defaultAvatarGirl;
        [SerializeField] private Texture2D _defaultAvatarChief;

        private IBeatFriendPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBeatFriendPresenter)presenter;
        }

        public void initWindow(BaseUser friendUser)
        {
            setDefaultAvatar(_playersPhoto, (Game.instance.user as MUser).gender);
            setDefaultAvatar(_friendsPhoto, friendUser.gender);
            StartCoroutine(imageLoad(Game.instance.user.bigImageUrl, _playersPhoto));
            StartCoroutine(imageLoad(friendUser.bigImageUrl, _friendsPhoto));
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void sharePressed()
        {
            _presenter.sharePressed();
        }

        private IEnumerator imageLoad(string iconUrl, RawImage image)
        {
            // A null or empty URL keeps the default avatar.
            if (string.IsNullOrEmpty(iconUrl))
            {
                yield break;
            }

            WWW www = new WWW(iconUrl);
            yield return www;
            // A failed download leaves the default avatar in place, and the WWW object is disposed
            // in either case.
            if (string.IsNullOrEmpty(www.error))
            {
                image.texture = www.texture;
            }
            www.Dispose();
        }

        private void setDefaultAvatar(RawImage image, string gender)
        {
            // "male" picks the boy avatar and "female" the girl avatar; any other value, including
            // null, picks the chief avatar.
            image.texture = gender == "male" ? _defaultAvatarBoy : gender == "female" ? _defaultAvatarGirl : _defaultAvatarChief;
        }
    }
}
