// Stand-in for the GOFA analytics service: events are printed, not sent.
using UnityEngine;

public class GOFA : MonoBehaviour
{
    public void LogAdventureEvent(int id, float seconds)
    {
        Debug.Log("GOFA: adventure event " + id + ", " + seconds + " s");
    }
}
