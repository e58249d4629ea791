/*
 * Model given untyped data through setData that buys by purchase id and closes.
 */
using System;
using Engine;
using Models;

namespace Kitchen
{
    public interface IFirstOfferModel : Engine.IWindowModel, Engine.IObservable
    {
        void buy(string purchaseId);
        void close();

        void setData(object data);
    }
}
