/*
 * Shows a two-stage progress bar with percent in the range 0 to 100. In the first stage the
 * percent fills the cooking image. In the second stage the cooking image stays full, the fire
 * image and icon appear and are filled by the percent, and the background switches.
 */
using UnityEngine;
using UnityEngine.UI;


namespace itemsLib
{
	public class CoockingProgressBar : MonoBehaviour
	{
		public GameObject fone1;
		public GameObject fone2;

		public GameObject fone1ForBlinking;

		public GameObject fireIcon;

		public Image coockingProgress;
		public Image fireProgress;

		public CoockingProgressBar()
		{

		}

		public void setProgress(float percent, bool firstBar)
		{
			if (firstBar)
			{
				coockingProgress.fillAmount = percent/100f;

				fireProgress.gameObject.SetActive(false);

				fireIcon.SetActive(false);

				fone1.SetActive(true);
				fone2.SetActive(false);

				fone1ForBlinking.SetActive(false);
			}
			else
			{
				coockingProgress.fillAmount = 1f;
				fireProgress.fillAmount = percent/100f;

				fireProgress.gameObject.SetActive(true);

				fireIcon.SetActive(true);

				fone1.SetActive(false);
				fone2.SetActive(true);

				// Above 90 the blinking background toggles on every call, so its blink rate
				// follows how often setProgress is called.
				if (percent > 90f)
				{
					fone1ForBlinking.SetActive(!fone1ForBlinking.activeSelf);
				}
			}
		}
	}
}
