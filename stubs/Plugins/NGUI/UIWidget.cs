// Stand-in for the NGUI plug-in: widgets (UIWidget, UILabel, UI2DSprite, UITexture) and UIPanel.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { color = new Color(color.r, color.g, color.b, value); } }

    /// <summary>
    /// Empty in this stub; NGUI's own MakePixelPerfect rounds the widget's local position to whole
    /// units and resets its scale to plus or minus one.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    [SerializeField] float mFillAmount = 1f;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    public override void MakePixelPerfect()
    {
        if (sprite2D == null) return;
        width = Mathf.RoundToInt(sprite2D.rect.width);
        height = Mathf.RoundToInt(sprite2D.rect.height);
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion;
    [SerializeField] float mAlpha = 1f;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
