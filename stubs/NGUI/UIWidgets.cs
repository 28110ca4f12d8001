// Stand-in for NGUI's widgets: UIRect (alpha), UIWidget (color), UILabel (text), UISprite (spriteName),
// UIPanel (clipOffset, shown when scrolled), UISlider (value). Nothing is drawn; labels, sprites and sliders give the text screen
// (Player.Show) what a player would read through Component.ScreenText.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;

    internal override string ScreenText { get { return enabled && alpha > 0f && !string.IsNullOrEmpty(text) ? text : null; } }
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;

    public void MakePixelPerfect() { }

    internal override string ScreenText { get { return enabled && alpha > 0f && !string.IsNullOrEmpty(spriteName) ? "[sprite " + spriteName + "]" : null; } }
}

public class UIPanel : UIRect
{
    public Vector2 clipOffset;

    internal override string ScreenText { get { return clipOffset.x != 0f || clipOffset.y != 0f ? "[scroll " + clipOffset.x + "," + clipOffset.y + "]" : null; } }
}

public class UISlider : MonoBehaviour
{
    public float value;

    internal override string ScreenText { get { return enabled ? "[slider " + value.ToString("0.00") + "]" : null; } }
}
