/*
 * Drives the in-game screens. ShowPreGame, ShowInplay and ShowPostGame switch the pregame, in-play
 * and post-game panels. The pregame panel goes from a how-to-play guide to a weapon picker, which
 * lists owned weapons or, when none are owned, starts play at once. ShowPostGame computes the coin
 * reward for the mode just played and adds it to PersistenData.Coin at once. It keeps the amount
 * in currentCoinEarned so the rewarded-ad callback from x2Coin can add it a second time. Picker
 * rows are kept in currentListing and destroyed when play starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IngameUI : GameUI
{
	public Game game;

	public GameObject panelPregame;

	public GameObject panelInplay;

	public GameObject panelPostGame;

	public GameObject panelHowToPlay;

	public GameObject panelSelectWeapon;

	public GameObject x2CoinButton;

	public UILabel lbMapName;

	public UILabel lbWaveName;

	public UILabel lbTime;

	public UICenterOnChild center;

	public Transform[] guideObjects;

	public UIScrollView scrView;

	public UIGrid grid;

	public SelectWeaponPrefab selectWeaponPrefab;

	public UILabel lbKill;

	public UILabel lbHeadShot;

	public UILabel lbWaves;

	public UILabel lbTotalScore;

	public UILabel lbCoin;

	public UILabel lbKillA;

	public UILabel lbTimeA;

	public UILabel lbCoinA;

	public UILabel lbWinOrLoose;

	/// <summary>
	/// Coins paid out by the last ShowGameStats call; x2Coin adds this same amount again.
	/// </summary>
	private int currentCoinEarned;

	public GameObject panelAdventure;

	public GameObject panelEndless;

	public GameObject buttonNextLevelA;

	public GameObject x2CoinButtonA;

	public TweenScale howtoplayTweener;

	public TweenScale selectWeaponTweener;

	public UITweener[] tweenItems;

	public UILabel lbx2CoinA;

	public UILabel lbx2Coin;

	/// <summary>
	/// Picker rows built by LoadOwnedWeaponList, ticked by UseWeapon and destroyed by ClearList
	/// when play starts.
	/// </summary>
	[SerializeField]
	private List<SelectWeaponPrefab> currentListing;

	public UISprite[] sprHealthBar;

	public UILabel[] lbName;

	public UILabel[] lbPowerUpCount;

	public UIGrid gridPowerUps;

	public UISprite sprSound;

	public UISprite sprMusic;

	public UILabel lbSound;

	public UILabel lbMusic;

	public GameObject pausePanel;

	public void ShowPlayingInfo(string mapName, int waveCount)
	{
		lbMapName.text = mapName;
		lbWaveName.text = "Wave " + waveCount;
	}

	public void ShowPreGame()
	{
		panelPregame.SetActive(true);
		panelInplay.SetActive(false);
		panelPostGame.SetActive(false);
		// Each pregame showing restarts at the guide, not at the weapon picker.
		ShowHowToPlay();
	}

	public void ShowInplay()
	{
		panelPregame.SetActive(false);
		panelInplay.SetActive(true);
		panelPostGame.SetActive(false);
	}

	public void ShowPostGame()
	{
		panelPregame.SetActive(false);
		panelInplay.SetActive(false);
		panelPostGame.SetActive(true);
		// Reads the player's stats when the panel opens, so they must be final before this call.
		ShowGameStats(game.playerController.info);
	}

	private void ShowGameStats(CharacterInformation info)
	{
		if (game.playingMode == Game.GameplayMode.ADVENTURE)
		{
			panelAdventure.SetActive(true);
			panelEndless.SetActive(false);
			lbWinOrLoose.text = game.isWinAdventureMode ? game.language.UsingPack["youwin"].Value : game.language.UsingPack["youloose"].Value;
			lbKillA.text = info.kills.ToString();
			// Uses the adventure end time minus its start time, so the game must have set both.
			float duration = game.timeEndAdventure - game.timeStartAdventure;
			lbTimeA.text = duration.ToString("0.0") + "s";
			if (game.isWinAdventureMode)
			{
				// A win pays 30 coins per kill plus a time bonus of 70 that falls linearly to 0
				// between 15 and 30 seconds. Example: 4 kills in 21 seconds gives 120 + round((1 -
				// 6/15) * 70) = 120 + 42 = 162. From 30 seconds on there is no bonus.
				currentCoinEarned = info.kills * 30;
				if (duration <= 15f)
				{
					currentCoinEarned += 70;
				}
				else
				{
					float value = Mathf.Clamp(duration - 15f, 0f, 15f);
					currentCoinEarned += Mathf.RoundToInt((1f - value / 15f) * 70f);
				}
			}
			else
			{
				currentCoinEarned = 0;
			}
			lbCoinA.text = currentCoinEarned.ToString();
			// The base reward is credited here, before any doubling, so it is kept whether or not
			// the double-coin button is used.
			PersistenData.Coin += currentCoinEarned;
			lbx2CoinA.text = "+" + currentCoinEarned;
			x2CoinButtonA.SetActive(currentCoinEarned > 0);
			// Stars are set before the next-level button is resolved, since a win can unlock the
			// next level.
			if (game.isWinAdventureMode)
			{
				game.SetStarAndUnlockNext(info.kills);
			}
			buttonNextLevelA.SetActive(game.IsNextLevelUnlocked());
			GameObject.FindObjectOfType<GOFA>().LogAdventureEvent(game.GetAdventureID(), duration);
		}
		else if (game.playingMode == Game.GameplayMode.ENDLESS)
		{
			panelAdventure.SetActive(false);
			panelEndless.SetActive(true);
			// Endless score is 100 per kill, 10 per head shot and 500 per wave; coins are a fifth
			// of it, rounded. Example: 12 kills, 3 head shots and 2 waves give 1200 + 30 + 1000 =
			// 2230 points and 446 coins.
			int score = info.kills * 100 + info.headShots * 10 + info.waves * 500;
			currentCoinEarned = Mathf.RoundToInt(score / 5f);
			lbKill.text = info.kills.ToString();
			lbHeadShot.text = info.headShots.ToString();
			lbWaves.text = info.waves.ToString();
			lbTotalScore.text = score.ToString();
			lbCoin.text = currentCoinEarned.ToString();
			PersistenData.Coin += currentCoinEarned;
			lbx2Coin.text = "+" + currentCoinEarned;
			x2CoinButton.SetActive(currentCoinEarned > 0);
			float duration = game.timeEndEndless - game.timeStartEndless;
			GameObject.FindObjectOfType<GOFA>().LogAdventureEvent(info.waves, duration);
		}
		// Result tweens restart from the beginning so the panel animates on every showing,
		// including after a replay.
		foreach (UITweener tweener in tweenItems)
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}

	public void NextLevel()
	{
		// The level is advanced before Replay, so Replay starts the new level.
		game.NextLevel();
		Replay();
	}

	public void x2Coin()
	{
		// The listener runs only if the rewarded call invokes it. It adds currentCoinEarned once
		// more, doubling the reward, and hides the double-coin buttons of both the adventure and
		// endless panels.
		UnityEvent unityEvent = new UnityEvent();
		unityEvent.AddListener(delegate
		{
			PersistenData.Coin += currentCoinEarned;
			x2CoinButton.SetActive(false);
			x2CoinButtonA.SetActive(false);
		});
		GameObject.FindObjectOfType<GOAD>().ShowRewarded(unityEvent, null);
	}

	public void StartPlayGame()
	{
		game.TouchToStartGame();
		// Picker rows are destroyed once play begins.
		ClearList();
	}

	public void RateNow()
	{
		UnityEngine.Application.OpenURL("market://details?id=" + UnityEngine.Application.identifier);
	}

	public void ToMenu()
	{
		game.watchToContinue.HidePanel();
		game.ResumeGame();
		game.LoadMenu(false);
		if (PersistenData.GetAdventureStarCount(0) > -1000)
		{
			new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "interToMenu");
		}
	}

	public void Replay()
	{
		game.ResumeGame();
		game.StartNewGame();
	}

	public void ShowTime(string time, float duration = 0.5f)
	{
		lbTime.text = time;
		// Only the fade tween takes the duration argument; the scale tween keeps its own duration.
		lbTime.GetComponent<TweenAlpha>().duration = duration;
		lbTime.GetComponent<TweenScale>().ResetToBeginning();
		lbTime.GetComponent<TweenScale>().PlayForward();
		lbTime.GetComponent<TweenAlpha>().ResetToBeginning();
		lbTime.GetComponent<TweenAlpha>().PlayForward();
	}

	public void NextGuide()
	{
		// Falls back to page 0 when no page is centered; the last page wraps to the first.
		// Example: with 3 pages centered on index 2, next becomes 3 and wraps to 0.
		int next = 0;
		for (int i = 0; i < guideObjects.Length; i++)
		{
			if (guideObjects[i].gameObject == center.centeredObject)
			{
				next = i + 1;
				if (next >= guideObjects.Length)
				{
					next = 0;
				}
				break;
			}
		}
		center.CenterOn(guideObjects[next]);
	}

	public void PrevGuide()
	{
		// Same search in reverse: page 0 wraps to the last page, and with no centered page it also
		// falls back to page 0.
		int previous = 0;
		for (int i = 0; i < guideObjects.Length; i++)
		{
			if (guideObjects[i].gameObject == center.centeredObject)
			{
				previous = i - 1;
				if (previous < 0)
				{
					previous = guideObjects.Length - 1;
				}
				break;
			}
		}
		center.CenterOn(guideObjects[previous]);
	}

	public void ShowHowToPlay()
	{
		panelHowToPlay.SetActive(true);
		panelSelectWeapon.SetActive(false);
		howtoplayTweener.ResetToBeginning();
		howtoplayTweener.PlayForward();
	}

	public void ShowSelectWeapon()
	{
		panelHowToPlay.SetActive(false);
		// With no owned weapon the picker stays hidden and play starts directly.
		bool flag = LoadOwnedWeaponList();
		panelSelectWeapon.SetActive(flag);
		if (!flag)
		{
			StartPlayGame();
		}
		else
		{
			selectWeaponTweener.ResetToBeginning();
			selectWeaponTweener.PlayForward();
		}
	}

	private bool LoadOwnedWeaponList()
	{
		// The first pass only checks whether any pool weapon is owned; rows are built only if one
		// is.
		bool result = false;
		List<Weapon>.Enumerator enumerator = game.weaponPool.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Weapon current = enumerator.Current;
			if (!PersistenData.checkHasItem(current.PrefKey))
			{
				continue;
			}
			result = true;
			break;
		}
		if (result)
		{
			if (currentListing == null)
			{
				currentListing = new List<SelectWeaponPrefab>();
			}
			// The first row is a no-weapon entry with null data, giving id -1, so playing without
			// a weapon can be picked.
			SelectWeaponPrefab selectWeaponPrefab = UnityEngine.Object.Instantiate(this.selectWeaponPrefab, grid.transform);
			selectWeaponPrefab.SetItem(null, this);
			currentListing.Add(selectWeaponPrefab);
			enumerator = game.weaponPool.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Weapon current2 = enumerator.Current;
				if (PersistenData.checkHasItem(current2.PrefKey))
				{
					SelectWeaponPrefab selectWeaponPrefab2 = UnityEngine.Object.Instantiate(this.selectWeaponPrefab, grid.transform);
					selectWeaponPrefab2.SetItem(current2, this);
					currentListing.Add(selectWeaponPrefab2);
				}
			}
			// Layout is reset after 0.05 seconds through Invoke, which calls ResetPositionList by
			// its name as a string, so renaming that method breaks this.
			base.Invoke("ResetPositionList", 0.05f);
		}
		return result;
	}

	private void ClearList()
	{
		if (currentListing != null)
		{
			foreach (SelectWeaponPrefab current in currentListing)
			{
				// Unity's overloaded null check skips rows whose objects are already destroyed.
				if (current != null && current.gameObject != null)
				{
					UnityEngine.Object.Destroy(current.gameObject);
				}
			}
		}
		currentListing.Clear();
	}

	private void ResetPositionList()
	{
		scrView.ResetPosition();
		grid.Reposition();
	}

	public void UseWeapon(int weaponID)
	{
		PersistenData.UseWeapon(weaponID);
		// Every row re-checks the stored weapon, so only the chosen row keeps its tick.
		foreach (SelectWeaponPrefab item in currentListing)
		{
			item.ShowUsing();
		}
	}

	public void ShowPowerUpCount()
	{
		// Each of the three slots (0 Heal, 1 Immo, 2 Freeze) hides its parent object at a zero
		// count. The grid is repositioned at the end so the visible slots close up.
		if (PersistenData.HealPowerUps == 0)
		{
			lbPowerUpCount[0].transform.parent.gameObject.SetActive(false);
		}
		else
		{
			lbPowerUpCount[0].transform.parent.gameObject.SetActive(true);
			lbPowerUpCount[0].text = PersistenData.HealPowerUps.ToString();
		}
		if (PersistenData.ImmoPowerUps == 0)
		{
			lbPowerUpCount[1].transform.parent.gameObject.SetActive(false);
		}
		else
		{
			lbPowerUpCount[1].transform.parent.gameObject.SetActive(true);
			lbPowerUpCount[1].text = PersistenData.ImmoPowerUps.ToString();
		}
		if (PersistenData.FreezePowerUps == 0)
		{
			lbPowerUpCount[2].transform.parent.gameObject.SetActive(false);
		}
		else
		{
			lbPowerUpCount[2].transform.parent.gameObject.SetActive(true);
			lbPowerUpCount[2].text = PersistenData.FreezePowerUps.ToString();
		}
		gridPowerUps.Reposition();
	}

	public void ShowPausePanel()
	{
		if (PersistenData.Sound)
		{
			sprSound.color = new Color32(38, 147, 40, byte.MaxValue);
			lbSound.text = Game.instance.language.UsingPack["on"].Value;
		}
		else
		{
			sprSound.color = Color.grey;
			lbSound.text = Game.instance.language.UsingPack["off"].Value;
		}
		if (PersistenData.Music)
		{
			sprMusic.color = new Color32(38, 147, 40, byte.MaxValue);
			lbMusic.text = Game.instance.language.UsingPack["on"].Value;
		}
		else
		{
			sprMusic.color = Color.grey;
			lbMusic.text = Game.instance.language.UsingPack["off"].Value;
		}
		pausePanel.SetActive(true);
		// The name labels of the music and sound rows are found as the child "name" two levels
		// above each value label and given fixed text.
		lbMusic.transform.parent.parent.FindChild("name").GetComponent<UILabel>().text = "声音";
		lbSound.transform.parent.parent.FindChild("name").GetComponent<UILabel>().text = "音效";
		// Requests an interstitial tagged for the pause screen through a static Java call.
		if (PersistenData.GetAdventureStarCount(0) > -1000)
		{
			new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "interPause");
		}
	}

	public void HidePausePanel()
	{
		pausePanel.SetActive(false);
	}
}
