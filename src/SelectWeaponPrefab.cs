/*
 * One row of the in-game weapon picker. With a weapon it shows the name, icon and one-based level;
 * with null it becomes the no-weapon row with id -1. The tick marks the row whose id matches
 * PersistenData.UsingWeapon, and a click passes the id to IngameUI.UseWeapon.
 */
using UnityEngine;

public class SelectWeaponPrefab : MonoBehaviour
{
	public int connectWeaponID;

	public UISprite sprIcon;

	public UILabel lbName;

	public UILabel lbLevel;

	public GameObject tickicon;

	private IngameUI ingameUI;

	public void SetItem(Weapon weaponData, IngameUI ingameUI)
	{
		this.ingameUI = ingameUI;
		if (weaponData != null)
		{
			connectWeaponID = weaponData.id;
			lbName.text = weaponData.itemName;
			sprIcon.spriteName = weaponData.sprName;
			sprIcon.MakePixelPerfect();
			if (sprIcon.height > 35)
			{
				// Icons taller than 35 pixels are scaled to 35 pixels high, capped at half size
				// and mirrored on x. Example: height 140 gives 0.25. Icons of 35 pixels or less
				// keep their pixel-perfect size.
				float scale = 35f / sprIcon.height;
				scale = Mathf.Clamp(scale, 0f, 0.5f);
				sprIcon.transform.localScale = new Vector3(-1f, 1f, 1f) * scale;
			}
			lbLevel.transform.parent.gameObject.SetActive(true);
			lbLevel.text = "等级 " + (weaponData.Level + 1);
		}
		else
		{
			connectWeaponID = -1;
			lbName.text = "无武器";
			sprIcon.spriteName = "no_weapon_sprite";
			lbLevel.transform.parent.gameObject.SetActive(false);
		}
		transform.localScale = Vector3.one;
		ShowUsing();
	}

	public void ShowUsing()
	{
		tickicon.SetActive(connectWeaponID == PersistenData.UsingWeapon);
	}

	public void ClickItem()
	{
		ingameUI.UseWeapon(connectWeaponID);
	}
}
