/*
 * Holds the scene-side parts of a device: a click receiver, cup objects, per-item animator names
 * and an animator helper. init picks the animator name for the item's id from animConfig.
 * gotoAndStop then maps a frame index to an integer baseFrame parameter on that animator, skipping
 * repeated indices until stop resets them. getRenderData caches sprite renderers, or UI images
 * when there are none, for setDeviceAlpha to use, so it must be called first.
 */
using System;
using UnityEngine;
using utils;
using Animations;
using Engine;
using UnityEngine.UI;

namespace itemsLib
{
	public class DeviceData : MonoBehaviour
	{
		[Serializable]
		public class AnimConfig
		{
			public int itemId;
			public string animatorName;
		}
		
		
		public ClickReciever clickReciever;
		
		public int animationCount;
		/// <summary>
		/// Searched by itemId in configureAnimationBase; the first match supplies the animator
		/// name.
		/// </summary>
		public AnimConfig[] animConfig;
		
		public GameObject[] cups;
		public bool anchorItemToBottom;

		[SerializeField]
		private AnimatorControllerHelper _animator;
		
		private string _animName;
		private int _itemId;
		private ILog _log;

		private int _baseFrameIndex;
		private SpriteRenderer[] _spriteRenderers;
		private Image[] _images;
		
		
		//afctually this is constructor
		public void init(TItem item, ILog log)
		{
			// The log must be set before configureAnimationBase, which reports a missing config
			// through it.
			_log = log;
			
			configureAnimationBase(item.itemId);

			//reset animations chainFrom
			if (_animator != null)
			{
				_animator.ResetAnimators();
			}
		}
		
		
		///<summary>Получить репрезентаторы, ответственные за рендеринг спрайтов</summary>
		/** Used to change scene alpha	*/
		public void getRenderData()
		{
			if(_animator == null)
				return;
			
			_spriteRenderers = _animator.CurrentAnimatorInfo.animator.GetComponentsInChildren<SpriteRenderer>(true);
			
			if (_spriteRenderers.Length == 0)
			{
				_images = _animator.CurrentAnimatorInfo.animator.GetComponentsInChildren<Image>(true);
			}
		} //getRenderData


		///<summary>set Alpha for whole device</summary>
		public void setDeviceAlpha(float alpha)
		{
			if(_animator == null)
				return;
			
			// Only alpha changes; the RGB values are kept. Images are used only when no sprite
			// renderers were found.
			if (_spriteRenderers.Length > 0)
			{
				for(int i=0; i<_spriteRenderers.Length; i++)
				{
					Color col = _spriteRenderers[i].color;
					col.a = alpha;
					_spriteRenderers[i].color = col;
				}
			}
			else
			{
				for(int i=0; i<_images.Length; i++)
				{
					Color col = _images[i].color;
					col.a = alpha;
					_images[i].color = col;
				}
			}
		}
		
		
		//--------
		private void configureAnimationBase(int itemId)
		{
			_itemId = itemId;
			AnimConfig config = Array.Find(animConfig, x => x.itemId == itemId);
			
			if(config != null)
			{
				_animName = config.animatorName;
			}
			else
			{
				// _animName is left as it was.
				_log.logErrorFormat("animationConfig not found: itemId = {0}", _itemId);
			}
		} //configureAnimationBase


		#region Old GSFlash server
		///<summary>GSFlash code "frame_out"</summary>
		public void gotoAndStop(int index)
		{
			// fix for rubi and others animations applying. no then no animatior
			
			// and ignoring duplaing of same animation calling
			if (_animator == null || !gameObject.activeSelf || _prevIndex == index)
				return;

			//fix prev index
			_prevIndex = index;
			
			// _prevIndex is recorded before the mapping, so a repeated unknown index is also
			// skipped. Indices 0 and 1 both map to baseFrame 0, and each higher index up to 5 maps
			// to one less, so 4 gives 3. Any other index logs an error and uses 0.
			int baseFrame = 0;
			
			switch (index)
			{
				case 0:
				case 1: baseFrame = 0; break;
				case 2: baseFrame = 1; break;
				case 3: baseFrame = 2; break;
				case 4: baseFrame = 3; break;
				case 5: baseFrame = 4; break;
				default:
					baseFrame = 0;
					_log.logErrorFormat("unknown animation: index={0}, device={1}", index, Utils.createFullNameOfObject(this));
					break;
			}
			
			// baseFrame is set only if the helper reports that it started the animator named
			// _animName.
			if (_animator.PlayCurrentAnimator(_animName, false))
			{
				_animator.CurrentAnimatorInfo.animator.SetInteger("baseFrame", baseFrame);
			}
		} //gotoAndStop
		#endregion
		
		
		#region Cups
		private int _prevIndex = -1;

		public void stop()
		{
			// Resetting to -1 lets the next gotoAndStop run even with the same index.
			_prevIndex = -1;
			if (_animator != null)
				_animator.StopCurrentAnimator(true);
		}

		
		public void showCups(int cupCount)
		{
			// A null array means no cups. Cups with an index below cupCount are shown and the rest
			// hidden: with 3 cups and cupCount 2, cups 0 and 1 show and cup 2 hides; zero or a
			// negative count hides all.
			int cupsCount = (cups != null) ? cups.Length : 0;

			for (int i=0; i<cupsCount; i++)
			{
				GameObject cup = cups[i];
				
				if (cup != null)
					cup.SetActive(i < cupCount);
			}
		}
		
		#endregion
	}
}
