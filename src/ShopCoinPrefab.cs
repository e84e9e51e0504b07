/*
 * One coin pack button. SetItem stores the pack's amount and SKU, and a click asks ShopCoinUI to
 * buy that SKU with a callback that adds the amount to PersistenData.Coin.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShopCoinPrefab : MonoBehaviour
{
	public UILabel lbAmount;

	public UILabel lbPrice;

	[SerializeField]
	private string inapp_sku;

	private ShopCoinUI shopCoinUI;

	private int amount;

	public void SetItem(int amount, float price, string sku, ShopCoinUI shopCoinUI)
	{
		this.amount = amount;
		lbAmount.text = "+" + amount.ToString("0");
		lbPrice.text = price.ToString("0.00") + "$";
		lbPrice.text = "free";
		inapp_sku = sku;
		this.shopCoinUI = shopCoinUI;
	}

	public void ClickItem()
	{
		UnityEvent unityEvent = new UnityEvent();
		unityEvent.AddListener(delegate
		{
			PersistenData.Coin += amount;
		});
		shopCoinUI.PurchaseCoin(inapp_sku, unityEvent);
	}
}
