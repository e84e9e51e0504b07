using UnityEngine;

/// <summary>
/// On-screen stick driven by NGUI's press and drag messages.
/// </summary>
public class GameJoystick : MonoBehaviour
{
	public float radius = 100;

	private Vector2 offset;

	/// <summary>
	/// The thumb's offset over the radius, -1 to 1 on each axis.
	/// </summary>
	public Vector2 Value
	{
		get
		{
			return offset / radius;
		}
	}

	private void OnPress(bool pressed)
	{
		if (!pressed)
		{
			offset = Vector2.zero;
		}
	}

	// The thumb stops at the radius on each axis.
	private void OnDrag(Vector2 delta)
	{
		offset.x = Mathf.Clamp(offset.x + delta.x, -radius, radius);
		offset.y = Mathf.Clamp(offset.y + delta.y, -radius, radius);
	}
}
