// Stand-in for the GoKit tween library: one driver object ticks the tweens each frame; a position
// tween really eases its transform to the end value.
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType { Linear, SineInOut }

public class GoTweenConfig
{
    public GoEaseType easeType;
}

public class PositionTweenProperty
{
    private Vector3 _start, _end;

    /// <summary>
    /// isRelative and useLocalPosition are ignored, so the end is always a world position, whereas
    /// GoKit can add it to the start value or tween localPosition instead.
    /// </summary>
    public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) { _end = endValue; }

    public void resetWithNewEndValue(Vector3 endValue) { _end = endValue; }

    internal void Prepare(Transform target) { _start = target.position; }

    internal void Tick(Transform target, float t) { target.position = Vector3.Lerp(_start, _end, t); }
}

public class GoTween
{
    private readonly Transform _target;
    private readonly float _duration;
    private readonly GoTweenConfig _config;
    private readonly List<PositionTweenProperty> _properties = new List<PositionTweenProperty>();
    private float _elapsed;

    public bool autoRemoveOnComplete = true;
    private bool _isPaused;
    private bool IsComplete { get { return _elapsed >= _duration; } }

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        _target = (Transform)target;
        _duration = duration;
        _config = config;
    }

    public void addTweenProperty(PositionTweenProperty property) { _properties.Add(property); }
    public void pause() { _isPaused = true; }

    public void restart(bool skipDelay = true)
    {
        _elapsed = 0;
        _isPaused = false;
        foreach (var p in _properties) p.Prepare(_target);
    }

    /// <summary>Returns false when the tween is done with and can be removed.</summary>
    internal bool Update(float dt)
    {
        if (!_target) return false;
        if (!_isPaused && !IsComplete)
        {
            _elapsed = Mathf.Min(_elapsed + dt, _duration);
            float t = _elapsed / _duration;
            if (_config.easeType == GoEaseType.SineInOut) t = -0.5f * ((float)System.Math.Cos(System.Math.PI * t) - 1);
            foreach (var p in _properties) p.Tick(_target, t);
        }
        return !autoRemoveOnComplete || !IsComplete;
    }
}

public class Go : MonoBehaviour
{
    private static Go _instance;
    private readonly List<GoTween> _tweens = new List<GoTween>();

    public static void addTween(GoTween tween)
    {
        if (!_instance)
        {
            _instance = new GameObject("GoKit").AddComponent<Go>();
            DontDestroyOnLoad(_instance);
        }
        _instance._tweens.Add(tween);
    }

    private void Update()
    {
        _tweens.RemoveAll(t => !t.Update(Time.deltaTime));
    }
}
