/*
 * Exercises the shop, the coin counter and the options screen through Play's typed commands,
 * starting from saved coins where a purchase needs them. Purchases are checked both on the ui dump
 * and on PersistenData or Storage's weapon list.
 */
using UnityEngine;
using Xunit;

// The weapon and power-up shop, the video for coins, the coin counter and coin packs, and options.
public class ShopTests
{
    static Weapon Shown(int id) => Storage.instance.weapons[id];

    [Fact]
    public void WeaponIsBoughtUpgradedToTenAndEquippedWithCoins()
    {
        Play.Start(() => PlayerPrefs.SetInt("Coin", 5000));
        string screen = Play.Do("click ButtonShop", "ui");
        Assert.Contains("ShopItem(Clone)/Name: Laser Pistol", screen);
        Assert.Contains("Details/Name: Laser Pistol", screen);
        Assert.Contains("Weapon/Level: 未解锁", screen);
        ShopItemPrefab[] items = Object.FindObjectsOfType<ShopItemPrefab>();
        // An unowned weapon shows a faded icon and no Use button.
        Assert.True(items[0].sprIcon.color.a < 1);
        Assert.Contains("no button named ButtonUse on screen", Play.Do("click ButtonUse"));

        // The in-app button reports not paid and grants nothing, while buying with coins costs 200
        // (5000 to 4800) and brightens the icon.
        Assert.Contains("not paid", Play.Do("click ButtonInapp"));
        Assert.False(PersistenData.checkHasItem(Shown(0).PrefKey));
        Play.Do("click ButtonCoin");
        Assert.Equal(4800, PersistenData.Coin);
        Assert.True(PersistenData.checkHasItem(Shown(0).PrefKey));
        Assert.Equal(1, items[0].sprIcon.color.a);

        for (int i = 0; i < 9; i++)
        {
            Play.Do("click ButtonUpgrade");
        }
        // Nine upgrades at 100 each take coins to 4800 - 900 = 3900 and Level to 9. The screen
        // shows this as level 10, the maximum, and hides the upgrade button.
        Assert.Equal(9, Shown(0).Level);
        Assert.Equal(4800 - 9 * 100, PersistenData.Coin);
        screen = Play.Ui();
        Assert.Contains("Weapon/Level: 10", screen);
        Assert.Contains("UpgradeDesc: Maximum level reached", screen);
        Assert.DoesNotContain("ButtonUpgrade", screen);

        // Use toggles the equipped weapon between index 0 and -1.
        Play.Do("click ButtonUse");
        Assert.Equal(0, PersistenData.UsingWeapon);
        Play.Do("click ButtonUse");
        Assert.Equal(-1, PersistenData.UsingWeapon);
    }

    [Fact]
    public void PowerUpBoughtWithCoinsAddsOneToItsCount()
    {
        Play.Start(() => PlayerPrefs.SetInt("Coin", 150));
        string screen = Play.Do("click ButtonShop", "click TabPowerUps", "ui");
        Assert.Contains("ShopItem(Clone)/Name: Heal", screen);
        Assert.Contains("ShopItem(Clone)/Name: Freeze", screen);
        // ShopItem#2 costs exactly the 150 saved coins, so a second purchase at 0 coins leaves the
        // count at 1.
        Play.Do("click ShopItem#2", "click ButtonCoin");
        Assert.Equal(1, PersistenData.ImmoPowerUps);
        Assert.Equal(0, PersistenData.Coin);
        Play.Do("click ButtonCoin");
        Assert.Equal(1, PersistenData.ImmoPowerUps);
        Assert.Contains("PowerUp/Amount: 1", Play.Ui());
    }

    [Fact]
    public void VideoPaysTwoHundredFiftyAndCoinPacksStayUnpaid()
    {
        Play.Start();
        // Watching the video adds 250 coins, while a coin pack reports not paid and adds none.
        Assert.Contains("watched", Play.Do("click ButtonShop", "click ButtonVideo"));
        Assert.Equal(250, PersistenData.Coin);
        Assert.Contains("not paid", Play.Do("click CoinPack1"));
        Assert.Equal(250, PersistenData.Coin);
    }

    [Fact]
    public void CoinCounterReachesEveryNewTotalEvenASmallOne()
    {
        Play.Start(() => PlayerPrefs.SetInt("Coin", 100));
        // The counter must show each new total within a second: a 400 rise, a 3 rise and a 2 drop.
        PersistenData.Coin += 400;
        Assert.Contains("CoinTopRight/Coin: 500", Play.Do("wait 1", "ui"));
        PersistenData.Coin += 3;
        Assert.Contains("CoinTopRight/Coin: 503", Play.Do("wait 1", "ui"));
        PersistenData.Coin -= 2;
        Assert.Contains("CoinTopRight/Coin: 501", Play.Do("wait 1", "ui"));
    }

    [Fact]
    public void OptionsSwitchSoundMusicAndLanguageAndAskTheStoreToRestore()
    {
        Play.Start();
        Assert.Contains("ButtonSound/State: On", Play.Do("click ButtonSettings", "ui"));
        // Sound and music start on, and switching them off and picking the next language all
        // persist across the restart.
        string screen = Play.Do("click ButtonSound", "click ButtonMusic", "ui");
        Assert.Contains("ButtonSound/State: Off", screen);
        Assert.Contains("ButtonMusic/State: Off", screen);
        Assert.Contains("Language: 中文", Play.Do("click ButtonNextLanguage", "ui"));
        Assert.Contains("nothing", Play.Do("click ButtonRestore"));
        Play.Restart();
        Assert.False(PersistenData.Sound);
        Assert.False(PersistenData.Music);
        // After the restart, the wave name and the paused screen's sound state appear in the
        // chosen language, and the previous-language button returns to English.
        Assert.Contains("WaveName: 波次 1", Play.Do("click ButtonEndless", "ui"));
        Assert.Contains("State: 关", Play.Do("click ButtonContinue", "wait 3", "click ButtonPause", "ui"));
        Assert.Contains("Language: English", Play.Do("click ButtonMenu", "click ButtonSettings", "click ButtonPrevLanguage", "ui"));
    }
}
