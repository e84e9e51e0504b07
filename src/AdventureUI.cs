/*
 * Builds the adventure selection panel. It totals the stars earned across every adventure, unlocks
 * any adventure whose required star count is met, and hands each item its own stars and the totals
 * so it can draw itself. Showing the panel may also request an interstitial through an Android
 * Java class. Hiding it returns to the menu buttons, and loading passes the chosen adventure and
 * level to the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdventureUI : GameUI {

    public AdventureItem[] items;

    public void ShowAdventurePanel() {
        // Entries of -1 mark unplayed levels and are skipped, so stars {3, 2, -1} add 5.
        int starCount = 0;
        for (int i = 0; i < Storage.instance.adventures.Count; i++) {
            foreach (int star in PersistenData.GetAdventureStars(i)) {
                if (star != -1) {
                    starCount += star;
                }
            }
        }
        // Index i reads both items and Storage.instance.adventures, so items must not be longer
        // than the adventure list.
        for (int i = 0; i < items.Length; i++) {
            // A negative first-level entry marks a locked adventure. Setting it to 0 unlocks the
            // first level without awarding any stars.
            if (starCount >= Storage.instance.adventures[i].requiredStars && PersistenData.GetAdventureStars(i)[0] < 0) {
                PersistenData.SetLevelStar(i, 0, 0);
            }
            items[i].SetItem(i, PersistenData.GetAdventureStars(i), starCount, Storage.instance.adventures[i].requiredStars, this);
        }

        Show ();

		if (PersistenData.GetAdventureStarCount(0) > -1000) {
			// The using block disposes the Java class handle once the static call returns.
			using (AndroidJavaClass cls = new AndroidJavaClass ("com.crazy.craft.Ads")) {
				cls.CallStatic ("showInterstitial", "interChooseLv");
			}
		}

    }

    public void HideAdventurePanel() {
        Hide();
        Game.instance.ShowMenuButtons();
    }

    public void LoadAdventure(int adventureID, int levelID) {
        Game.instance.LoadGameplay(Game.GameplayMode.ADVENTURE, adventureID, levelID);
    }
}
