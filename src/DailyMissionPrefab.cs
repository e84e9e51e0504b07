/*
 * Shows one daily mission row and its button, which has three states. An unfinished mission gets a
 * grey button with its collider off and a progress count. A finished, uncollected mission gets a
 * green clickable button. A collected mission gets a grey button and a green fixed label. The row
 * keeps the mission order and controller so that CollectPrize can ask the controller to pay out.
 * It switches itself to the collected state only when the controller reports success.
 */
using UnityEngine;

public class DailyMissionPrefab : MonoBehaviour
{
	public UILabel missionDesc;

	public UILabel missionReward;

	public UILabel missionProgress;

	public UISprite sprMission;

	public UISprite sprButton;

	private int missionOrder;

	private DailyMissionController controller;

	public void SetItem(Mission mission, DailyMissionController controller)
	{
		missionOrder = mission.missionOrder;
		this.controller = controller;
		missionDesc.text = mission.Description;
		missionReward.text = mission.Reward.ToString();
		if (mission.CurrentProgress >= mission.Amount)
		{
			if (mission.Collected)
			{
				sprButton.GetComponent<BoxCollider>().enabled = false;
				sprButton.color = Color.grey;
				missionProgress.text = "已领取";
				missionProgress.color = Color.green;
			}
			else
			{
				sprButton.GetComponent<BoxCollider>().enabled = true;
				sprButton.color = new Color32(38, 147, 40, byte.MaxValue);
				missionProgress.text = "领取";
				missionProgress.color = Color.white;
			}
		}
		else
		{
			sprButton.GetComponent<BoxCollider>().enabled = false;
			sprButton.color = Color.grey;
			// Progress is rounded down and the target rounded for display, so an unfinished mission
			// never shows its target reached.
			missionProgress.text = string.Format("{0}/{1}", Mathf.FloorToInt(mission.CurrentProgress), Mathf.RoundToInt(mission.Amount));
			missionProgress.color = Color.white;
		}
		sprMission.spriteName = "mission" + mission.IntType;
		sprMission.MakePixelPerfect();
	}

	/// <summary>
	/// Reachable only through the button collider, which SetItem enables only for a finished,
	/// uncollected mission. A false return from the controller leaves the row unchanged.
	/// </summary>
	private void CollectPrize()
	{
		if (controller.CollectPrize(missionOrder))
		{
			sprButton.GetComponent<BoxCollider>().enabled = false;
			sprButton.color = Color.grey;
			missionProgress.text = "已领取";
			missionProgress.color = Color.green;
		}
	}
}
