using UnityEngine;

/// <summary>
/// The menu background, with demo fighters that fight each other behind the menu.
/// </summary>
public class MenuVisualEffectController : MonoBehaviour
{
	public GameObject visualObject;

	public CharacterInformation[] fighters;

	/// <summary>
	/// With start, the demo fighters are respawned and set on each other.
	/// </summary>
	public void Show(bool start)
	{
		visualObject.SetActive(true);
		if (start)
		{
			foreach (CharacterInformation fighter in fighters)
			{
				fighter.GetComponent<CharacterHealth>().Respawn(-1);
				fighter.DeFreeze();
				fighter.GetComponent<AIController>().RegisterEnemies(fighters);
			}
		}
	}

	public void Hide()
	{
		visualObject.SetActive(false);
	}

	public bool CanPlaySound()
	{
		return visualObject.activeInHierarchy;
	}
}
