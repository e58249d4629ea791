/*
 * New technics window contracts: the model lists XML item nodes and offers close and toShop, while
 * the presenter and the view both declare the same two press handlers.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using Engine;
using kitchenLib;

namespace Kitchen
{
	public interface INewTechnicsModel: IWindowModel, IObservable
	{
		void close ();
		void toShop ();
		List<XmlNode> items { get; }
	}
	
	public interface INewTechnicsPresenter: IWindowPresenter
	{
		void closePressed ();
		void toShopPressed ();
	}

	public interface INewTechnicsView: IWindowView 
	{
		void closePressed ();
		void toShopPressed ();
	}
}
