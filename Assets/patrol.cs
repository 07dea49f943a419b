/*
 * Walks an object back and forth between its start point and that point plus PatrolTo's local x/z
 * offset, with the same leg logic as SimpleCharacterEntity but a random speed factor.
 */
using System;
using UnityEngine;


[Serializable]
public class patrol : MonoBehaviour
{
    public Transform PatrolTo;
    Vector3 WalkFrom;
    Vector3 WalkTo;
    bool isWalking;
    private float WalkStart = -1;
    private float WalkSpeed = 0.6f;
    private float WalkDuration;

    public virtual void Start()
    {
        // The object stays still only when both the x and z offsets are zero.
        if (PatrolTo.localPosition.x == 0)
            if (PatrolTo.localPosition.z == 0)
                return;
        isWalking = true;
        // Seconds per unit between 0.05 and 0.5, so a 4-unit leg takes 0.2 to 2 seconds.
        WalkSpeed = UnityEngine.Random.Range(0.05f, 0.5f);
        WalkFrom = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        WalkTo = new Vector3(transform.position.x + PatrolTo.localPosition.x, transform.position.y, transform.position.z + PatrolTo.localPosition.z);
    }

    public virtual void UpdateMove()
    {
        if (!isWalking) return;
        if (WalkStart == -1 || WalkTo == transform.position)
        {
            WalkStart = Time.time;
            var _distance = Vector3.Distance(WalkFrom, WalkTo);
            WalkDuration = _distance * WalkSpeed;
            var WalkTRS = WalkFrom;
            if (WalkTo == transform.position)
            {
                WalkFrom = WalkTo;
                WalkTo = WalkTRS;
            }
        }

        // Lerp clamps at WalkTo, and exact arrival makes the next call swap the endpoints.
        transform.position = Vector3.Lerp(WalkFrom, WalkTo, (Time.time - WalkStart) / WalkDuration);
        transform.LookAt(WalkTo);
    }

    public virtual void FixedUpdate()
    {
        UpdateMove();
    }

    public virtual void Main()
    {
    }
}
