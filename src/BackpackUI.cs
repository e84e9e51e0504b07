/*
 * Keeps a list of stored weapon ids and shows only the matching backpack buttons, hiding the whole
 * group when none match. A click toggles the panel tween and the guide label. Equipping removes
 * the id, refreshes the buttons, spawns the weapon on the player and toggles the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackpackUI : MonoBehaviour {
	public TweenAlpha backpackTweener;
	public UIGrid backpackGrid;
	public GameObject backPackGroup;
	public UILabel lbGuide;

	public BackPackItemPrefab[] listItems;

	public Game game;
	bool show;

	List<int> backPackWeapons;

	void Start () {
		backPackWeapons = new List<int>();
		backpackTweener.ResetToBeginning();
	}

	public void InitBackPack(List<int> weapons) {
		// The list is kept by reference, so removals in EquipWeapon also change the caller's list.
		backPackWeapons = weapons;
		SetBackPackButtons();
	}

    void SetBackPackButtons() {
        bool atLeastOne = false;
        foreach (BackPackItemPrefab button in listItems) {
            button.gameObject.SetActive(backPackWeapons.Contains(button.id));
            if (button.gameObject.activeSelf) {
                atLeastOne = true;
            }
        }
        // Reposition runs after the active flags change, so the grid lays out only the visible
        // buttons.
        backpackGrid.Reposition();
        backPackGroup.SetActive(atLeastOne);
    }

    public void ClickBackPack() {
        if(!show) {
            ShowBackPack();
        } else {
            HideBackPack();
        }
    }

    void ShowBackPack() {
        show = true;
        backpackTweener.PlayForward();
        lbGuide.gameObject.SetActive(true);
    }
    void HideBackPack() {
        show = false;
        backpackTweener.PlayReverse();
        lbGuide.gameObject.SetActive(false);
    }

    public void EquipWeapon(int id) {
        // A frozen player cannot equip, and the weapon stays in the backpack.
        if (game.playerController.info.freeze) return;
        backPackWeapons.Remove(id);
        SetBackPackButtons();
        game.SpawnWeapon(id, game.playerController.info, Vector3.zero, true);
        // ClickBackPack toggles, so this closes the panel when it was open.
        ClickBackPack();
    }
}
