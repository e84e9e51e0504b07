// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite): state only, nothing drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        set { Color c = color; c.a = value; color = c; }
    }
}

public class UILabel : UIWidget
{
    public string text;
}

public class UISprite : UIWidget
{
    public string spriteName;
    [SerializeField] float fill = 1f;

    public float fillAmount
    {
        get { return fill; }
        set { fill = Mathf.Clamp(value, 0f, 1f); }
    }

    // There is no atlas, so the size stays as it is.
    public void MakePixelPerfect()
    {
    }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}
