using System;

[Serializable]
public class AdventureData
{
    // The map id of each level.
    public int[] connectedPrefabID;
    // Stars needed over all adventures to open the first level.
    public int requiredStars;
}
