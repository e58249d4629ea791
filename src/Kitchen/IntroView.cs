/*
 * Drives the glass animator from intro progress. Start subscribes to the presenter's model and
 * caches the length of the animator's first clip, and each change then seeks the animation in
 * proportion to the progress.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;
using kitchenLib;

namespace Kitchen
{
	public class IntroView : MonoBehaviour, IIntroView
	{
		public GameObject glass;
		
		private Animator animator;
		private float animationTime;
		private IIntroPresenter _presenter;
		private float _progress;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IIntroPresenter)presenter;
		}

		void Start()
		{
			IIntroModel model = _presenter.model;
			model.OnChanged += onChangeView;
			animator = glass.transform.GetComponent<Animator>();
			animationTime = animator.runtimeAnimatorController.animationClips[0].length;
		}

		void onChangeView(string type, object oldProgress, object progress)
		{
			_progress = (float)progress;

			if (animator != null)
			{
				// Progress is read as a percentage of the clip: with a 2-second clip, a value of
				// 50 seeks to 1 second on layer 0.
				animator.PlayInFixedTime(0, 0, animationTime * _progress / 100);
			}
		}
	}
}
