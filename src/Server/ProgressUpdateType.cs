/*
 * Names which part of the UI a progress update refreshes, with 0 meaning no UI.
 */
using UnityEngine;

namespace Server
{
	public enum ProgressUpdateType
	{
		WithoutUi = 0,
		TopPanel = 1,
		DownPanel = 2,
		Chests = 3,
        MainMenu = 4,
	}
}
