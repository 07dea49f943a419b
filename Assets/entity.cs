/*
 * Makes an object damageable: each mouse click on its collider costs one hp, and once hp drops to
 * zero or below the game object is destroyed.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public partial class entity : MonoBehaviour
{
    public float hp = 1f;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Hit(float damage)
    {
        if (!(hp > 0)) return;
        hp = hp - damage;
        if (!(hp > 0))
            Die();
    }

    public virtual void Die()
    {
        Destroy(gameObject);
    }

    public virtual void OnMouseDown()
    {
        Hit(1f);
    }

    public virtual void Main()
    {
    }
}
