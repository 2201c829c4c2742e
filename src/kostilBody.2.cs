/*
 * Damps sudden velocity jumps on an assigned Rigidbody each physics step, using a coroutine
 * started on enable and stopped on disable. SelfRigidbody is never looked up here, so it must be
 * assigned before the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class kostilBody : MonoBehaviour
{
public Rigidbody SelfRigidbody;
void OnEnable() {
        StartCoroutine(updte());
}
void OnDisable() {
        StopAllCoroutines();
}
public Vector3 curentVelosVector3 = new Vector3();
public Vector3 oldVelosVector3 = new Vector3();
public float RangeLimitChange = 0.5f;
public float downChange = 0.90f;
/// <summary>
/// Example with RangeLimitChange 0.5 and downChange 0.9: old (0,0,5) and new (0,0,5.8) differ by
/// 0.8, so velocity becomes (0,0,4.5). A difference of 1.0 or more gives 5 × 0.81 = 4.05. The
/// result becomes the next step's baseline.
/// </summary>
IEnumerator updte()
{
    while (true)
    {
        curentVelosVector3 = SelfRigidbody.velocity;
        float distansDelta = Vector3.Distance(oldVelosVector3, curentVelosVector3);
        if (distansDelta > RangeLimitChange)
        {
            if (distansDelta < RangeLimitChange * 2)
            {
                SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange, oldVelosVector3.y * downChange, oldVelosVector3.z * downChange);
            }
            else
            {
                SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange * downChange, oldVelosVector3.y * downChange * downChange, oldVelosVector3.z * downChange * downChange);
            }                
        }
        oldVelosVector3 = SelfRigidbody.velocity;
        yield return new WaitForFixedUpdate();
    }
    }
}
