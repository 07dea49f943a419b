/*
 * While hitTest is true, the first collision sends Hit with 1 to the struck object and its
 * ancestors, then destroys the bullet.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class BulletHit : MonoBehaviour
{
    public bool hitTest = true;

    public virtual void OnCollisionEnter(Collision collision)
    {
        if (!hitTest) return;
        collision.gameObject.SendMessageUpwards("Hit", 1f);
        Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
