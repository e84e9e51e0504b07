using UnityEngine;

/// <summary>
/// Shows each hit's damage as a short-lived label at the hit.
/// </summary>
public class ShowDamage : MonoBehaviour
{
	public UILabel labelPrefab;

	public void OnTakeDamage(float damage, bool isHeadShot, Vector3 position)
	{
		UILabel label = Instantiate(labelPrefab, transform);
		label.transform.position = position;
		label.text = Mathf.RoundToInt(damage).ToString();
		if (isHeadShot)
		{
			label.color = Color.red;
		}
		Destroy(label.gameObject, 1f);
	}
}
