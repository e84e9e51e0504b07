/*
 * Colors a character's lines and sprites and flashes them on a hit. FlashColorOnHit sets the hit
 * color, then Update fades back to baseColor over hitTime seconds.
 */
using UnityEngine;

public class CharacterRenderer : MonoBehaviour
{
    public Color baseColor;
    

    public Color hitColor = Color.white;

    public LineRenderer[] lines;
    public SpriteRenderer[] sprites;

    float lerping;
    float hitTime = 0.5f;
    float hitColorReduce = 0.5f;
    
    public void SetColor(Color c, bool init)
    {
        // Only an init call changes baseColor, so flashes never overwrite the color they fade back
        // to.
        if (init)
            baseColor = c;

        foreach(var l in lines)
        {
            l.startColor = c;
            l.endColor = c;
            l.sortingLayerName = "Default";
            l.sortingOrder = 1;
        }

        foreach(var r in sprites)
        {
            r.sortingLayerName = "Default";
            r.sortingOrder = 1;
            r.color = c;
        }
    }

    private void Update()
    {
        if(lerping > 0)
        {
            lerping -= Time.deltaTime;

            // The ratio falls from 1 toward 0 over 0.5 s. Color.Lerp clamps t, so a final negative
            // lerping still yields baseColor exactly.
            Color c = Color.Lerp(baseColor, hitColor, lerping / hitTime);
            SetColor(c, false);
        }
    }

    public void FlashColorOnHit()
    {
        lerping = hitTime;
        SetColor(hitColor, false);
    }
}
