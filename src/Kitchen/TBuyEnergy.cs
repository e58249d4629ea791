/*
 * Window that joins the buy-energy model, view and presenter, passing all three to the Window
 * base.
 */
using Engine;
using UnityEngine;
using Zenject;
using Social;
using utils;
using Purchases;

namespace Kitchen
{
    public class TBuyEnergy:Window
    {
        public TBuyEnergy(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
