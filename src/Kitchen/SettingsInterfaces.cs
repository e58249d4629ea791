/*
 * Settings window contracts: the model reports login state, user id, support-button availability
 * and banner XML nodes, and runs connect, language, community, support, privacy, terms and URL
 * redirect actions; the presenter exposes its model.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Engine;
using Models;

namespace Kitchen
{
	public interface ISettingsWindowModel: IWindowModel, IObservable
	{
		void close ();
		void connect ();
		void chooseLang ();
		void goCommunity();
		void goSupport();
		bool isLoggedIn ();
		string userId ();
		bool isSupportButtonEnable ();
		List<XmlNode> banners ();
		void redirectByUrl (string bundleId, string schemeId);
		void showPrivacy ();
		void showTerms ();
	}

	public interface ISettingsWindowPresenter: IWindowPresenter
	{
		void closePressed ();
		void connectPressed ();
		void communityPressed ();
		void chooseLangPressed ();
		void supportPressed ();
		ISettingsWindowModel model { get; }
	}
}
