using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws three missions a day, keeps their progress in PlayerPrefs and pays their rewards.
/// </summary>
public class DailyMissionController : MonoBehaviour
{
	public Mission[] todayMissions;

	// One entry per mission type: amount to reach and coins paid.
	private static readonly float[] amounts = { 10, 5, 1000, 5, 100, 50, 3 };

	private static readonly int[] rewards = { 100, 80, 120, 100, 80, 80, 150 };

	/// <summary>
	/// On a new day three missions of different types are drawn; otherwise today's are loaded.
	/// </summary>
	public void CheckMissions()
	{
		string today = DateTime.Today.Ticks.ToString();
		todayMissions = new Mission[3];
		if (PlayerPrefs.GetString("MissionDate", string.Empty) == today)
		{
			for (int i = 0; i < todayMissions.Length; i++)
			{
				todayMissions[i] = new Mission();
				todayMissions[i].missionOrder = i;
				todayMissions[i].type = (MissionType)PlayerPrefs.GetInt("Mission" + i + "Type", 0);
				todayMissions[i].Amount = PlayerPrefs.GetFloat("Mission" + i + "Amount", 1);
				todayMissions[i].Reward = PlayerPrefs.GetInt("Mission" + i + "Reward", 0);
				todayMissions[i].CurrentProgress = PlayerPrefs.GetFloat("Mission" + i + "Progress", 0);
				todayMissions[i].Collected = PlayerPrefs.GetInt("Mission" + i + "Collected", 0) == 1;
			}
			return;
		}
		List<int> types = new List<int>();
		for (int i = 0; i < amounts.Length; i++)
		{
			types.Add(i);
		}
		for (int i = 0; i < todayMissions.Length; i++)
		{
			int type = types[UnityEngine.Random.Range(0, types.Count)];
			types.Remove(type);
			todayMissions[i] = new Mission();
			todayMissions[i].missionOrder = i;
			todayMissions[i].type = (MissionType)type;
			todayMissions[i].Amount = amounts[type];
			todayMissions[i].Reward = rewards[type];
			SaveMission(todayMissions[i]);
		}
		PlayerPrefs.SetString("MissionDate", today);
	}

	/// <summary>
	/// Adds to today's unfinished missions of this type, up to their amount.
	/// </summary>
	public void AddMissionProgress(MissionType type, float amount)
	{
		foreach (Mission mission in todayMissions)
		{
			if (mission.type == type && mission.CurrentProgress < mission.Amount && amount > 0)
			{
				mission.CurrentProgress = Mathf.Min(mission.CurrentProgress + amount, mission.Amount);
				SaveMission(mission);
			}
		}
	}

	/// <summary>
	/// Pays a finished, uncollected mission's reward once; returns whether it paid.
	/// </summary>
	public bool CollectPrize(int order)
	{
		foreach (Mission mission in todayMissions)
		{
			if (mission.missionOrder == order && mission.CurrentProgress >= mission.Amount && !mission.Collected)
			{
				mission.Collected = true;
				SaveMission(mission);
				PersistenData.Coin += mission.Reward;
				return true;
			}
		}
		return false;
	}

	private void SaveMission(Mission mission)
	{
		string key = "Mission" + mission.missionOrder;
		PlayerPrefs.SetInt(key + "Type", mission.IntType);
		PlayerPrefs.SetFloat(key + "Amount", mission.Amount);
		PlayerPrefs.SetInt(key + "Reward", mission.Reward);
		PlayerPrefs.SetFloat(key + "Progress", mission.CurrentProgress);
		PlayerPrefs.SetInt(key + "Collected", mission.Collected ? 1 : 0);
	}
}
