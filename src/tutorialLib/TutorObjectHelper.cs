/*
 * Tags its object "TutorObject", the default tag TutorialMaskView looks for. It reports IsReady
 * once a delayed start finishes.
 */
using System.Collections;
using UnityEngine;

namespace tutorialLib
{
    public class TutorObjectHelper : MonoBehaviour
    {
        [System.NonSerialized]
        private bool _isReady;
        private bool _initStarted;
        public bool IsReady
        {
            get { return _isReady; }
        }
        private void Awake()
        {
            gameObject.tag = "TutorObject";
        }

        /// <summary>
        /// Only the first call starts the routine. IsReady then turns true after the end of the
        /// frame plus initOnFrameTime seconds, so 0.5 waits one frame end and then half a second.
        /// </summary>
        public void Init(float initOnFrameTime)
        {
            if (_initStarted)
            {
                return;
            }
            _initStarted = true;
            StartCoroutine(StartRoutine(initOnFrameTime));
        }

        private IEnumerator StartRoutine(float initOnFrameTime)
        {
            yield return  new WaitForEndOfFrame();
            if (initOnFrameTime > 0.0f)
            {
                yield return new WaitForSeconds(initOnFrameTime);
            }
            _isReady = true;
        }
    }
}
