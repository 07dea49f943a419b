/*
 * Turns changes in this particle system's live particle count into sounds: a rise plays flyby, and
 * a drop plays explode and calls KillAllAlive(true, 1f) on the CameraControl found on global.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class special_airplane_exp : MonoBehaviour
{
    private CameraControl SoundManager;
    private int _numberOfParticles;
    private ParticleSystem ps;
    public AudioClip explode;
    public AudioClip flyby;

    public virtual void Start()
    {
        ps = (ParticleSystem)GetComponent(typeof(ParticleSystem));
        SoundManager = (CameraControl)GameObject.Find("global").GetComponent(typeof(CameraControl));
    }

    public virtual void Update()
    {
        var _numberOfParticlesAlive = ps.particleCount;
        if (_numberOfParticlesAlive < _numberOfParticles)
        {
            SoundManager.PlaySound(explode);
            SoundManager.KillAllAlive(true, 1f);
        }
        else if (_numberOfParticlesAlive > _numberOfParticles)
        {
            SoundManager.PlaySound(flyby);
        }

        // This frame's count is stored for the next comparison; it starts at 0, so the first
        // emitted particles count as a rise.
        _numberOfParticles = _numberOfParticlesAlive;
    }

    public virtual void Main()
    {
    }
}
