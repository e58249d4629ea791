/*
 * One lottery cell. It reports its index to the ticket when clicked, and setFactor shows its
 * coefficient, using the purple image when it equals the won factor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen {
	public class LotteryTicketCell : MonoBehaviour {

		private double _id;
		private GameObject _rewardMovie;
		private GameObject _clickMovie;
		private System.Action<double> _onClick;

		[SerializeField]
		public Image back;

		[SerializeField]
		public Image reward;
		
		[SerializeField]
		public Image rewardPurple;
		
		[SerializeField]
		public Text rewardTF;

		public void init(int id, System.Action<double> onClick)
		{
			_id = id;
			_onClick = onClick;
		}

		public void onCellClick()
		{
			_onClick(_id);
		}

		public void setFactor(double factor, double rewardFactor) {
			if (factor == rewardFactor)
			{
				reward.gameObject.SetActive(false);
				rewardPurple.gameObject.SetActive(true);
			}
			else
			{
				reward.gameObject.SetActive(true);
				rewardPurple.gameObject.SetActive(false);
			}
			
			rewardTF.text = factor.ToString();
			// Hiding the back image uncovers the filled cell.
			back.gameObject.SetActive(false);
		}
	}
}
