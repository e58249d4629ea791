/*
 * Task reward row. setData fills the texts and icon from a Task and enables the claim controls
 * only for finished, unclaimed tasks. Changes to taskId and the claim click are both reported
 * through OnChanged, and getSource returns this row for the name "WinTaskItemView".
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Engine.Bindings;
using Engine;
using Models;
using Engine.Localization;

public class WinTaskItemView : MonoBehaviour, ISourceProvider  
{  
	public static string BUTTON_CLICK = "buttonClick";

	[SerializeField]
	public Image icon;

	[SerializeField]
	public Text title;

	[SerializeField]
	public Text rewardTF;
	
	[SerializeField]
	public Text amountTF;

	[SerializeField]
	public Text rewardsAmountTF;

	[SerializeField]
	public GameObject button;

	[SerializeField]
	public GameObject clickZone;

	[SerializeField]
	public GameObject reward_icon;

	
	[SerializeField]
	public Material DefaultMat;

	[SerializeField]
	public Material GrayscaleMat;

	Task  _task;

	public Action<string, object, object> OnChanged {
		get; set;
	}
	
	public const string field_taskId = "taskId";

	private int _taskId;


	public int taskId {  
		get {  
			return _taskId;
		 } set {
			// Only a different value notifies, passing the old and new ids.
			if( _taskId != value ) {
				var oldValue = _taskId;
				_taskId = value;
				WindowModelHelper.safeCall( OnChanged, field_taskId, oldValue, _taskId );
			}
		}
	}
	
	public void setData(Task task, Sprite sprite, ILocalization localization){
		this._task = task;
		int taskId = _task.id;
		this.taskId = taskId;
		int progress = _task.progress;

		// A reward of 3 shows "x3", and the progress text reads like "3 / 5".
		this.rewardsAmountTF.text = 'x' + _task.reward.ToString();
		this.amountTF.text = progress.ToString() + " / " + _task.need.ToString();
		this.icon.SetNativeSize();
		this.icon.rectTransform.SetWidth(40f);
		this.icon.preserveAspect = true;
		this.icon.sprite = sprite;
		// The localized TASK_ text for this id gets its %NEED_VALUE% placeholder replaced by the
		// target, so need 5 puts 5 in the title.
		title.text = localization["TASK_" + taskId.ToString()].Replace("%NEED_VALUE%", task.need.ToString());

		// Progress 5 of 5, not yet claimed, enables both buttons. Progress 3 of 5, or a reward
		// already claimed, disables them and gives the button the grayscale material.
		var enabled = progress >= task.need && !task.isReceivedReward;

		this.button.transform.GetComponent<Button>().interactable = enabled;
		this.clickZone.transform.GetComponent<Button>().interactable = enabled;

		this.button.GetComponent<Image>().material = enabled ? this.DefaultMat : this.GrayscaleMat;
		
	}
	public void hideButton(){
		this.button.SetActive(false);
		this.clickZone.SetActive(false);
	}
	
	public void taskRewardPicupPressed() {
		// Sends the task as the second argument and this row's GameObject as the third.
		WindowModelHelper.safeCall( OnChanged, BUTTON_CLICK, _task, gameObject );
	}

	public object getSource( string name ) {
		if( name == "WinTaskItemView" ) {
			return this;
		}
		return null;
	}
} 
