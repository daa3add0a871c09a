/*
 * Wraps the ParticleSystem required on the same object, caching it and the transform on first
 * access so callers can query, restart, stop and move the effect.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class BackgroundSmoker : MonoBehaviour
{
    private ParticleSystem _particles;
    private Transform _cachedTransform;

    public Transform CachedTransform
    {
        get { return _cachedTransform ?? (_cachedTransform = transform); }
    }

    public ParticleSystem Particles
    {
        get { return _particles ?? (_particles = GetComponent<ParticleSystem>()); }
    }

    public bool IsPlaying
    {
        get { return Particles.isPlaying; }
    }

    public virtual void Restart()
    {
        // Rewinding to zero before Play makes each restart begin from the effect's start.
        Particles.time = 0f;
        Particles.Play();
    }

    public virtual void Stop()
    {
        Particles.Stop();
    }

    public virtual void SetPosition(Vector3 pos)
    {
        CachedTransform.position = pos;
    }
}
