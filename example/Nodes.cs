/*
 * Creates GameObjects for a scene built in code: Node makes a child with a reset local transform
 * and its parent's layer, and the other makers build on it by adding one NGUI widget, tween,
 * collider or particle system. Tweens come back disabled with their endpoints already set.
 */
using UnityEngine;

// Small makers for the scene's objects: what the Unity editor would have authored.
public static class Nodes
{
    /// <summary>
    /// Index 5 is Unity's built-in UI layer.
    /// </summary>
    public const int UiLayer = 5;

    public static GameObject Node(string name, Transform parent, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Setting parent keeps the world position, so the local position, rotation and scale
            // are set after it.
            go.transform.parent = parent;
            // The layer is copied from the parent only here, at creation.
            go.layer = parent.gameObject.layer;
        }
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static GameObject Hidden(string name, Transform parent, Vector3 position = default)
    {
        GameObject go = Node(name, parent, position);
        // Deactivated after building, so the object and its children start out of play.
        go.SetActive(false);
        return go;
    }

    public static UILabel Label(Transform parent, string name, string text = "", float x = 0, float y = 0)
    {
        UILabel label = Node(name, parent, new Vector3(x, y, 0)).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    public static UISprite Sprite(Transform parent, string name, float x = 0, float y = 0)
    {
        UISprite sprite = Node(name, parent, new Vector3(x, y, 0)).AddComponent<UISprite>();
        return sprite;
    }

    // A button: a sprite with its caption in a child label named "Label"; a tap runs the target's methods.
    public static UISprite Button(Transform parent, string name, string caption, float x = 0, float y = 0, MonoBehaviour target = null, params string[] methods)
    {
        UISprite sprite = Sprite(parent, name, x, y);
        Label(sprite.transform, "Label", caption);
        // Without a target the sprite has no UIButton and a tap does nothing.
        return target == null ? sprite : OnClick(sprite, target, methods);
    }

    // NGUI's UIButton on the object, wired as in the editor: a tap runs these methods of the target, in order.
    public static T OnClick<T>(T button, MonoBehaviour target, params string[] methods) where T : Component
    {
        UIButton click = button.gameObject.AddComponent<UIButton>();
        foreach (string method in methods)
        {
            // Each method name becomes its own EventDelegate, run in the order given.
            click.onClick.Add(new EventDelegate(target, method));
        }
        return button;
    }

    public static TweenPosition Slide(GameObject go, Vector3 offset, float duration = 0.5f)
    {
        TweenPosition tween = go.AddComponent<TweenPosition>();
        // Plays from offset away back to where the object already stands: at localPosition (0, 0,
        // 0) with offset (0, -200, 0) it starts 200 below and ends in place.
        tween.from = go.transform.localPosition + offset;
        tween.to = go.transform.localPosition;
        tween.duration = duration;
        // Disabled so the tween does not play until something enables it.
        tween.enabled = false;
        return tween;
    }

    public static TweenScale Pop(GameObject go, float duration = 0.3f)
    {
        TweenScale tween = go.AddComponent<TweenScale>();
        // Grows from half size to full.
        tween.from = Vector3.one * 0.5f;
        tween.to = Vector3.one;
        tween.duration = duration;
        tween.enabled = false;
        return tween;
    }

    public static TweenAlpha Fade(GameObject go, float from, float to, float duration = 0.3f)
    {
        TweenAlpha tween = go.AddComponent<TweenAlpha>();
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        tween.enabled = false;
        return tween;
    }

    // Level geometry: a box collider with no Rigidbody.
    public static BoxCollider Solid(Transform parent, string name, Vector3 position, Vector3 size)
    {
        BoxCollider box = Node(name, parent, position).AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    public static ParticleSystem Particles(Transform parent, string name, Vector3 position = default)
    {
        return Node(name, parent, position).AddComponent<ParticleSystem>();
    }

    public static void SetLayer(GameObject go, int layer)
    {
        // Recursive over the whole subtree, because Node copies a layer only when a child is made.
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetLayer(go.transform.GetChild(i).gameObject, layer);
        }
    }
}
