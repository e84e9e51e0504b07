/*
 * Offers a reward once per calendar day. On start it compares today's date at midnight with the
 * saved reward day and, if today is later, shows the next day's reward. Collect adds that day's
 * coins, saves the progress and hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardUI : GameUI {

    public int[] rewards;
    public DailyRewardPrefab[] rewardItems;

    int rewardDay;
    public TweenScale tweener;

    void Start() {
        DateTime date = DateTime.Now;
        // Dropping the time of day makes the check per calendar date rather than per 24 hours.
        var currentDate = new DateTime(date.Year, date.Month, date.Day);

        if (currentDate > PersistenData.DailyRewardDay) {
            Show(PersistenData.DailyRewardProgress + 1);
        }
    }

    public void Show(int day) {
        rewardDay = day;
        // Past the last item the cycle restarts at the first, so with 7 items, day 7 becomes 0.
        if (rewardDay >= rewardItems.Length) {
            rewardDay = 0;
        }
        
        for (int i = 0; i < rewardItems.Length; i++) {
            rewardItems[i].SetItem(rewards[i], i + 1, rewardDay + 1);
        }
        Show();
        tweener.ResetToBeginning();
        // The tween starts half a second after the panel appears.
        tweener.Invoke("PlayForward", 0.5f);
    }

    public void Collect() {
        PersistenData.Coin += rewards[rewardDay];
        PersistenData.SaveRewardProgress(rewardDay);
        Hide();
    }
}
