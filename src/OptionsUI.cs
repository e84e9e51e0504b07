/*
 * Options panel. Sound and Music flip their PersistenData flags and redraw the button, green with
 * the "on" text or grey with "off". The language buttons step PersistenData.Language through
 * allLanguages, wrapping at both ends, and show the chosen name. ClickShow opens the panel with a
 * scale tween and an interstitial request, and restoring purchases is handed to the GOIAP object
 * in the scene.
 */
using UnityEngine;

public class OptionsUI : GameUI
{
	public UISprite sprSound;

	public UISprite sprMusic;

	public UILabel lbSound;

	public UILabel lbMusic;

	public UILabel lbLanguage;

	public string[] allLanguages;

	public TweenScale tweener;

	public void ClickShow()
	{
		Show();
		tweener.ResetToBeginning();
		tweener.PlayForward();
		new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "interSetting");
	}

	public void ClickHide()
	{
		Hide();
	}

	public void checkShowSound()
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
	}

	public void checkShowMusic()
	{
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
	}

	private void checkShowLanguage()
	{
		// PersistenData.Language indexes allLanguages directly, so it must lie between 0 and
		// Length - 1.
		lbLanguage.text = allLanguages[PersistenData.Language];
	}

	public void SoundButton()
	{
		if (PersistenData.Sound)
		{
			PersistenData.Sound = false;
		}
		else
		{
			PersistenData.Sound = true;
		}
		checkShowSound();
	}

	public void MusicButton()
	{
		if (PersistenData.Music)
		{
			PersistenData.Music = false;
		}
		else
		{
			PersistenData.Music = true;
		}
		checkShowMusic();
	}

	public void NextLanguageButton()
	{
		// Example: with 3 languages, index 2 steps to 3 and wraps to 0; PrevLanguageButton wraps 0
		// to 2.
		int next = PersistenData.Language + 1;
		if (next >= allLanguages.Length)
		{
			PersistenData.Language = 0;
		}
		else
		{
			PersistenData.Language = next;
		}
		checkShowLanguage();
	}

	public void PrevLanguageButton()
	{
		int previous = PersistenData.Language - 1;
		if (previous < 0)
		{
			PersistenData.Language = allLanguages.Length - 1;
		}
		else
		{
			PersistenData.Language = previous;
		}
		checkShowLanguage();
	}

	public void RestorePurchaseButton()
	{
		UnityEngine.Debug.Log("im restoring");
		GameObject.FindObjectOfType<GOIAP>().RestorePurchases();
	}
}
