/*
 * Fills one adventure row. It totals the earned stars against three per level and shows the unlock
 * requirement only while the all-time stars fall short. It then passes each level its stars and
 * whether it is open.
 */
using System;
using UnityEngine;

public class AdventureItem : MonoBehaviour
{
	public int id;

	public LevelItem[] items;

	public UILabel lbName;

	public UILabel lbStarCount;

	public UILabel lbRequire;

	public void SetItem(int id, int[] stars, int allTimeStar, int requiredStar, AdventureUI aui)
	{
		lbName.text = Game.instance.language.UsingPack["adventure" + id].Value;
		int starCount = 0;
		foreach (int star in stars)
		{
			// A -1 entry adds nothing to the total, and below it keeps that level locked even
			// inside an unlocked adventure. stars is read by index j, so it needs at least
			// items.Length entries.
			if (star != -1)
			{
				starCount += star;
			}
		}
		int maxStars = stars.Length * 3;
		lbStarCount.text = String.Format("{0}/{1}", starCount, maxStars);
		lbRequire.text = String.Format(Game.instance.language.UsingPack["unlockreq"].Value, requiredStar);
		lbRequire.gameObject.SetActive(allTimeStar < requiredStar);
		for (int j = 0; j < items.Length; j++)
		{
			items[j].SetItem(id, j, stars[j], allTimeStar >= requiredStar && stars[j] > -1, aui);
		}
	}
}
