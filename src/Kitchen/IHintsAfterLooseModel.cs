/*
 * Model supplying the picture id and text of a hint, plus close.
 */
using System;

namespace Kitchen
{
	public interface IHintsAfterLooseModel : Engine.IWindowModel, Engine.IObservable
	{
        void close();

        string GetPicID();
        string GetText();
    }
}
