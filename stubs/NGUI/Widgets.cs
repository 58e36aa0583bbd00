// Stand-in for the NGUI user-interface plug-in: widgets (labels, sprites, panels) that keep the values set on
// them and draw nothing. Alpha is kept per widget and per panel.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public virtual float alpha { get; set; } = 1f;

    /// <summary>The nearest UIRect above this one.</summary>
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null) return rect;
            }
            return null;
        }
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;
    public float aspectRatio = 1f;

    public override float alpha { get { return color.a; } set { color.a = value; } }
    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>Left, bottom, right and top edges around the pivot.</summary>
    public Vector4 drawingDimensions
    {
        get { return new Vector4(-width / 2f, -height / 2f, width / 2f, height / 2f); }
    }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public string text = "";
    public Color effectColor = Color.black;
    public Overflow overflowMethod;
    public int spacingX;

    /// <summary>The printed text's size: the label's width, and its height times its line count.</summary>
    public Vector2 printedSize
    {
        get { return new Vector2(width, height * (text == null ? 1 : text.Split('\n').Length)); }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
    public UIAtlas atlas;
}

public class UIAtlas : MonoBehaviour { }

public class UIPanel : UIRect
{
    public void Refresh() { }
}

/// <summary>Scales the UI so that its height in pixels spans two world units, as NGUI does.</summary>
public class UIRoot : MonoBehaviour
{
    public int minimumHeight = 320;

    void Awake() { Update(); }

    void Update()
    {
        transform.localScale = Vector3.one * (2f / Mathf.Max(minimumHeight, Screen.height));
    }
}

public class UICamera : Behaviour
{
    public bool useMouse = true;
    public bool useTouch = true;
}
