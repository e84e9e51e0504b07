/*
 * Main menu actions: starting endless mode with -1 for adventure and level, opening the shop and
 * options, a tweened exit confirmation, and quitting the application.
 */
using UnityEngine;

public class MenuUI : GameUI
{
	public Game game;

	public ShopItemUI shopItem;

	public ShopCoinUI shopCoin;

	public OptionsUI options;

	public DailyMissionUI achievements;

	public GameObject confirmExit;

	public TweenScale exitTweener;

	public void LoadEndless()
	{
		game.LoadGameplay(Game.GameplayMode.ENDLESS, -1, -1);
		// An interstitial tagged for endless mode is requested after gameplay loads.
		if (PersistenData.GetAdventureStarCount(0) > -1000)
		{
			new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "interEndless");
		}
	}

	public void OpenShop()
	{
		shopItem.ShowShop();
	}

	public void ShowOptions()
	{
		options.Show();
	}

	public void ShowConfirmExit()
	{
		confirmExit.SetActive(true);
		exitTweener.ResetToBeginning();
		exitTweener.PlayForward();
	}

	public void HideConfirmExit()
	{
		confirmExit.SetActive(false);
	}

	public void Exit()
	{
		UnityEngine.Application.Quit();
	}
}
