using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's content data, set in the scene.
/// </summary>
public class Storage : MonoBehaviour
{
    public static Storage instance;

    public List<AdventureData> adventures;
    public List<Weapon> weapons;
    public List<PowerUp> powerUps;

    private void Awake()
    {
        instance = this;
    }
}
