/*
 * Shows the daily mission panel, fills one item for each of today's missions, replays its scale
 * tween, and may request an interstitial through an Android Java class.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionUI : GameUI {

    public DailyMissionController controller;

    public DailyMissionPrefab[] items;
    public TweenScale tweener;

    public void ShowPanel() {
        Show();
        // items needs at least as many entries as todayMissions.
        for (int i = 0; i < controller.todayMissions.Length; i++) {
            items[i].SetItem(controller.todayMissions[i], controller);
        }

        // Resetting first makes the pop-in tween play again on every opening.
        tweener.ResetToBeginning();
        tweener.PlayForward();

		if (PersistenData.GetAdventureStarCount(0) > -1000) {
			using (AndroidJavaClass cls = new AndroidJavaClass ("com.crazy.craft.Ads")) {
				cls.CallStatic ("showInterstitial", "interDailyTask");
			}
		}

    }
}
