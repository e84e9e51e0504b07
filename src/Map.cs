using UnityEngine;

public class Map : MonoBehaviour
{
    public int id;
    // Index into Game.bgSprites.
    public int backgroundID;
    public Transform[] spawnPosition;
    public TweenPosition tweener;

    /// <summary>
    /// Turns the map's colliders off while it slides in, so its walls and kill zones touch nobody.
    /// </summary>
    public void PrepareToTween()
    {
        SetColliders(false);
    }

    public void DoneTween()
    {
        SetColliders(true);
    }

    private void SetColliders(bool on)
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            col.enabled = on;
        }
    }
}
