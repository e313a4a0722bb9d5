/*
 * Holds one port's per-player state: the port config is fetched by name on first use and cached,
 * and the remaining open time prices skipping the wait.
 */
using System;
using UnityEngine;

[Serializable]
public class PortInfo
{
	public string PortName;

	private PortData m_portData;

	public long OpenTime;

	public bool Passed;

	public PortInfo(string portName, long openTime, bool passed)
	{
		PortName = portName;
		OpenTime = openTime;
		Passed = passed;
	}

	public PortData PortData
	{
		get
		{
			if (m_portData == null)
			{
				m_portData = DataManager.instance.Port.GetPortData(PortName);
			}
			return m_portData;
		}
	}

	public long RemainOpenTime
	{
		get
		{
			return new DateTime(OpenTime).AddMinutes((double)PortData.OpenMinutes).Ticks - XCSingleton<TimeManager>.instance.CurTime.Ticks;
		}
	}

	public int GetCashPrice()
	{
		int goldPrice = GetGoldPrice();
		return Mathf.CeilToInt((float)goldPrice * 0.06f);
	}

	public int GetGoldPrice()
	{
		// Remaining minutes round up, so 30 seconds left bills a full minute of PortPriceGold; the
		// cash price is 6% of that gold, rounded up.
		int num = Mathf.CeilToInt((float)new TimeSpan(RemainOpenTime).TotalMinutes);
		return Mathf.CeilToInt(DataManager.instance.Common.PortPriceGold * num);
	}
}
