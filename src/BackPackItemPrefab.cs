/*
 * Forwards a click to the backpack to equip the weapon with this item's id.
 */
using UnityEngine;

public class BackPackItemPrefab : MonoBehaviour
{
	public int id;

	public BackpackUI backpack;

	public void ClickThisItem()
	{
		backpack.EquipWeapon(id);
	}
}
