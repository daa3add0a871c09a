/*
 * Static entry points that turn screen touches into Selector calls. A tap clicks the tagged
 * spheres under it, or else sends a ground point. A drag unselects any sphere and collects world
 * points on z = 0, which OnTouchFinish turns into one selection. _selectStarted links the calls,
 * so a finish with no move since the last start or tap does nothing.
 */
using UnityEngine;

public static class TouchSelector {

    private static bool _selectStarted;

    public static void OnClick(Vector3 point)
    {
        _selectStarted = false;
        var worldPoint = Camera.main.ScreenToWorldPoint(point);

        var collider2Ds = Physics2D.OverlapPointAll(worldPoint);
        bool found = false;
        // Every sphere collider under the tap is clicked, not just the first. ClickPoint runs only
        // when none matched.
        foreach (var hit in collider2Ds)
        {
            var go = hit.gameObject;
            if (go.tag != GameTags.Sphere)
            {
                continue;
            }

            var sphere = go.GetComponent<Sphere>();
            Selector.Instance.ClickSphere(sphere);
            found = true;
        }
        if (!found)
        {
            worldPoint.z = 0;
            Selector.Instance.ClickPoint(worldPoint);
            Selector.Instance.ClearSelection();
        }
    }

    public static void OnTouchStart(Vector3 point)
    {
        Selector.Instance.ClearSelection();
    }

    public static void OnTouchMove(Vector3 point)
    {
        if (Selector.Instance.HasSphereSelected)
        {
            Selector.Instance.UnselectSphere();
        }
        _selectStarted = true;

        var worldPoint = Camera.main.ScreenToWorldPoint(point);
        // z = 0 on touch event!
        worldPoint.z = 0;

        Selector.Instance.AddSelectPoint(worldPoint);
    }

    public static void OnTouchFinish(Vector3 point)
    {
        if (!_selectStarted)
        {
            return;
        }
        _selectStarted = false;

        Selector.Instance.SelectAll();
    }
}
