/*
 * Persists across scene loads and saves the local time under lastLoginTime when the application
 * quits.
 */
using System;
using Server;
using UnityEngine;

public class LastLoginTimeSaver : MonoBehaviour
{
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void OnApplicationQuit()
	{
		PlayerPrefsModifyHelper.SetString("lastLoginTime", DateTime.Now.ToString());
	}
}
