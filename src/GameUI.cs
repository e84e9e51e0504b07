/*
 * Base panel that shows or hides one assigned GameObject, inherited by the adventure, daily
 * mission and daily reward panels.
 */
using UnityEngine;

public class GameUI : MonoBehaviour {

	public GameObject ShowPanel;

	public void Show() {
		ShowPanel.SetActive(true);
	}

	public void Hide() {
		ShowPanel.SetActive(false);
	}
}
