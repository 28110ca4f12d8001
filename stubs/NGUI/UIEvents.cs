// Stand-in for NGUI's event wiring: EventDelegate (a method by name on a target component, as the prefabs wire
// it), UIButton (runs its onClick list on the OnClick message; shown "[dimmed]" when its defaultColor is not white) and UIEventTrigger (runs its lists on the
// OnPress message). Like NGUI, an object whose collider is disabled
// takes no touch.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (method == null) return false;
        try { method.Invoke(target, null); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }

    internal static bool Touchable(MonoBehaviour mb)
    {
        Collider box = mb.GetComponent<Collider>();
        return mb.enabled && (box == null || box.enabled);
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);

    internal override string ScreenText { get { return defaultColor.r < 1f || defaultColor.g < 1f || defaultColor.b < 1f ? "[dimmed]" : null; } }

    void OnClick()
    {
        if (EventDelegate.Touchable(this)) EventDelegate.Execute(onClick);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed) { if (EventDelegate.Touchable(this)) EventDelegate.Execute(pressed ? onPress : onRelease); }
}
