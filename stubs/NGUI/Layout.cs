// Stand-in for NGUI's layout helpers (UIGrid, UIScrollView, UICenterOnChild).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    // Active children in cells, row by row; maxPerLine 0 keeps them on one line.
    public void Reposition()
    {
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            int x = maxPerLine > 0 ? n % maxPerLine : n;
            int y = maxPerLine > 0 ? n / maxPerLine : 0;
            child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
            n++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 startPosition;
    bool recorded;

    void Awake()
    {
        Record();
    }

    void Record()
    {
        if (recorded)
            return;
        startPosition = transform.localPosition;
        recorded = true;
    }

    /// <summary>
    /// Returns to the Awake position, unlike NGUI, which resets from the content bounds.
    /// </summary>
    public void ResetPosition()
    {
        Record();
        transform.localPosition = startPosition;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;

    /// <summary>
    /// Only records the target; NGUI also scrolls the view to center it.
    /// </summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
    }
}
