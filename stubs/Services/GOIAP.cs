// Stand-in for the GOIAP in-app store: no purchase is ever paid and nothing is restored.
using UnityEngine;
using UnityEngine.Events;

public class GOIAP : MonoBehaviour
{
    public void BuyProduct(string sku, UnityEvent onCompleted)
    {
        Debug.Log("GOIAP: purchase of " + sku + " not paid (store stand-in)");
    }

    public void RestorePurchases()
    {
        Debug.Log("GOIAP: nothing restored (store stand-in)");
    }
}
