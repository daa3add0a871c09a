/*
 * Moves InfidelPoint children as a swarm. The master moves itself every frame, and each SendMove
 * also sends every live point to the destination plus a random offset of up to Spread on x and y,
 * one point per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

public class InfidelMaster : SceneElementBase
{
    private InfidelPoint[] _points;

    protected Vector2 Spread = new Vector2(5, 5);

    protected InfidelPoint[] Points
    {
        // Cached on first access. Start reads it before reparenting, and after that
        // GetComponentsInChildren would no longer find the points.
        get { return _points ?? (_points = GetComponentsInChildren<InfidelPoint>()); }
    }

    private void Start()
    {
        Transform parent = transform.parent;

        foreach(var point in Points)
        {
            // Reparenting to the master's parent lets the points move independently of the
            // master's transform.
            point.transform.parent = parent;
        }
    }

    protected void Update()
    {
        Move();
    }

    public override void SendMove(Vector3 destination)
    {
        base.SendMove(destination);
        StartCoroutine(RoutineSendMove(destination));
    }

    IEnumerator RoutineSendMove(Vector3 destination)
    {
        var wait = new WaitForEndOfFrame();

        foreach (var point in Points)
        {
            if (point.Mode == PointMode.Dead)
            {
                continue;
            }
            point.SendMove(ApplySpread(destination));
            yield return wait;
        }
    }

    private Vector3 ApplySpread(Vector3 destination)
    {
        destination.x += Random.Range(-Spread.x, Spread.x);
        destination.y += Random.Range(-Spread.y, Spread.y);

        return destination;
    }
}
