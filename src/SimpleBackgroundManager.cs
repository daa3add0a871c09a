/*
 * Keeps a pool of Amount particle smokers cloned from random Samples, parented here with random x
 * and y scales and stopped at creation. On a random interval between MinRespawnTime and
 * MaxRespawnTime, the first smoker not playing is moved to a random spot and restarted; if all are
 * busy, that tick does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimpleBackgroundManager : MonoBehaviour
{
    public BackgroundSmoker[] Samples;
    public int Amount;
    public float MinRespawnTime = 2f;
    public float MaxRespawnTime = 6f;

    private float _respawnDuration;
    private readonly List<BackgroundSmoker> _smokers = new List<BackgroundSmoker>();

    private void Start()
    {
        // Reseeding from the clock makes each run draw different positions, sizes and intervals.
        UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

        if (Samples != null && Samples.Length > 0 && Amount > 0)
            Spawn();

        // _respawnDuration starts at zero, so the first Update goes negative and respawns again.
        Respawn();
    }

    private void Update()
    {
        _respawnDuration -= Time.deltaTime;

        if (_respawnDuration > 0f)
            return;

        _respawnDuration = UnityEngine.Random.Range(MinRespawnTime, MaxRespawnTime);
        Respawn();
    }

    private void Respawn()
    {
        BackgroundSmoker smoker = null;

        foreach (var t in _smokers)
        {
            if (!t.IsPlaying)
            {
                smoker = t;
                break;
            }
        }

        // Unity's object truth test treats null or a destroyed smoker alike, skipping the tick.
        if (!smoker)
            return;

        smoker.SetPosition(new Vector3(UnityEngine.Random.Range(-50f, 50f), UnityEngine.Random.Range(-50f, 50f), 40f));
        smoker.Restart();
    }

    private void Spawn()
    {
        Transform tr = transform;

        for (int i = 0; i < Amount; i++)
        {
            MakeInstance(tr);
        }
    }

    private void MakeInstance(Transform parent)
    {
        // The integer Range excludes its upper bound, so every index falls inside Samples.
        int sampleIndex = UnityEngine.Random.Range(0, Samples.Length);
        GameObject gameObj = (GameObject)Instantiate(Samples[sampleIndex].gameObject);

        Transform objTr = gameObj.transform;
        objTr.parent = parent;


        BackgroundSmoker smoker = gameObj.GetComponent<BackgroundSmoker>();
        smoker.Stop();
        _smokers.Add(smoker);

        objTr.localScale = new Vector3(UnityEngine.Random.Range(1f, 10f), UnityEngine.Random.Range(1f, 10f), 1f);
    }
}
