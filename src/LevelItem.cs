/*
 * Shows one level button of an adventure. A locked level shows the locker and disables the
 * collider. An unlocked level shows its number and up to three stars, and a click loads that level
 * through AdventureUI.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour
{
	public int levelID;

	public int adventureID;

	public GameObject locker;

	public GameObject opener;

	public GameObject star1;

	public GameObject star2;

	public GameObject star3;

	public UILabel lbName;

	public BoxCollider boxClick;

	private AdventureUI adventureUI;

	private bool unlocked;

	public void SetItem(int adventure, int id, int starCount, bool unlocked, AdventureUI ui)
	{
		adventureID = adventure;
		levelID = id;
		this.unlocked = unlocked;
		adventureUI = ui;
		locker.SetActive(!unlocked);
		opener.SetActive(unlocked);
		boxClick.enabled = unlocked;
		if (unlocked)
		{
			// The displayed number is one-based: level 0 shows 1.
			lbName.text = (id + 1).ToString();
			lbName.color = new Color32(139, 216, 65, byte.MaxValue);
			star1.SetActive(starCount >= 1);
			star2.SetActive(starCount >= 2);
			star3.SetActive(starCount >= 3);
		}
	}

	public void ClickItem()
	{
		if (unlocked)
		{
			adventureUI.LoadAdventure(adventureID, levelID);
		}
	}
}
