/*
 * Fires a bullet prefab from this object's position toward the world point under the mouse cursor
 * when the left mouse button is released, launching it with a physics force.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class PlayerActions : MonoBehaviour
{
    public float distance = 10f;
    public GameObject bullet;

    public virtual void Start()
    {
    }

    public virtual void FireBullet()
    {
        // The cursor is projected at depth distance in front of the main camera, so a larger
        // distance aims at a farther point along the cursor ray.
        var targetPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);
        targetPos = Camera.main.ScreenToWorldPoint(targetPos);
        var b = (GameObject)Instantiate(bullet, transform.position, Quaternion.identity);
        b.transform.LookAt(targetPos);
        // Raket gibi fırlat.
        b.GetComponent<Rigidbody>().AddForce(b.transform.forward * 30000);
    }

    public virtual void Update()
    {
        if (Input.GetMouseButtonUp(0))
            FireBullet();
    }

    public virtual void Main()
    {
    }
}
