/*
 * Task row that shows the done state, score and label from a ContinuationTaskData, plus an icon
 * chosen by task type.
 */
using System.Xml;
using app;
using kitchenLib;
using kitchenLib.uiLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Xml = utils.XmlDataAdapter;

namespace Kitchen
{
    public class TaskItemView : MonoBehaviour
    {
        [Inject]
        private ILibrary _library;

        [SerializeField]
        private Toggle _taskDoneToggle;

        [SerializeField]
        private Image _unCheckmarkImage;

        [SerializeField]
        private Image _moneyImage;

        [SerializeField]
        private Image _dishImage;

        [SerializeField]
        private Text _earnCountText;

        [SerializeField]
        private Text _taskLabel;

        private ContinuationTaskData _continuationTaskData;


        public void setData(ContinuationTaskData data)
        {
            _continuationTaskData = data;
            // The unchecked image and the toggle mirror each other: a done task shows the toggle
            // on and hides the unchecked image.
            _unCheckmarkImage.gameObject.SetActive(!_continuationTaskData.isTaskDone);
            _taskDoneToggle.isOn = _continuationTaskData.isTaskDone;
            _earnCountText.text = _continuationTaskData.taskScore;
            _taskLabel.text = _continuationTaskData.taskLabel;

            // A type outside the three cases leaves both icons as they were.
            switch (_continuationTaskData.type)
            {
                case ContinuationTaskData.taskType.gold:
                    _moneyImage.enabled = true;
                    _dishImage.enabled = false;
                    break;
                // Clients tasks only hide the money icon and leave the dish icon as it was.
                case ContinuationTaskData.taskType.clients:
                    _moneyImage.enabled = false;
                    break;
                case ContinuationTaskData.taskType.dish:
                    _moneyImage.enabled = false;
                    _dishImage.enabled = true;
                    // The dish icon comes from the library object named by the "pic" attribute of
                    // the game XML item for TKitchen.instance.essentialDishId, not from the task
                    // data.
                    _dishImage.sprite = ItemIcon.getIcon(
                        _library.createObject<Sprite>(Xml.attrAsString(Game.instance.gameXML.getItem(TKitchen.instance.essentialDishId), "pic")));
                    break;
            }
        }
    }
}
