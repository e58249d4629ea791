using System;
using System.Collections;
using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// One particle effect of the level-complete window; it reports itself through OnPlayComplete
	/// once a play has lasted its duration.
	/// </summary>
	public class ParticleCompleteTrigger : MonoBehaviour
	{
		[SerializeField]
		private float _duration = 1f;

		private Coroutine _playing;

		public Action<ParticleCompleteTrigger> OnPlayComplete;

		public RectTransform RectTransform
		{
			get { return (RectTransform) transform; }
		}

		public void Play()
		{
			_playing = StartCoroutine(play());
		}

		/// <summary>
		/// Stops a play in progress without reporting it.
		/// </summary>
		public void Reset()
		{
			if (_playing != null)
			{
				StopCoroutine(_playing);
				_playing = null;
			}
		}

		private IEnumerator play()
		{
			yield return new WaitForSeconds(_duration);
			_playing = null;
			if (OnPlayComplete != null)
				OnPlayComplete(this);
		}
	}
}
