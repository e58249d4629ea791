/*
 * Drives a chef on the map: wait and action animations, a gift box carried in the hand and then
 * flown to the screen centre and opened, and a speech bubble with an animated run of question
 * marks. Animation events arrive through OnEnterFrame as frame labels and are turned into
 * immediate or delayed callbacks. ShowBubble and HideBubble store callbacks that fire only when
 * the matching label arrives. Once Action runs, isInClickAction is set, and this class never
 * clears it, so Idle, further Action calls and click forwarding are blocked from then on.
 */
using System;
using System.Text;
using DigitalRuby.Tween;
using Engine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace mapLib
{
	public class ChefInMapView : MonoBehaviour
	{
		private const string ActionAnimKey = "action";
		private const string WaitAnimKey = "wait";
		private const float SignAppearInterval = 0.2f;

		public Text bubbleText;

		[SerializeField]
		private Animations.AnimatorControllerHelper animator;
		[SerializeField]
		private Animator bubbleAnimator;
		[SerializeField]
		Transform giftHandSnapPoint;
		[SerializeField]
		Animator giftBoxAnimator;
        public Action OnClick;

		private StringBuilder sbSign;
		private Action OnBubbleShow;
		private Action OnBubbleHided;
        private Action OnBubbleWaitComplete;
		public Action OnGiftAnimationComplete;
		/// <summary>
		/// While true, Update copies the hand snap point's position onto the gift box every frame;
		/// gift_throw_complete clears it.
		/// </summary>
		private bool snapGiftToHands = false;
		private bool isInClickAction = false;
		/// <summary>
		/// Seconds between the bubble_show_complete label and the OnBubbleShow callback, set by
		/// ShowBubble.
		/// </summary>
		private float delayShowComplete;
		

		private void Awake()
		{
			// The gift box stays hidden until Action reveals it.
			giftBoxAnimator.gameObject.SetActive(false);
			animator.ResetAnimators();
			bubbleText.text = string.Empty;

			sbSign = new StringBuilder();
		}

		private void OnDestroy()
		{
			snapGiftToHands = false;
			OnBubbleHided = null;
			OnBubbleShow = null;

			sbSign = null;
		}

		public void Idle () {
			if (isInClickAction) return;
			animator.PlayCurrentAnimator(WaitAnimKey);
		}

		public void Action () {
			if (isInClickAction) return;
			isInClickAction = true;
			snapGiftToHands = true;
			giftBoxAnimator.gameObject.SetActive(true);
			animator.PlayCurrentAnimator(ActionAnimKey);
		}

		private void Update () {
			if (snapGiftToHands) {
				giftBoxAnimator.transform.position = giftHandSnapPoint.position;
			}
		}

		public void OnEnterFrame(string frameLabel)
		{
			if (frameLabel == "gift_throw_complete") {
				snapGiftToHands = false;
				// Invoke looks the method up by its name string, so renaming MoveGiftBoxToCenter
				// silently stops this call.
				Invoke("MoveGiftBoxToCenter", 0.5f);
			} else if (frameLabel == "bubble_show_complete") {
				Invoke ("OnBubbleShowComplete", delayShowComplete);
				
            } else if (frameLabel == "bubble_hide_complete") {
				WindowModelHelper.Call(OnBubbleHided);			
			} else if (frameLabel == "gift_box_open_complete") {
				WindowModelHelper.Call(OnGiftAnimationComplete);	
			}
		}

		public void OnClickHandler(bool isDown, PointerEventData eventData, System.Object sender) {
			// Clicks are forwarded on release only, and never once an action has started.
			if (!isDown && ! isInClickAction) {
				WindowModelHelper.Call(OnClick);
			}
		} 

		/// <summary>
		/// Stops any question-mark cycle and drops the wait callback. If the bubble is already
		/// hidden, the hide callback fires at once through OnEnterFrame; otherwise it fires when
		/// the animator reports bubble_hide_complete.
		/// </summary>
		public void HideBubble(Action hidecallback = null)
		{
			CancelInvoke("ShowSign");
			CancelInvoke("ShowRevertSign");
			OnBubbleWaitComplete = null;
			OnBubbleHided = hidecallback;
			if (!bubbleAnimator.GetBool("show"))
			{
				OnEnterFrame("bubble_hide_complete");
				return;
			}
			bubbleAnimator.SetBool("show", false);
		}

		public void ShowBubble(Action showcallback, float delay = 0.5f)
		{
			// While the bubble is shown, a call does nothing, so the new callback and delay are
			// ignored.
			if (bubbleAnimator.GetBool("show")) return;

			// Resets the text to the small size limit; ShowSign and ShowRevertSign switch it to
			// the big one.
			MakeTextBubbleSmall ();
			
			delayShowComplete = delay;
			CancelInvoke("ShowRevertSign");
			CancelInvoke("ShowSign");
			OnBubbleShow = showcallback;
			bubbleAnimator.SetBool("show", true);
		}

		/* показывает пузырь с вопросами ожидания ответа */
		public void Show3QuestionsBubble(Action callback)
		{
			bubbleText.text = string.Empty;
			OnBubbleWaitComplete = callback;

			// If the bubble is not showing, only the callback is stored and no cycle starts.
			if (bubbleAnimator.GetBool("show"))
			{
				sbSign.Length = 0;
				InvokeRepeating("ShowSign", 0, SignAppearInterval);
			}
		}

        private void OnBubbleShowComplete()
        {
			WindowModelHelper.Call(OnBubbleShow);
		}

		private void MakeTextBubbleBig () {
			bubbleText.resizeTextMaxSize = 30;
		}


		private void MakeTextBubbleSmall () {
			bubbleText.resizeTextMaxSize = 9;
		}

		//Показ вопросов в пузыре
        private void ShowSign()
		{	
			MakeTextBubbleBig();
			sbSign.Append('?');
			bubbleText.text = sbSign.ToString();

			// One ? is added per interval; after the fourth append (length 4 > 3) it switches to
			// removal, so the text runs ?, ??, ???, ???? and back down to empty.
			if (sbSign.Length > 3)
			{
				CancelInvoke("ShowSign");
				InvokeRepeating("ShowRevertSign", 0, SignAppearInterval);
			}
		}
		
		private void ShowRevertSign()
		{	
			MakeTextBubbleBig ();

			//обрабатываем последний символ с конца
			sbSign.Remove(sbSign.Length - 1, 1);
			
			bubbleText.text = sbSign.ToString();
			
			// Once the text is empty, the wait callback fires one interval later; the cycle runs
			// once and does not loop.
			if (sbSign.Length == 0)
			{
				CancelInvoke("ShowRevertSign");
				Invoke("OnDelayBubbleWaitComplete", SignAppearInterval);
			}
		}

		private void OnDelayBubbleWaitComplete () {
			WindowModelHelper.Call(OnBubbleWaitComplete);
		}
        
        private void MoveGiftBoxToCenter()
        {
			Vector3 from = giftBoxAnimator.transform.position;
			// The screen centre is mapped at the box's current distance from the camera.
			Vector3 to = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2f, Screen.height/2f, Camera.main.WorldToScreenPoint(from).z));
			Vector3 scaleFrom = giftBoxAnimator.transform.localScale;
			// The box grows to four times its scale over the same 0.8 s as its flight; the open
			// flag is set only when the move tween completes.
			Vector3 scaleTo = scaleFrom * 4;
			giftBoxAnimator.gameObject.Tween("MoveScale", scaleFrom, scaleTo, 0.8f, TweenScaleFunctions.Linear, (res) =>	{
				giftBoxAnimator.transform.localScale = res.CurrentValue;
			});
			giftBoxAnimator.gameObject.Tween("flyToCenter", from, to, 0.8f, TweenScaleFunctions.Linear, (res) =>	{
				giftBoxAnimator.transform.position = res.CurrentValue;
			}, (res) => {
				giftBoxAnimator.SetBool("open", true);
			});
		}

		public void StopAnimator () {
			animator.ResetAnimators();
		}
	}
}
