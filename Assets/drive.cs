/*
 * Moves an object by a fixed step along x and z on each physics step, but only while the
 * CameraControl on global reports play and the object lies in a horizontal band around the camera.
 * SimpleCharacterEntity detaches itself from such a parent when it dies.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class drive : MonoBehaviour
{
    /// <summary>
    /// World units per physics step, not per second; at the default 0.02-second fixed step, 0.1
    /// moves 5 units a second.
    /// </summary>
    public float speed;
    public float speed_z;
    private Rigidbody rg;
    public bool isWaked;
    private bool RealGame = true;
    // Ana kamera kontrolu icin kullanilacak
    private Camera cam;
    private CameraControl _cam_ctrl;

    public virtual void Start()
    {
        cam = Camera.main;
        _cam_ctrl = (CameraControl)GameObject.Find("global").GetComponent(typeof(CameraControl));
    }

    public virtual bool in_camera()
    {
        var distance = cam.transform.position.z * 2;
        var _left = cam.ScreenToWorldPoint(new Vector3(0, 0, distance));
        var _right = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, distance));
        var _width = _left.x - _right.x;
        // The test matches the character's in_camera, but the factor ends in 0.9 instead of 0.5,
        // which changes the band's size.
        _width = _width * ((1 - UnityBuiltins.parseFloat(Screen.width) / UnityBuiltins.parseFloat(Screen.height)) * 0.4f + 0.9f);
        var _cam_x_left = cam.transform.position.x - _width;
        var _cam_x_right = cam.transform.position.x + _width;
        // Drive sadece kameraya yakın olacak
        return transform.position.x <= _cam_x_right && transform.position.x >= _cam_x_left;
    }

    public virtual void WakeUpdate()
    {
    }

    public virtual void FixedUpdate()
    {
        // Drive sadece kameraya yakın olacak
        if (_cam_ctrl.isPlaying && in_camera())
        {
            var pos = transform.position;
            pos.x = transform.position.x + speed;
            transform.position = pos;
            pos = transform.position;
            pos.z = transform.position.z + speed_z;
            transform.position = pos;
        }
    }

    public virtual void Main()
    {
    }
}
