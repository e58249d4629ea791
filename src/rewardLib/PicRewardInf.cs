/*
 * Component whose Start waits 1.5 seconds and then invokes onCompleted, which has no null check.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace rewardLib {
	public class PicRewardInf : MonoBehaviour {
		public Text money;
		public Text tips;
		public Text premium;
		public System.Action onCompleted;
		
		IEnumerator Start () {
			yield return new WaitForSeconds(1.5f);
			onCompleted();
		}
	}
}
