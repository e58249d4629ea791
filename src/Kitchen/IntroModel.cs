/*
 * Loading-screen model that picks a random hint index from a localized count. Once a progress
 * source is attached, it samples that source on every Zenject Tick and publishes the interpolated
 * value to listeners through OnChanged. setProgressSource must be called before the first Tick,
 * because Tick reads the source without a null check.
 */
using System;
using Engine;
using Engine.Localization;
using UnityEngine;
using Zenject;

namespace Kitchen
{
	public class IntroModel : IIntroModel, ITickable
	{
		public const string FIELD_PROGRESS = "progress";
		public const string FIELD_HINT = "hint";
		
		private readonly ILocalization _localization;
		private readonly ILog _log;
		private readonly IRandom _random;
		private AsyncProcess _progressSource;
		private float _totalFrom;
		private float _totalTo;
		private float _progress;
		
		public IntroModel(ILocalization localization, ILog log, IRandom random)
		{
			_localization = localization;
			_log = log;
			_random = random;
		}

		public Action<string, object, object> OnChanged { get; set; }
		public int hint { get; private set; }

		public void init()
		{
			initHint();
			WindowModelHelper.safeCall( OnChanged, FIELD_HINT, 0, hint);
		}

		private void initHint()
		{
			// A missing or non-numeric count is logged and treated as zero, so the hint range
			// becomes (0, 0).
			string hintCountStr = _localization["HINT_PRELOADER_COUNT"];
			if (!int.TryParse(hintCountStr, out int hintCount)){
				_log.logErrorFormat("hintCount no parsed");
				hintCount = 0;
			};
			hint = _random.Range(0, hintCount);
		}

		public void setProgressSource(AsyncProcess progressSource, float from, float to)
		{
			_progressSource = progressSource;
			_totalFrom = from;
			_totalTo = to;
			// Publishes the larger bound scaled by 100 at once: from 0.2 and to 0.6 gives 60.
			if (to > from)
			{
				progress = (int)(to * 100);
			}
			else
			{
				progress = (int)(from * 100);
			}
		}
		
		public float progress {
			get => _progress;
			private set
			{
				_progress = value;
				// Every assignment notifies, and passes _totalFrom, not the previous value, as the
				// old argument.
				WindowModelHelper.safeCall( OnChanged, FIELD_PROGRESS, _totalFrom, _progress);
			}
		}
		

		public void Tick()
		{
			Debug.Log("TICK");
			if (_progressSource.isDone)
			{
				return;
			}
			// Mathf.Lerp clamps the source progress to 0..1. With from 0.2, to 0.6 and source
			// progress 0.5, the result is 0.4, in the same units as the bounds.
			var progress = Mathf.Lerp( _totalFrom, _totalTo, _progressSource.progress );
			if( this.progress != progress ) {
				this.progress = progress;
			}
		}

        public void destroy()
        {
        }
    }
}
