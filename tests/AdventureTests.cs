/*
 * Drives adventure mode through Play's typed commands and checks its screens and saved stars. Each
 * test seeds PlayerPrefs keys named Adventure<a>Level<l> before the scene loads, then reads the ui
 * dump. Stars come back from PersistenData.GetAdventureStars, where the tests treat -1 as a locked
 * level and 0 or more as an open level's best stars.
 */
using UnityEngine;
using Xunit;

// The adventure map, an adventure level's result, and what a win unlocks.
public class AdventureTests
{
    [Fact]
    public void MapShowsAdventuresStarsRequirementsAndStartsAnOpenLevel()
    {
        // Seeding level 0 with 2 stars gives the first adventure 2 of 12, four levels at up to
        // three stars each, and two star icons on Level1-1.
        Play.Start(() => PlayerPrefs.SetInt("Adventure0Level0", 2));
        string screen = Play.Do("click ButtonAdventure", "ui");
        Assert.Contains("Adventure1/Name: Grasslands", screen);
        Assert.Contains("Adventure1/Stars: 2/12", screen);
        Assert.Contains("Adventure2/Require: Needs 4 stars to unlock", screen);
        Assert.Contains("Level1-1/Open/Star2: *", screen);
        Assert.DoesNotContain("Level1-1/Open/Star3", screen);
        Assert.Contains("Level1-2/Locked: locked", screen);
        Assert.DoesNotContain("Level1-2/Open", screen);
        Assert.Contains("Level1-2/Locked", Play.Do("click Level1-2", "ui"));
        Assert.Contains("WaveName: Grasslands-Level 1", Play.Do("click Level1-1", "ui"));
    }

    [Fact]
    public void WonLevelPaysKillsAndTimeSavesStarsAndOpensTheNext()
    {
        Play.Start();
        Play.Do("click ButtonAdventure");
        Play.Fight("click Level1-1");
        string screen = Play.Do("key H", "wait 4", "ui");
        Assert.Contains("Adventure/Result: You win!", screen);
        Assert.Contains("Adventure/Kills: 3", screen);
        Assert.Contains("Adventure/Coins: 160", screen);
        // The win stores 3 stars for level 0 and opens level 1 at 0, while levels 2 and 3 stay -1.
        Assert.Equal(new[] { 3, 0, -1, -1 }, PersistenData.GetAdventureStars(0));
        Assert.Contains("ButtonNextLevel/Label", screen);
        // Doubling turns 160 earned coins into a 320 total, and the button then disappears, so a
        // second click pays nothing.
        Play.Do("click ButtonX2");
        Assert.Equal(320, PersistenData.Coin);
        Assert.Contains("no button named ButtonX2 on screen", Play.Do("click ButtonX2"));
        Assert.Equal(320, PersistenData.Coin);
        Assert.Contains("WaveName: Grasslands-Level 2", Play.Do("click ButtonNextLevel", "ui"));
    }

    [Fact]
    public void LastLevelWinOpensTheNextAdventureOnlyWithEnoughStars()
    {
        Play.Start(() =>
        {
            for (int level = 0; level < 4; level++)
            {
                PlayerPrefs.SetInt("Adventure0Level" + level, 0);
            }
        });
        Play.Do("click ButtonAdventure");
        Play.Fight("click Level1-4");
        string screen = Play.Do("key H", "wait 4", "ui");
        // With every level at 0 stars, winning the last one leaves the next adventure locked and
        // shows no next-level button.
        Assert.Equal(-1, PersistenData.GetAdventureStars(1)[0]);
        Assert.DoesNotContain("ButtonNextLevel", screen);

        Play.Do("click ButtonReplay", "click ButtonContinue", "wait 3.5");
        // Killing players[1] before the win makes the result count 2 kills, yet level 3 still
        // keeps 3 stars.
        Play.Find<Game>().players[1].GetComponent<CharacterHealth>().Die(null);
        screen = Play.Do("key H", "wait 4", "ui");
        Assert.Contains("Adventure/Kills: 2", screen);
        Assert.Equal(3, PersistenData.GetAdventureStars(0)[3]);
        Assert.Equal(-1, PersistenData.GetAdventureStars(1)[0]);

        // Raising level 0 to 1 star makes the total 1 + 0 + 0 + 3 = 4, which meets the second
        // adventure's four-star need, so the next win opens its first level.
        PlayerPrefs.SetInt("Adventure0Level0", 1);
        Play.Do("click ButtonReplay", "click ButtonContinue", "wait 3.5", "key H", "wait 4");
        Assert.Equal(0, PersistenData.GetAdventureStars(1)[0]);
        Assert.Contains("ButtonNextLevel", Play.Ui());
    }

    [Fact]
    public void LostLevelPaysNothingAndKeepsTheNextLocked()
    {
        Play.Start();
        Play.Do("click ButtonAdventure");
        Play.Fight("click Level1-1");
        Play.Do("stick 1 1");
        // Holding the stick diagonally runs the player off the map, and the test waits up to 30
        // seconds for death.
        Assert.True(Play.Until(() => !Play.Player.isAlive, 30));
        Vector3 fall = Play.Player.mainRig.position;
        Assert.True(fall.z < -12 || fall.y < -5, "the player jumps off the map into a kill zone");
        Play.Do("stick 0 0", "wait 1");
        string screen = Play.Do("click ButtonCancel", "wait 3", "ui");
        Assert.Contains("Adventure/Result: You lose!", screen);
        Assert.Contains("Adventure/Coins: 0", screen);
        Assert.DoesNotContain("ButtonX2", screen);
        Assert.DoesNotContain("ButtonNextLevel", screen);
        // A loss leaves the fresh record unchanged: level 0 open with 0 stars and the rest locked.
        Assert.Equal(new[] { 0, -1, -1, -1 }, PersistenData.GetAdventureStars(0));
    }
}
