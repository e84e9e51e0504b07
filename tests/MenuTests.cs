/*
 * Checks the main menu and its side screens through Play's typed commands. Where a test needs
 * saved coins, missions or a reward date, it seeds them in PlayerPrefs before the scene loads.
 * Each assertion reads the ui dump, saved PersistenData values or components found in the scene.
 */
using System;
using UnityEngine;
using Xunit;

// The menu, the daily reward, the daily missions, exit and the viewport camera.
public class MenuTests
{
    [Fact]
    public void MenuShowsSavedCoinsAndDemoFightersThatFight()
    {
        Play.Start(() => PlayerPrefs.SetInt("Coin", 120));
        CharacterInformation[] demo = Play.Find<MenuVisualEffectController>().fighters;
        Vector3 before = demo[0].mainRig.position;
        string screen = Play.Do("wait 3", "ui");
        Assert.Contains("UI/Coins/CoinTopRight/Coin: 120", screen);
        Assert.Contains("ButtonAdventure/Label: Adventure", screen);
        Assert.Contains("fighter DemoFighter1: alive", screen);
        Assert.NotEqual(before, demo[0].mainRig.position);
        // Within three seconds of waiting, the first demo fighter has moved and at least one
        // fighter has punched.
        Assert.Contains(demo, f => f.GetComponent<CharacterFighting>().sincePunch < 3);
        Assert.Equal(3, Play.Find<DailyMissionController>().todayMissions.Length);
    }

    [Fact]
    public void DailyRewardIsCollectedOnceAndTheNextDayOffersTheNext()
    {
        // A fresh start offers day 1's reward as today's, and collecting it pays 50 coins.
        string screen = Play.Start() + Play.Ui();
        Assert.Contains("Day1/Day: 今天", screen);
        Play.Do("click ButtonCollect", "wait 1");
        Assert.Equal(50, PersistenData.Coin);
        Assert.DoesNotContain("Day1/Day", Play.Restart() + Play.Ui());
        // Backdating the last collection by one day makes the next restart offer day 2, which adds
        // 100 for a total of 150.
        PlayerPrefs.SetString("DailyRewardDay", DateTime.Today.AddDays(-1).Ticks.ToString());
        screen = Play.Restart() + Play.Ui();
        Assert.Contains("Day2/Day: 今天", screen);
        Play.Do("click ButtonCollect");
        Assert.Equal(150, PersistenData.Coin);
    }

    [Fact]
    public void MissionProgressMovesInPlayAndPaysOnce()
    {
        Play.Start(() =>
        {
            // Stamping the missions with today's date lets the seeded Kill, ClearWave and Shoot
            // missions, needing 2, 3 and 4, stand as today's three.
            PlayerPrefs.SetString("MissionDate", DateTime.Today.Ticks.ToString());
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("Mission" + i + "Type", new[] { (int)MissionType.Kill, (int)MissionType.ClearWave, (int)MissionType.Shoot }[i]);
                PlayerPrefs.SetFloat("Mission" + i + "Amount", 2 + i);
                PlayerPrefs.SetInt("Mission" + i + "Reward", 100);
            }
        });
        Assert.Contains("Mission1/ButtonPrize1/Progress: 0/2", Play.Do("click ButtonMissions", "ui"));
        Play.Fight();
        Play.Do("key H", "wait 3", "click ButtonPause", "click ButtonMenu");
        string screen = Play.Do("click ButtonMissions", "ui");
        // One endless fight makes the 2-kill mission claimable and clears one of the three waves
        // the second mission needs.
        Assert.Contains("Mission1/ButtonPrize1/Progress: 领取", screen);
        Assert.Contains("Mission2/ButtonPrize2/Progress: 1/3", screen);
        Assert.Equal(2, Play.Find<DailyMissionController>().todayMissions[0].CurrentProgress);
        int coins = PersistenData.Coin;
        // Clicking twice pays the 100 reward once and marks the mission as claimed.
        Play.Do("click ButtonPrize1", "click ButtonPrize1");
        Assert.Equal(coins + 100, PersistenData.Coin);
        Assert.Contains("Mission1/ButtonPrize1/Progress: 已领取", Play.Ui());
    }

    [Fact]
    public void ExitAsksFirstThenEndsTheProgram()
    {
        Play.Start();
        Assert.Contains("ConfirmExit", Play.Do("click ButtonExit", "ui"));
        Assert.DoesNotContain("ConfirmExit", Play.Do("click ButtonNo", "ui"));
        Play.Do("click ButtonExit");
        // Confirming exit sets the host's quit request, and the test expects this command's run to
        // return false.
        Assert.False(Commands.Run("click ButtonYes", Console.Out));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ViewportCameraFollowsItsMarkers()
    {
        Play.Start();
        UIViewport viewport = Play.Find<UIViewport>();
        Camera camera = viewport.GetComponent<Camera>();
        Rect before = camera.rect;
        // Moving the bottom-right marker reshapes the camera rect within a tenth of a second, and
        // hiding the top-left marker disables the camera.
        viewport.bottomRight.position += new Vector3(0, -2, 0);
        Play.Do("wait 0.1");
        Assert.NotEqual(before, camera.rect);
        Assert.True(camera.enabled);
        viewport.topLeft.gameObject.SetActive(false);
        Play.Do("wait 0.1");
        Assert.False(camera.enabled);
    }
}
