/*
 * A priced power-up whose owned count is kept in PlayerPrefs by its id, through PersistenData.
 */
using System;

[Serializable]
public class PowerUp
{
    // 0 heal, 1 immortal, 2 freeze, as in Controller.UsePowerUp.
    public int id;
    public string itemName;
    public string sprName;
    public string desc;
    public int price;

    public int Amount
    {
        get { return PersistenData.GetPowerUps(id); }
        set { PersistenData.SetPowerUps(id, value); }
    }
}
