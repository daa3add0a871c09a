// Stand-in for the NGUI library (menus): buttons, event triggers, event delegates, the touch that
// raised an event, localization and BetterList, with the members the game calls.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback callback) { _callback = callback; }

    public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d._callback();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color disabledColor = Color.grey;
    public string normalSprite;

    /// <summary>The click that NGUI's camera sends to the pressed button.</summary>
    public void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onDrag = new List<EventDelegate>();
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();

    /// <summary>A drag step over this trigger, as NGUI's camera sends it.</summary>
    public void OnDrag(Vector2 delta)
    {
        UICamera.currentTouch.delta = delta;
        EventDelegate.Execute(onDrag);
    }

    public void OnDragEnd() { EventDelegate.Execute(onDragEnd); }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 delta;
    }

    public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public static class Localization
{
    /// <summary>None until the game sets one.</summary>
    public static string language;
}

public class BetterList<T> : IEnumerable<T>
{
    private T[] _buffer = new T[8];
    public int size;

    public void Add(T item)
    {
        if (size == _buffer.Length) System.Array.Resize(ref _buffer, size * 2);
        _buffer[size++] = item;
    }

    public bool Contains(T item) { return System.Array.IndexOf(_buffer, item, 0, size) >= 0; }

    public bool Remove(T item)
    {
        int i = System.Array.IndexOf(_buffer, item, 0, size);
        if (i < 0) return false;
        System.Array.Copy(_buffer, i + 1, _buffer, i, --size - i);
        _buffer[size] = default(T);
        return true;
    }

    public void Clear() { size = 0; }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return _buffer[i];
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
