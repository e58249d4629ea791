/*
 * Unity component for one viral quest task: setData writes the counter text and hides the task
 * button once status is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViralQuestItem : MonoBehaviour
{
    [SerializeField]
    private Text _taskCounter;

    [SerializeField]
    private GameObject _taskButton;

    public Kitchen.ViralQuestView.ViralQuestItemType ItemType;

    public void setData(string taskCounter, bool status)
    {
        _taskCounter.text = taskCounter;
        _taskButton.SetActive(!status);
    }
}
