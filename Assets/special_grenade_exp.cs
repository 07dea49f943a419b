/*
 * On Start, plays the explode clip through the CameraControl on global and calls its KillAllAlive
 * with false and 5; nothing happens after that.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class special_grenade_exp : MonoBehaviour
{
    private CameraControl SoundManager;
    public AudioClip explode;

    public virtual void Start()
    {
        SoundManager = (CameraControl)GameObject.Find("global").GetComponent(typeof(CameraControl));
        SoundManager.PlaySound(explode);
        SoundManager.KillAllAlive(false, 5f);
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
