using System;
using System.Collections.Generic;

/// <summary>
/// The map in play and the number of waves cleared in this run.
/// </summary>
[Serializable]
public class GameSession
{
    public int currentMapID;
    public int sessionCount;

    private Map[] maps;

    public void ResetSessionData(Map[] maps)
    {
        this.maps = maps;
        sessionCount = 0;
        currentMapID = maps[UnityEngine.Random.Range(0, maps.Length)].id;
    }

    /// <summary>
    /// Moves to a random map other than the current one, where there is another.
    /// </summary>
    public void NextSession()
    {
        sessionCount++;
        List<int> others = new List<int>();
        foreach (Map map in maps)
        {
            if (map.id != currentMapID)
            {
                others.Add(map.id);
            }
        }
        if (others.Count > 0)
        {
            currentMapID = others[UnityEngine.Random.Range(0, others.Count)];
        }
    }
}
