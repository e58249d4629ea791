/*
 * Level-goals popup view. Start fills the required and additional goal items and schedules an
 * automatic close after 2.5 seconds, while a panel click closes it sooner.
 */
using System.Collections;
using Engine;
using Engine.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xml = utils.XmlDataAdapter;
using app;
using kitchenLib;

namespace Kitchen
{
    public class LevelGoalsView : MonoBehaviour, IWindowView
    {
        [SerializeField]
		private GameObject _levelGoalItemRequired;
    
        [SerializeField]
		private GameObject _levelGoalItemAdditional;

        private ILevelGoalsPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (ILevelGoalsPresenter)presenter;
		}

		public void onPanelClick()
		{
			_presenter.close();
		}

		void Start()
        {
			initItem(_levelGoalItemRequired, true);
			initItem(_levelGoalItemAdditional);

			StartCoroutine(autoClose());
        }

		private void initItem(GameObject gameObject, bool isRequired = false)
		{

			// Each serialized object must carry a LevelGoalItemView, otherwise the setData call
			// below is made on null and throws.
			LevelGoalItemView itemView = gameObject.GetComponent<LevelGoalItemView>();
			itemView.setData(isRequired);
		}

        IEnumerator autoClose(float delay = 2.5f)
        {
            yield return new WaitForSeconds(delay);
            _presenter.close();
        }
		
		public string energyPrice {
			get {
				// A missing location XML counts as zero energy and gives "-0"; an energy of 5
				// gives "-5".
				int energy = TKitchen.instance.locXML != null ? Xml.attrAsInt(TKitchen.instance.locXML, "energy") : 0;
				return "-" + energy;
			}
		}
	}
}
