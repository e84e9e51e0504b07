/*
 * Serializable coin pack record: coin amount, price and store SKU.
 */
using System;

[Serializable]
public class InappCoinData
{
	public int coin;

	public float price;

	public string sku;
}
