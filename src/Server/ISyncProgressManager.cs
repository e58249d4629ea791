/*
 * Declares the progress-sync service, with delegates for UI updates by ProgressUpdateType, for
 * errors and for a needs-view-update flag.
 */
using UnityEngine;
using Engine.Net;
using LitJson;

namespace Server
{
    public delegate void SyncProgressManagerUiUpdateEvent(ProgressUpdateType type);

	public delegate void SyncProgressManagerErrorEvent(string error);
	public delegate void SyncProgressManagerEvent(bool needViewUpdate);

	public interface ISyncProgressManager
	{
		void init();
	}
}
