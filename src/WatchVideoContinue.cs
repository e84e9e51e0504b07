using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The panel offering a rewarded video to continue after death.
/// </summary>
public class WatchVideoContinue : MonoBehaviour
{
	public GameObject panel;

	private UnityEvent watch;

	private UnityEvent cancel;

	public void ShowPanel(UnityEvent watch, UnityEvent cancel)
	{
		this.watch = watch;
		this.cancel = cancel;
		panel.SetActive(true);
	}

	public void HidePanel()
	{
		panel.SetActive(false);
	}

	/// <summary>
	/// A watched video invokes watch; a failed one invokes cancel.
	/// </summary>
	public void ClickWatch()
	{
		GameObject.FindObjectOfType<GOAD>().ShowRewarded(watch, cancel);
	}

	public void ClickCancel()
	{
		if (cancel != null)
		{
			cancel.Invoke();
		}
	}
}
