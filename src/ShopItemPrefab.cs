/*
 * One shop tile for either a weapon or a power-up. Each SetItem overload records the type in
 * showType, fills the name and icon, and colours the icon. ClickItem sends the matching data to
 * ShopItemUI. Only the data field for the current type is set, so the switches on showType must
 * match the overload used.
 */
using UnityEngine;

public class ShopItemPrefab : MonoBehaviour
{
	private ShopItemUI shopItemUI;

	public UISprite sprIcon;

	public UILabel lbName;

	public GameObject usingObject;

	[SerializeField]
	private ShopItemType showType;

	private Weapon weaponData;

	private PowerUp powerUpData;

	public void SetItem(ShopItemUI shopItemUI, Weapon weaponData)
	{
		showType = ShopItemType.Weapon;
		this.shopItemUI = shopItemUI;
		this.weaponData = weaponData;
		lbName.text = weaponData.itemName;
		sprIcon.spriteName = weaponData.sprName;
		sprIcon.MakePixelPerfect();
		// Icons taller than 35 pixels scale to 35 pixels high, at most half size, mirrored on x.
		if (sprIcon.height > 35)
		{
			float scale = 35f / sprIcon.height;
			scale = Mathf.Clamp(scale, 0f, 0.5f);
			sprIcon.transform.localScale = new Vector3(-1f, 1f, 1f) * scale;
		}
		UpdateShowItem();
		transform.localScale = Vector3.one;
		ShowUsing();
	}

	public void ShowUsing()
	{
		usingObject.SetActive(false);
	}

	public void SetItem(ShopItemUI shopItemUI, PowerUp powerUpData)
	{
		showType = ShopItemType.PowerUp;
		this.shopItemUI = shopItemUI;
		this.powerUpData = powerUpData;
		lbName.text = powerUpData.itemName;
		sprIcon.spriteName = powerUpData.sprName;
		sprIcon.MakePixelPerfect();
		sprIcon.transform.localScale = Vector3.one * 0.5f;
		UpdateShowItem();
		transform.localScale = Vector3.one;
		ShowUsing();
	}

	public void ClickItem()
	{
		switch (showType)
		{
		case ShopItemType.Weapon:
			shopItemUI.ShowItemData(weaponData);
			break;
		case ShopItemType.PowerUp:
			shopItemUI.ShowItemData(powerUpData);
			break;
		}
	}

	public void UpdateShowItem()
	{
		switch (showType)
		{
		case ShopItemType.Weapon:
		{
			bool flag = PersistenData.checkHasItem(weaponData.PrefKey);
			// An owned weapon draws its icon in solid black, an unowned one in black at about 47%
			// alpha.
			sprIcon.color = ((!flag) ? new Color(0f, 0f, 0f, 0.47058824f) : Color.black);
			break;
		}
		case ShopItemType.PowerUp:
			sprIcon.color = Color.white;
			break;
		}
	}
}
