// Stand-in for the NGUI 2.x widgets the game names: plain state holders for text, sprites, sliders
// and buttons; UICamera.Raycast goes through the engine stand-in's physics queries. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int lineWidth;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name = "";
        public Rect inner;
    }
    public List<Sprite> spriteList = new List<Sprite>();
    public Sprite GetSprite(string name) { return spriteList.FirstOrDefault(s => s.name == name); }
}

// As in NGUI 2.x, a button is enabled by its collider.
public class UIButton : MonoBehaviour
{
    public bool isEnabled
    {
        get { Collider c = GetComponent<Collider>(); return c != null && c.enabled && enabled; }
        set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; enabled = value; }
    }
}

public class UISlider : MonoBehaviour
{
    public float sliderValue = 1;
}

public class TweenAlpha : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
    public Side side = Side.Center;
}

public class UICamera : MonoBehaviour
{
    public LayerMask eventReceiverMask = -1;

    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        foreach (UICamera ui in Object.FindObjectsOfType(typeof(UICamera)))
        {
            Camera cam = ui.GetComponent<Camera>();
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(inPos), out hit, float.MaxValue, ui.eventReceiverMask)) return true;
        }
        hit = new RaycastHit();
        return false;
    }
}

public static class NGUIMath
{
    // As in NGUI 2.x, a widget's size is its scale; a label is one scale high per line.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        UIWidget[] widgets = trans.gameObject.GetComponentsInChildren<UIWidget>(false);
        if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
        Bounds b = new Bounds(widgets[0].transform.position, Vector3.zero);
        bool first = true;
        foreach (UIWidget w in widgets)
        {
            Vector3 size = w.transform.lossyScale;
            UILabel label = w as UILabel;
            if (label != null) size.y *= label.text.Split('\n').Length;
            Bounds wb = new Bounds(w.transform.position, size);
            if (first) { b = wb; first = false; } else b.Encapsulate(wb);
        }
        return b;
    }
}
