/*
 * Coin shop and animated coin counter. OnChangeCoin, subscribed in Awake, picks a step size, and
 * Update moves the shown value by that step each frame until it reaches PersistenData.Coin. Start
 * binds each pack prefab to the data entry with the same index, so data needs at least as many
 * entries as prefabs.
 */
using UnityEngine;

public class ShopCoinUI : GameUI
{
	public UILabel lbCoin;

	public InappCoinData[] data;

	public ShopCoinPrefab[] prefabs;

	public GameObject coinTopRight;

	public TweenScale tweener;

	private int currentCoinShow;

	private int currentAdd;

	private void Awake()
	{
		PersistenData.OnCoinChange += OnChangeCoin;
	}

	private void Start()
	{
		currentCoinShow = PersistenData.Coin;
		ShowCoin();
		BindCoinPack();
	}

	public void Show()
	{
	}

	private void Update()
	{
		if (currentCoinShow != PersistenData.Coin)
		{
			// A negative step is clamped between the new balance and the shown value, a positive
			// one between 0 and the balance. Either way the count stops exactly on
			// PersistenData.Coin without overshooting.
			if (currentAdd < 0)
			{
				currentCoinShow = Mathf.Clamp(currentCoinShow + currentAdd, PersistenData.Coin, currentCoinShow);
			}
			else
			{
				currentCoinShow = Mathf.Clamp(currentCoinShow + currentAdd, 0, PersistenData.Coin);
			}
			ShowCoin();
		}
	}

	/// <summary>
	/// The step is a fifteenth of the gap, so the count takes about 15 frames. Example: shown 100,
	/// new 400 gives steps of 20. A gap under 15 steps by 1 coin.
	/// </summary>
	private void OnChangeCoin(int coin)
	{
		currentAdd = (coin > currentCoinShow) ? Mathf.Max(1, (coin - currentCoinShow) / 15) : Mathf.Min(-1, (coin - currentCoinShow) / 15);
	}

	private void ShowCoin()
	{
		lbCoin.text = currentCoinShow.ToString("0");
	}

	private void BindCoinPack()
	{
		for (int i = 0; i < prefabs.Length; i++)
		{
			prefabs[i].SetItem(data[i].coin, data[i].price, data[i].sku, this);
		}
	}

	public void PurchaseCoin(string sku, UnityEngine.Events.UnityEvent onCompleted)
	{
		GameObject.FindObjectOfType<GOIAP>().BuyProduct(sku, onCompleted);
	}

	private void OnPurchaseSuccess(string sku)
	{
		InappCoinData[] array = data;
		foreach (InappCoinData inappCoinData in array)
		{
			if (inappCoinData.sku == sku)
			{
				PersistenData.Coin += inappCoinData.coin;
				break;
			}
		}
	}

	public void ShowCoinTopRight(bool show)
	{
		coinTopRight.SetActive(show);
	}
}
