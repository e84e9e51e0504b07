/*
 * Drives the game through Play's scripted commands and checks endless mode from the main menu to
 * game over. Each test starts a fresh game with Play.Start, optionally seeding saved data in its
 * callback before the scene runs, and then reaches a fight by clicking through or with Play.Fight.
 * Play.Do runs its commands in order, and when the last one is "ui" it returns the screen as text
 * that the assertions search. Components are also read straight off the fighters. Waits advance
 * the timers, so each wait sets how far a countdown or effect has run when the next assertion
 * reads it.
 */
using UnityEngine;
using Xunit;

// Endless mode, the pre-game screen, the fight and its controls, power-ups, backpack, pause,
// waves, game over and the continue panel.
public class FightTests
{
    /// <summary>
    /// Fighters are handled as CharacterInformation, and their health sits on a sibling component
    /// reached with GetComponent.
    /// </summary>
    static CharacterHealth Health(CharacterInformation info) => info.GetComponent<CharacterHealth>();

    /// <summary>
    /// True once the fighter's CharacterFighting reports a weapon, whether it came from the
    /// countdown, the backpack, a key or a pickup.
    /// </summary>
    static bool Armed(CharacterInformation info) => info.GetComponent<CharacterFighting>().hasWeapon;

    [Fact]
    public void EndlessOpensThePreGameScreenOfWaveOne()
    {
        // Started without a callback, so no purchases or power-ups are seeded.
        Play.Start();
        string screen = Play.Do("click ButtonEndless", "ui");
        Assert.Contains("Ingame/Panel/WaveName: Wave 1", screen);
        Assert.Contains("PreGame/HowToPlay/Guide/Page1", screen);
        // The main menu must be gone once wave 1's pre-game screen shows, and the rivals are
        // already spawned behind it.
        Assert.DoesNotContain("ButtonEndless", screen);
        Assert.Contains("fighter Enemy 4: alive", screen);
    }

    [Fact]
    public void PreGameGuideWrapsWeaponIsChosenAndCountdownPutsItInHand()
    {
        // Owning only weapons 1 and 3 decides which entries the selection list offers below.
        Play.Start(() => { PersistenData.addNewPurchaseData("Weapon1"); PersistenData.addNewPurchaseData("Weapon3"); });
        Play.Do("click ButtonEndless");
        // Spawn positions are taken before any countdown, so the check after "Fight!" can show
        // that nobody moved while it ran.
        Vector3[] spawned = System.Array.ConvertAll(Play.Game.players, p => p.mainRig.position);
        UICenterOnChild center = Play.Game.ingameUI.center;
        // Previous from the first page wraps to the last one, Page3, and Next from there wraps
        // back to Page1.
        Play.Do("click ButtonPrevGuide");
        Assert.Equal("Page3", center.centeredObject.name);
        Play.Do("click ButtonNextGuide");
        Assert.Equal("Page1", center.centeredObject.name);

        string screen = Play.Do("click ButtonContinue", "wait 0.1", "ui");
        // Alongside the fixed first entry, only the two owned weapons are listed, and the unowned
        // Laser Pistol is not.
        Assert.Contains("SelectWeaponItem(Clone)/Name: 无武器", screen);
        Assert.Contains("SelectWeaponItem(Clone)/Name: Shotgun", screen);
        Assert.Contains("SelectWeaponItem(Clone)/Name: Grenade Launcher", screen);
        Assert.DoesNotContain("Laser Pistol", screen);
        // The choice is saved at once as the weapon in use, and the tick must show on the matching
        // item alone.
        Play.Do("click SelectWeaponItem#3");
        Assert.Equal(3, PersistenData.UsingWeapon);
        Assert.All(Object.FindObjectsOfType<SelectWeaponPrefab>(), item => Assert.Equal(item.connectWeaponID == 3, item.tickicon.activeSelf));

        Play.Do("click ButtonStart");
        // The countdown starts at 3 and steps down once per 0.75 s of waiting, reaching "Fight!"
        // after three steps.
        Assert.Contains("Time: 3", Play.Ui());
        Assert.Contains("Time: 2", Play.Do("wait 0.75", "ui"));
        Assert.Contains("Time: 1", Play.Do("wait 0.75", "ui"));
        screen = Play.Do("wait 0.75", "ui");
        Assert.Contains("Time: Fight!", screen);
        // No health bar label may appear yet.
        Assert.DoesNotMatch(@"HealthBar\d:", screen);
        Assert.All(Play.Game.players, (p, i) => Assert.Equal(spawned[i], p.mainRig.position));
        // Only after a further 0.6 s is the chosen weapon in hand, with the player at z 3, y 1.
        Assert.Contains("fighter You: alive at (z 3, y 1) with weapon", Play.Do("wait 0.6", "ui"));
    }

    [Fact]
    public void PlayerMovesJumpsAndPunchesAndRivalsArmThemselves()
    {
        Play.Start();
        Play.Fight();
        CharacterInformation player = Play.Player;
        // A stick x of -1 drives the player toward larger z, and in 0.3 s it must cover more than
        // one unit.
        float z = player.mainRig.position.z;
        Play.Do("stick -1 0", "wait 0.3", "stick 0 0");
        Assert.True(player.mainRig.position.z > z + 1);
        // A jump 0.5 s after the stick is released must lift the player above y 2 within 0.2 s.
        Play.Do("wait 0.5", "click ButtonJump", "wait 0.2");
        Assert.True(player.mainRig.position.y > 2);
        // After 1.5 s, pushing the stick up must lift the player above y 2 again, and jumpTick
        // must read 1 afterwards.
        Play.Do("wait 1.5", "stick 0 1", "wait 0.3");
        Assert.True(player.mainRig.position.y > 2);
        Assert.Equal(1, player.jumpTick);
        Play.Do("stick 0 0");
        Play.Do("wait 1", "press ButtonAttack", "release ButtonAttack");
        // sincePunch must round to 0 at one decimal place, so the punch has only just been thrown.
        Assert.Equal(0, player.GetComponent<CharacterFighting>().sincePunch, 1);
        // Rivals are given no weapon here, so within 20 one of them has to arm itself.
        Assert.True(Play.Until(() => System.Array.Exists(Play.Game.players, p => p != player && Armed(p)), 20));
    }

    [Fact]
    public void PowerUpsHealShieldAndFreezeAndEmptySlotsHide()
    {
        // One heal, two shields and one freeze are seeded before the game loads.
        Play.Start(() => { PersistenData.HealPowerUps = 1; PersistenData.ImmoPowerUps = 2; PersistenData.FreezePowerUps = 1; });
        Play.Fight();
        CharacterHealth health = Health(Play.Player);
        // Health is dropped to 10 so that the heal shows; afterwards the player must be at 240.
        health.currentHealth = 10;
        string screen = Play.Do("click PowerUpHeal", "ui");
        Assert.Equal(240, health.currentHealth);
        // Using the last heal hides its slot, while the shield slot still shows its count.
        Assert.DoesNotContain("PowerUpHeal", screen);
        Assert.Contains("PowerUpImmortal/Count: 2", screen);

        Play.Do("click PowerUpImmortal", "wait 0.5");
        Assert.Contains("PowerUpImmortal/Count: 1", Play.Ui());
        // With the shield up, a 50-point hit must leave health at 240.
        health.TakeDamage(50, null, false);
        Assert.Equal(240, health.currentHealth);

        Play.Do("click PowerUpFreeze");
        // Freeze stops every fighter except the player.
        Assert.All(Play.Game.players, p => Assert.Equal(p != Play.Player, p.freeze));
        // After 3.1 s nobody is frozen. After 1.5 s more, about 5.1 s after the shield was
        // clicked, the player can be hurt again.
        Play.Do("wait 3.1");
        Assert.All(Play.Game.players, p => Assert.False(p.freeze));
        Play.Do("wait 1.5");
        Assert.True(health.CanTakeDamage);
        // Once its count is spent to zero, the freeze slot is also gone from the screen.
        Assert.Equal(0, PersistenData.FreezePowerUps);
        Assert.DoesNotContain("PowerUpFreeze", Play.Ui());
    }

    [Fact]
    public void PowerUpSlotHiddenInOneFightShowsInTheNextAfterBuying()
    {
        // No power-ups are seeded, so the first fight has no heal slot, and the 1000 coins pay for
        // one heal in the shop.
        Play.Start(() => PlayerPrefs.SetInt("Coin", 1000));
        Assert.DoesNotContain("PowerUpHeal", Play.Fight() + Play.Ui());
        // The player pauses, goes to the menu, buys one heal in the power-up tab and backs out.
        // The next fight must then show the slot with a count of 1.
        Play.Do("click ButtonPause", "click ButtonMenu", "click ButtonShop", "click TabPowerUps", "click ButtonCoin", "click ButtonBack");
        Assert.Contains("PowerUpHeal/Count: 1", Play.Fight() + Play.Ui());
    }

    [Fact]
    public void BackpackPutsAnOwnedWeaponInHandAndDropsItsButton()
    {
        // Weapons 0 and 2 are owned, so item 1 has no button.
        Play.Start(() => { PersistenData.addNewPurchaseData("Weapon0"); PersistenData.addNewPurchaseData("Weapon2"); });
        Play.Fight();
        string screen = Play.Do("click ButtonBackpack", "ui");
        Assert.Contains("BackpackItem0/Label: Laser Pistol", screen);
        Assert.Contains("BackpackItem2/Label: Burst Rifle", screen);
        Assert.DoesNotContain("BackpackItem1", screen);
        // Picking item 2 arms the player and removes only that button, leaving item 0.
        screen = Play.Do("click BackpackItem2", "ui");
        Assert.True(Armed(Play.Player));
        Assert.DoesNotContain("BackpackItem2", screen);
        Assert.Contains("BackpackItem0", screen);
    }

    [Fact]
    public void PauseStopsTimeAndResumesReplaysOrGoesToTheMenu()
    {
        Play.Start();
        Play.Fight();
        // Pausing sets Time.timeScale to 0 and shows the sound setting as On.
        string screen = Play.Do("click ButtonPause", "ui");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Sound/name: 音效", screen);
        Assert.Contains("Sound/Button/State: On", screen);
        // The position is recorded so that a one-second wait can show the paused player does not
        // move.
        Vector3 position = Play.Player.mainRig.position;
        Play.Do("wait 1");
        Assert.Equal(position, Play.Player.mainRig.position);
        Play.Do("click ButtonResume");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("Pause/Window", Play.Ui());
        // Replay from the pause menu goes back to the pre-game guide. Continue and a 3 s wait then
        // get past the countdown before the next pause leaves for the main menu, where
        // ButtonEndless shows.
        Assert.Contains("PreGame/HowToPlay", Play.Do("click ButtonPause", "click ButtonReplay", "ui"));
        Assert.Contains("ButtonEndless", Play.Do("click ButtonContinue", "wait 3", "click ButtonPause", "click ButtonMenu", "ui"));
    }

    [Fact]
    public void ClearedWaveBringsTheNextMapAndStrongerRivalsThenGameOverScores()
    {
        Play.Start();
        Play.Fight();
        // The first map is kept to check that wave 2 loads a different one.
        Map first = Object.FindObjectOfType<Map>();
        string screen = Play.Do("key H", "wait 0.1", "ui");
        // The cleared-wave banner can be any of several praise lines, so each one is rewritten to
        // the same text before matching.
        Assert.Contains("InPlay/Time: Wave cleared!", screen.Replace("Well done!", "Wave cleared!").Replace("Great!", "Wave cleared!")
            .Replace("Awesome!", "Wave cleared!").Replace("Unstoppable!", "Wave cleared!").Replace("Perfect!", "Wave cleared!"));
        screen = Play.Do("wait 4", "ui");
        Assert.Contains("WaveName: Wave 2", screen);
        Assert.NotEqual(first.id, Object.FindObjectOfType<Map>().id);
        // players[1] must start wave 2 at 161 health, and the player's waves counter must read 1.
        Assert.Equal(161, Health(Play.Game.players[1]).currentHealth);
        Assert.Equal(1, Play.Player.waves);

        // Wave 2 is cleared with H, the player dies, and declining the continue offer leads to the
        // endless results.
        Play.Do("key H", "wait 4");
        Health(Play.Player).Die(null);
        screen = Play.Do("wait 1", "click ButtonCancel", "wait 3", "ui");
        // Each H kills three rivals, as the last test checks, so two cleared waves give 6 kills;
        // the coins shown are already saved.
        Assert.Contains("Endless/Kills: 6", screen);
        Assert.Contains("Endless/Waves: 2", screen);
        Assert.Contains("Endless/Score: 1600", screen);
        Assert.Contains("Endless/Coins: 320", screen);
        Assert.Equal(320, PersistenData.Coin);
        // ButtonX2 doubles the saved coins, from 320 to 640.
        Play.Do("click ButtonX2");
        Assert.Equal(640, PersistenData.Coin);
        // The text returned by the rate button must contain the store link prefix.
        Assert.Contains("market://details?id=", Play.Do("click ButtonRate"));
    }

    [Fact]
    public void FirstDeathOffersToContinueWatchRevivesShieldedSecondDeathEnds()
    {
        Play.Start();
        Play.Fight();
        // Die(null) kills the player with no attacker.
        Health(Play.Player).Die(null);
        // A second later the continue panel offers Watch, and every fighter is frozen behind it.
        Assert.Contains("Continue/Panel/ButtonWatch", Play.Do("wait 1", "ui"));
        Assert.All(Play.Game.players, p => Assert.True(p.freeze));
        // Watching revives the player with a shield and unfreezes everyone.
        string screen = Play.Do("click ButtonWatch", "ui");
        Assert.DoesNotContain("Continue/Panel", screen);
        Assert.True(Play.Player.isAlive);
        Assert.False(Health(Play.Player).CanTakeDamage);
        Assert.All(Play.Game.players, p => Assert.False(p.freeze));

        // After 5.5 s, a second death gets no continue offer and ends in game over within 4 s.
        Play.Do("wait 5.5");
        Health(Play.Player).Die(null);
        screen = Play.Do("wait 4", "ui");
        Assert.DoesNotContain("Continue/Panel", screen);
        Assert.Contains("Endless/Title: Game over", screen);
    }

    [Fact]
    public void KeyHKillsTheRivalsAndKeyOArmsThePlayer()
    {
        Play.Start();
        Play.Fight();
        // Key O alone must arm the player. Key H must leave only the player alive and credit all
        // three kills to the player.
        Play.Do("key O");
        Assert.True(Armed(Play.Player));
        Play.Do("key H");
        Assert.All(Play.Game.players, p => Assert.Equal(p == Play.Player, p.isAlive));
        Assert.Equal(3, Play.Player.kills);
    }
}
