using System;

/// <summary>
/// One of today's daily missions: reach Amount of its type to earn Reward coins.
/// </summary>
[Serializable]
public class Mission
{
	public int missionOrder;

	public MissionType type;

	public float Amount;

	public float CurrentProgress;

	public int Reward;

	public bool Collected;

	public int IntType
	{
		get
		{
			return (int)type;
		}
	}

	public string Description
	{
		get
		{
			switch (type)
			{
			case MissionType.Kill:
				return "击败" + Amount + "个敌人";
			case MissionType.PickUpWeapon:
				return "拾取" + Amount + "把武器";
			case MissionType.DealDamage:
				return "造成" + Amount + "点伤害";
			case MissionType.Headshot:
				return "爆头" + Amount + "次";
			case MissionType.Run:
				return "奔跑" + Amount + "米";
			case MissionType.Shoot:
				return "射击" + Amount + "次";
			default:
				return "在无尽模式中通过" + Amount + "波";
			}
		}
	}
}
