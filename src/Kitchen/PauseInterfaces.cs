/*
 * Pause window contracts: the model takes the main game model in setData and handles closing, map
 * return, replay, option toggles, mute state, booster buys and a settable cantBuyItem, which the
 * view can show as a tooltip.
 */
using System;
using LitJson;
using Engine;
using Models;

namespace Kitchen
{
	/// <summary>
	/// Only the first five members have explicit values, so Music follows Sound and takes the value
	/// 5.
	/// </summary>
	public enum Option {None = 0, AnimationLevel = 1, AnimationMap = 2, Fullscreen = 3, Sound = 4, Music};
	public interface IPauseModel : IWindowModel, IObservable
	{	
		void close ();
		void gotoMap ();
		void replay();
		void optionChanged (Option option, bool stateOn);
		void setData (IMainGameModel mainGameModel);
		void ToggleMuteSounds();
		bool GetSoundPrefs();
		bool GetMusicPrefs();
		void ToggleMuteMusic();
		void ingameBoosterBuy(int boosterId);
		MItem cantBuyItem {get; set;}
	}

	public interface IPausePresenter: IWindowPresenter
	{
		void playPressed ();
		void gotoMapPressed ();
		void replayPressed ();
		void optionPressed (Option option, bool stateOn);
		void closePressed ();
		void ingameBoosterBuy(int boosterId);
	}

	public interface IPauseView: IWindowView
	{
		void showCantBuyItemTooltip(MItem item);
	}
}
