/*
 * Model that setData gives an MCharacter; it looks up Sprites by key and closes with a
 * cancellation flag.
 */
using System;
using Models;
using UnityEngine;

namespace Kitchen
{
	public interface IGiftFromFriendsModel : Engine.IWindowModel, Engine.IObservable
	{
		void close(bool isCanceled);

		void setData(MCharacter model);

        Sprite getImage(string idKey);
	}
}
