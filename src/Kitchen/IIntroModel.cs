/*
 * Model that receives an AsyncProcess as its progress source, together with from and to values.
 */
using System;
using Engine;

namespace Kitchen
{
	public interface IIntroModel : Engine.IWindowModel, Engine.IObservable
	{
		void setProgressSource(AsyncProcess progressSource, float from, float to);
	}
}
