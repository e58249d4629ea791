/*
 * Model that setData gives an MCharacter; it also returns a Sprite for an id key.
 */
using System;
using UnityEngine;

namespace Kitchen
{
	public interface IChiefRewardPopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
        void setData (Models.MCharacter model);
        Sprite getImage(string idKey);
    }
}
