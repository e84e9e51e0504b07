// Stand-in for NGUI's buttons (UIButton, UIEventTrigger) and the EventDelegate they run: a script
// and the name of its method, as wired in the scene. The host's tap reaches them as messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            MethodInfo method = del.target.GetType().GetMethod(del.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method.Invoke(del.target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick;

    void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress;
    public List<EventDelegate> onRelease;

    void OnPress(bool pressed)
    {
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}
