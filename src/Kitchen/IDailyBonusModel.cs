/*
 * Model given daily bonus JsonData that receives with or without sharing, and closes.
 */
using System;
using LitJson;

namespace Kitchen
{
	public interface IDailyBonusModel : Engine.IWindowModel, Engine.IObservable
	{
		void setData(JsonData dailyBonusData);
		void close();
		void receive(bool isShare);
	}
}
