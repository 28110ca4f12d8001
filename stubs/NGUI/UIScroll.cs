// Stand-in for NGUI's layout and scrolling parts: UIGrid (Reposition lays the children out in cells),
// UIScrollView (marks the scrolled object), UIDragScrollView (finds its UIScrollView among its parents),
// UICenterOnChild (centres its UIPanel on the nearest child, or a given one, and reports it through onCenter) and
// UICenterOnClick (on a click, centres the UICenterOnChild above it on this object and reports onCentered).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>
    /// Lays all active children on one line, with no maxPerLine wrapping, sorting or pivot, unlike
    /// NGUI's UIGrid.
    /// </summary>
    public void Reposition()
    {
        int x = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, 0f, child.localPosition.z)
                : new Vector3(0f, -cellHeight * x, child.localPosition.z);
            ++x;
        }
    }
}

/// <summary>
/// Nothing scrolls in this stub, while NGUI's UIScrollView drags its panel with momentum and keeps
/// it within bounds.
/// </summary>
public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    UIScrollView _scrollView;

    public UIScrollView scrollView
    {
        get
        {
            for (Transform t = transform; _scrollView == null && t != null; t = t.parent) _scrollView = t.GetComponent<UIScrollView>();
            return _scrollView;
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public GameObject centeredObject { get; private set; }

    public void Recenter()
    {
        UIPanel panel = findPanel();
        if (panel == null) return;
        Transform nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            float dist = (positionInPanel(child, panel) - panel.clipOffset).sqrMagnitude;
            if (dist < best)
            {
                best = dist;
                nearest = child;
            }
        }
        if (nearest != null) CenterOn(nearest);
    }

    /// <summary>
    /// The panel moves at once here, where NGUI springs it there over several frames with
    /// SpringPanel.
    /// </summary>
    public void CenterOn(Transform target)
    {
        UIPanel panel = findPanel();
        if (panel != null)
        {
            Vector2 offset = positionInPanel(target, panel) - panel.clipOffset;
            panel.clipOffset += offset;
            panel.transform.localPosition -= new Vector3(offset.x, offset.y, 0f);
        }
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
    }

    UIPanel findPanel()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (panel != null) return panel;
        }
        return null;
    }

    static Vector2 positionInPanel(Transform target, UIPanel panel)
    {
        Vector3 pos = Vector3.zero;
        for (Transform t = target; t != null && t != panel.transform; t = t.parent) pos += t.localPosition;
        return new Vector2(pos.x, pos.y);
    }
}

public class UICenterOnClick : MonoBehaviour
{
    public UICenterOnChild.OnCenterCallback onCentered;

    void OnClick()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            UICenterOnChild center = t.GetComponent<UICenterOnChild>();
            if (center == null) continue;
            center.CenterOn(transform);
            break;
        }
        if (onCentered != null) onCentered(gameObject);
    }
}
