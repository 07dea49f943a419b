/*
 * Stands in for a character until its visual's renderer bounds enter the main camera's view
 * frustum, then spawns EntityObject at its own pose under the same parent, passing on
 * CharacterType and PatrolTo. When the bounds leave the view the spawned instance is destroyed,
 * and re-entering spawns a fresh one. The wake flag makes each change happen only once per
 * crossing.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class entity_dummy : MonoBehaviour
{
    public string CharacterType = string.Empty;
    public GameObject EntityObject;
    public GameObject visual;
    public Transform PatrolTo;
    private bool wake;
    private GameObject dummy;
    private Camera cam;
    private Renderer _renderer;
    private Renderer _vr;

    public virtual void Start()
    {
        _renderer = (Renderer)GetComponent(typeof(Renderer));
        var pos = transform.position;
        // The marker is lowered by 0.2 units before any spawn, so spawned characters start at the
        // lowered position.
        pos.y = transform.position.y - 0.2f;
        transform.position = pos;
        visual.SetActive(false);
        cam = Camera.main;
        _vr = (Renderer)visual.GetComponent(typeof(Renderer));
    }

    public virtual void entity_create()
    {
        dummy = (GameObject)Instantiate(EntityObject, transform.position, transform.rotation);
        dummy.transform.SetParent(transform.parent);
        var _scp = (SimpleCharacterEntity)dummy.GetComponent(typeof(SimpleCharacterEntity));
        // These values are set right after Instantiate, so they are in place before the new
        // character's Start runs.
        _scp.CharacterType = CharacterType;
        _scp.PatrolTo = PatrolTo;
    }

    public virtual void entity_destroy()
    {
        Destroy(dummy);
        if (((CameraControl)GameObject.Find("global").GetComponent(typeof(CameraControl))).isPlaying)
        {
        }
    }

    public virtual bool in_camera()
    {
        var cameraPlanes = GeometryUtility.CalculateFrustumPlanes(cam);
        return GeometryUtility.TestPlanesAABB(cameraPlanes, _vr.bounds);
    }

    public virtual void FixedUpdate()
    {
        // Performance optimazyon
        if (in_camera())
        {
            if (!wake)
            {
                wake = true;
                entity_create();
            }
        }
        else
        {
            if (wake)
            {
                wake = false;
                entity_destroy();
            }
        }
    }

    public virtual void Main()
    {
    }
}
