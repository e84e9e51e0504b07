// Stand-in for the GOAD ad network: no video is played; a rewarded video always counts as watched.
using UnityEngine;
using UnityEngine.Events;

public class GOAD : MonoBehaviour
{
    public bool IsRewardedReady()
    {
        return true;
    }

    public void ShowRewarded(UnityEvent onCompleted, UnityEvent onFailed)
    {
        Debug.Log("GOAD: rewarded video (stand-in, no video played): watched");
        if (onCompleted != null)
            onCompleted.Invoke();
    }
}
