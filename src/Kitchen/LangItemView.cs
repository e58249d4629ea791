/*
 * Shows one language entry: the flag matching its code and a titled button chosen by position;
 * langPressed reports the stored code.
 */
using System;
using Engine.Localization;
using UnityEngine;

using Zenject;
using UnityEngine.UI;

namespace Kitchen
{
	public class LangItemView: MonoBehaviour
	{
		public Button[] buttons;
		public Image[] flags;

		private string _lang;

		public Action<string> OnLangClicked;

		public void langPressed()
		{
			if (OnLangClicked != null) OnLangClicked(_lang);
		}

		public void updateView(string type, string id, int index, string title)
		{
			for (int i = 0; i < flags.Length; ++i)
			{
				// A flag matches when its name occurs within type; if none matches, _lang keeps
				// its previous value.
				if (type.Contains(flags[i].name))
				{
					this.flags[i].enabled = true;
					this._lang = type;
					Debug.Log("lang >> "+type+" type "+ this.flags[i].name +"  index "+index);
				}
				else
				{
					this.flags[i].enabled = false;
				}
			}

			for (int i = 0; i < 3; ++i)
			{
				// GetComponentInChildren skips inactive objects by default, so each button is
				// briefly activated to reach its Text and then hidden.
				buttons[i].gameObject.SetActive(true);
				buttons[i].gameObject.transform.GetComponentInChildren<UnityEngine.UI.Text>().text = title;
				buttons[i].gameObject.SetActive(false);
			}

			// The index picks the button: 0, 1, 6 and 7 use the first; 2, 3, 8 and 9 the second;
			// 4, 5, 10 and 11 the third; any other index leaves all three hidden.
			switch (index)
			{
				case 0:
				case 1:
				case 6:
				case 7:
					this.buttons[0].gameObject.SetActive(true);
						break; 
				case 2:
				case 3:
				case 8:
				case 9:
					this.buttons[1].gameObject.SetActive(true);
					break;
				case 4:
				case 5:
				case 10:
				case 11:
					this.buttons[2].gameObject.SetActive(true);
					break;
			}
		}
	}
}
