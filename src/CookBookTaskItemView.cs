/*
 * Fills one cookbook task row. Completion sets the checkmark and background, and the task type
 * picks a localized template whose placeholders get the task's numbers.
 */
using app;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using utils;

public class CookBookTaskItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Text _taskText;
        [SerializeField]
        private GameObject _checkMark;
        [SerializeField]
        private Sprite _completedBackground;
        [SerializeField]
        private Sprite _newBackground;

        public void Init(CookBookTaskData data)
        {
            _checkMark.SetActive(data.Completed);
            _background.sprite = data.Completed ? _completedBackground : _newBackground;
            switch (data.Type)
            {
                case CookBookTaskType.blockpost:
                    // NeedLevelId is zero-based and shown plus one, so 4 displays as 5.
                    _taskText.text = Game.instance.getText("COOKBOOK_TASK_BLOCKPOST").Replace("%LEVEL%", (data.NeedLevelId + 1).ToString());
                    break;
                case CookBookTaskType.dishes:
                    // LevelStart and LevelEnd already hold display numbers, computed by
                    // CookBookDataModel.updateTask.
                    _taskText.text = Game.instance.getText("COOKBOOK_TASK_DISHES").Replace("%LEVEL_START%", data.LevelStart.ToString()).Replace("%LEVEL_END%", data.LevelEnd.ToString());
                    break;
                case CookBookTaskType.keys:
                    // The goal text uses NeedKeys; the progress text built from the current Keys
                    // is appended after it.
                    _taskText.text = StringUtils.getTextWithEndingOvA("COOBOOK_TASK_KEYS", data.NeedKeys).Replace("%LEVEL_START%", data.LevelStart.ToString()).Replace("%LEVEL_END%", data.LevelEnd.ToString());
                    _taskText.text += StringUtils.getTextWithEndingOvA("COOKBOOK_TASK_KEYS_PROGRESS", data.Keys);
                    break;
                case CookBookTaskType.level:
                    _taskText.text = Game.instance.getText("COOKBOOK_TASK_LEVEL").Replace("%LEVEL%", (data.NeedLevelId+1).ToString());
                    break;
            // Other types leave the row's text as it was.
            default:
                    break;
            }
        }
    }
