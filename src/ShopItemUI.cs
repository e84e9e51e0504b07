using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ShopItemUI : GameUI
{
    public UIGrid grid;
    public UIScrollView scrollView;
    public ShopItemPrefab shopItemPrefab;
    [SerializeField]
    List<ShopItemPrefab> currentListing;

    UISprite sprShowing;
    public UISprite spriteIcon;
    public UISprite sprButtonPlayer, sprButtonWeapons, sprButtonPowerUps;

    public UILabel lbName;
    public UILabel lbHowToUse;
    public UILabel lbCoin, lbInapp;
    public UIGrid gridBuy;
    public GameObject groupWeapon;
    public GameObject groupPowerUp;
    public GameObject groupSpecialBundle;
    public GameObject groupBuy, groupUse;
    public GameObject buttonUse, buttonCoin, buttonInapp, buttonUpgrade;
    public UITweener[] tweeners;

    [SerializeField]
    ShopItemType showType;
    Weapon showingWeapon;
    PowerUp showingPowerUp;


    [Header("Weapons Group")]
    public UISprite sprDamage;
    public UISprite sprROF, sprRecoil;
    public UILabel lbAmmoCount;
    public UILabel lbUpgradePrice;
    public UILabel lbAddUpgrade, lbUpgradeDesc, lbLevel;
    public GameObject groupUpgrade;

    [Header("Power-Ups Group")]
    public UILabel lbAmount;
    public UILabel lbDesc;
    [Header("Special Packs Group")]
    public UILabel lbLongDesc;
    void Start()
    {
        PersistenData.OnCoinChange += OnCoinChange;
    }

    #region Default Shop
    public void ShowShop()
    {
        Show();
        ShowWeapons();

        foreach (UITweener t in tweeners)
        {
            t.ResetToBeginning();
            t.PlayForward();
        }

        if (PersistenData.GetAdventureStarCount(0) > -1000)
        {
            {
#if UNITY_EDITOR

#else
                AndroidJavaClass activity = new AndroidJavaClass("com.crazy.craft.Ads");
                activity.CallStatic("showInterstitial", "interShop");
#endif
            }
        }
    }

    public void HideShop()
    {
        Hide();
        Game.instance.ShowMenuButtons();
    }

    public void ShowWeapons()
    {
        Show(ShopItemType.Weapon);
    }
    public void ShowPlayerData()
    {
        Show(ShopItemType.Player);
    }
    public void ShowPowerUps()
    {
        Show(ShopItemType.PowerUp);
    }
    public void ShowSpecialPacks()
    {
        Show(ShopItemType.SpecialBundle);
    }

    void Show(ShopItemType type)
    {
        if (showType == type)
            return;

        if (currentListing == null)
            currentListing = new List<ShopItemPrefab>();

        if (sprShowing != null) // set button back to normal
        {
            sprShowing.width = 200;
            sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = Color.white;
        }


        showType = type;

        switch (showType)
        {
            case ShopItemType.Player:
                sprShowing = sprButtonPlayer;
                break;
            case ShopItemType.Weapon:
                sprShowing = sprButtonWeapons;

                clearGrid();

                foreach (Weapon w in Storage.instance.weapons)
                {
                    ShopItemPrefab itemPref = Instantiate(shopItemPrefab, grid.transform);
                    itemPref.SetItem(this, w);

                    currentListing.Add(itemPref);
                }
                break;
            case ShopItemType.PowerUp:
                sprShowing = sprButtonPowerUps;

                clearGrid();

                foreach (PowerUp p in Storage.instance.powerUps)
                {
                    ShopItemPrefab itemPref = Instantiate(shopItemPrefab, grid.transform);
                    itemPref.SetItem(this, p);

                    currentListing.Add(itemPref);
                }
                break;
            case ShopItemType.SpecialBundle:
                // No packs are listed and the tab has no button of its own to focus.
                sprShowing = null;

                clearGrid();
                break;
        }

        // set focus on chosen shop button
        if (sprShowing != null)
        {
            sprShowing.width = 275;
            sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = new Color32(252, 98, 33, 255);
        }

        if (currentListing.Count > 0)
            currentListing[0].ClickItem();

        Invoke("resetPosition", .02f);
    }

    void clearGrid()
    {
        if (grid.transform.childCount == 0)
            return;

        for(int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
        currentListing.Clear();
    }

    void resetPosition()
    {
        grid.Reposition();
        scrollView.ResetPosition();
    }
    #endregion

    #region Item showing
    public void ShowItemData(Weapon weapon)
    {
        showType = ShopItemType.Weapon;
        groupWeapon.SetActive(true);
        groupPowerUp.SetActive(false);
        groupSpecialBundle.SetActive(false);

        showingWeapon = weapon;

        lbName.text = weapon.itemName;
        spriteIcon.spriteName = weapon.sprName;
        spriteIcon.MakePixelPerfect();
        spriteIcon.transform.localScale = Vector3.one;

        sprDamage.fillAmount = weapon.damage / 100;
        sprROF.fillAmount = 1 - weapon.shootCooldown;
        sprRecoil.fillAmount = weapon.recoilForce / 500;

        lbAmmoCount.text = "[FFFFFFFF]" + weapon.baseAmmo + "[-]";
        if(weapon.Level > 0)
        {
            lbAmmoCount.text += " [00BDFFFF]+" + weapon.Level * weapon.upgradeAmmo + "[-]";
        }

        lbUpgradePrice.text = weapon.priceUpgrade + "";
        lbAddUpgrade.text = "" + Game.instance.language.UsingPack["upgrade"].Value + "\n+" + weapon.upgradeAmmo + " " + Game.instance.language.UsingPack["ammo"].Value;

        if (spriteIcon.height > 70)
        {
            float ratio = 70f / spriteIcon.height;
            spriteIcon.transform.localScale = new Vector3(-1, 1, 1) * ratio;
        }

        bool hasItem = PersistenData.checkHasItem(weapon.PrefKey);
        if (hasItem)
        {
            lbLevel.text = (weapon.Level + 1) + "";
        }
        else
        {
            lbLevel.text = "未解锁";
        }

        CheckShowItemUnlocked(hasItem);
        ShowPrices(weapon.priceCoin, weapon.priceInapp);

        if (weapon.Level >= 9)
        {
            lbUpgradeDesc.color = Color.red;
            lbUpgradeDesc.text = Game.instance.language.UsingPack["maximumlevel"].Value;
            groupUpgrade.SetActive(false);
        }
        else
        {
            lbUpgradeDesc.color = Color.green;
            lbUpgradeDesc.text = Game.instance.language.UsingPack["youcanupgrade"].Value;
            groupUpgrade.SetActive(true);
        }
    }

    public void ShowItemData(PowerUp powerUpData)
    {
        showType = ShopItemType.PowerUp;
        groupWeapon.SetActive(false);
        groupPowerUp.SetActive(true);
        groupSpecialBundle.SetActive(false);

        showingPowerUp = powerUpData;

        lbName.text = powerUpData.itemName;
        spriteIcon.spriteName = powerUpData.sprName;
        spriteIcon.MakePixelPerfect();
        spriteIcon.transform.localScale = Vector3.one;

        lbAmount.text = powerUpData.Amount + "";
        lbDesc.text = powerUpData.desc;

        ShowNumberPowerUp();
        ShowPrices(powerUpData.price, 0);
    }

    void OnCoinChange(int coin)
    {
        switch (showType)
        {
            case ShopItemType.Weapon:
                if (showingWeapon != null)
                {
                    buttonCoin.GetComponent<UISprite>().color = showingWeapon.priceCoin > PersistenData.Coin ? Color.grey : (Color)new Color32(38, 147, 40, 255);
                    buttonUpgrade.GetComponent<UISprite>().color = showingWeapon.priceUpgrade > PersistenData.Coin ? Color.grey : (Color)new Color32(38, 119, 147, 255);
                }
                break;
            case ShopItemType.PowerUp:
                if (showingPowerUp != null)
                {
                    buttonCoin.GetComponent<UISprite>().color = showingPowerUp.price > PersistenData.Coin ? Color.grey : (Color)new Color32(38, 147, 40, 255);
                }
                break;
        }
    }

    void ShowPrices(int coin, float inapp)
    {
        buttonCoin.SetActive(coin > 0);
        buttonCoin.GetComponent<UISprite>().color = coin > PersistenData.Coin ? Color.grey : (Color)new Color32(38, 147, 40, 255);
        buttonInapp.SetActive(inapp > 0);

        lbCoin.text = coin + "";
        lbInapp.text = "$" + inapp;
        lbInapp.text = "免费";

        gridBuy.Reposition();
    }

    public void BuyWithInapp()
    {
        Weapon weapon = showingWeapon;
        UnityEvent doAfter = new UnityEvent();
        doAfter.AddListener(() =>
        {
            if (weapon == null)
                return;

            //  unlock the weapon bought, whatever shows by now
            PersistenData.addNewPurchaseData(weapon.PrefKey);
            if (showType == ShopItemType.Weapon)
                ShowItemData(showingWeapon);
        });

        FindObjectOfType<GOIAP>().BuyProduct(showingWeapon.sku, doAfter);
    }

    public void WatchVideoGet250Coins()
    {
        UnityEvent doAfter = new UnityEvent();
        doAfter.AddListener(() =>
        {
            PersistenData.Coin += 250;
        });
        FindObjectOfType<GOAD>().ShowRewarded(doAfter, null);
    }

    public void BuyWithCoin()
    {
        if (showType == ShopItemType.Weapon)
        {
            if (PersistenData.Coin >= showingWeapon.priceCoin)
            {
                PersistenData.Coin -= showingWeapon.priceCoin;
                UnlockProcess();

            }
        }
        else if (showType == ShopItemType.PowerUp)
        {
            if (PersistenData.Coin >= showingPowerUp.price)
            {
                PersistenData.Coin -= showingPowerUp.price;
                UnlockProcess();

            }
        }
    }

    void UnlockProcess()
    {
        switch (showType)
        {
            case ShopItemType.Weapon:
                PersistenData.addNewPurchaseData(showingWeapon.PrefKey);
                CheckShowItemUnlocked(true);
                ShowItemData(showingWeapon);
                break;
            case ShopItemType.PowerUp:
                showingPowerUp.Amount++;
                ShowNumberPowerUp();

                break;
        }


    }

    void CheckShowItemUnlocked(bool unlocked)
    {
        foreach (ShopItemPrefab item in currentListing)
            item.UpdateShowItem();

        groupBuy.SetActive(!unlocked);
        groupUse.SetActive(unlocked);
    }

    void ShowNumberPowerUp()
    {
        groupBuy.SetActive(true);
        groupUse.SetActive(false);

        lbAmount.text = showingPowerUp.Amount + "";
    }

    public void UpgradeWeapon()
    {
        // check if player has enough coin
        if (PersistenData.Coin >= showingWeapon.priceUpgrade)
        {
            foreach (Weapon w in Storage.instance.weapons)
            {
                if (w.id == showingWeapon.id)
                {
                    // reduce coin
                    PersistenData.Coin -= showingWeapon.priceUpgrade;

                    w.Level++;


                    // update UI
                    ShowItemData(w);
                    break;
                }
            }
        }
    }

    public void EquipWeapon()
    {
        if (showType == ShopItemType.Weapon)
        {
            if (PersistenData.UsingWeapon != showingWeapon.id)
                PersistenData.UseWeapon(showingWeapon.id);

            else
                PersistenData.UseWeapon(-1);


            ShowItemData(showingWeapon);
            foreach (ShopItemPrefab item in currentListing)
                item.ShowUsing();

        }
    }
    #endregion
}
