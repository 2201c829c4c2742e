/*
 * Damps sudden velocity jumps and caps yaw spin on a Rigidbody every physics step, through a
 * coroutine that runs while the component is enabled. It compares each step's velocity with the
 * previous step's and scales jumps down. When a CarEvacuation on the same object reports block, a
 * bot's velocity is eased toward the previous value and limited per axis. A trailer has its
 * rotation frozen while its car stands still along world z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KostilBody : MonoBehaviour
{
public Rigidbody SelfRigidbody;
public bool isTrailer;
public Rigidbody carRigidbody;

Vector3 currentVel;
CarEvacuation carEv;

/// <summary>
/// Caches components and seeds currentVel from the current velocity, then starts the loop.
/// OnDisable stops it, so each enable starts a fresh loop.
/// </summary>
void OnEnable() {
    carEv = GetComponent<CarEvacuation>();
    SelfRigidbody = GetComponent<Rigidbody>();
    currentVel = SelfRigidbody.velocity;
        StartCoroutine(updte());
}
void OnDisable() {
        StopAllCoroutines();
}
public Vector3 curentVelosVector3 = new Vector3();
public Vector3 oldVelosVector3 = new Vector3();
public float RangeLimitChange = 0.5f;
public float downChange = 0.90f;
public float angularChange = 0.10f;
public bool isBot = true;
/// <summary>
/// Example with RangeLimitChange 0.5 and downChange 0.9: old (10,0,0) and new (10.7,0,0) differ by
/// 0.7, so velocity becomes (9,0,0). A jump of 1.0 or more uses 0.81 instead, giving (8.1,0,0). Yaw
/// spin is clamped to plus or minus angularChange.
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
        // ANGULAR FIX
        if(SelfRigidbody.angularVelocity.y > angularChange)
            SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x, angularChange, SelfRigidbody.angularVelocity.z);
        if(SelfRigidbody.angularVelocity.y < -angularChange)
            SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x, -angularChange, SelfRigidbody.angularVelocity.z);
        // Each axis whose magnitude changed by more than 0.01 moves only 0.5 percent of the way
        // from currentVel toward the new value, then is clamped to [-1, 1].
        if(carEv && carEv.block){
        if(isBot){
            if (Mathf.Abs(Mathf.Abs(currentVel.x) - Mathf.Abs(SelfRigidbody.velocity.x))>0.01f)
            {
                    float value = Mathf.Lerp(currentVel.x, SelfRigidbody.velocity.x, 0.005f);
                    value = Mathf.Clamp(value,-1, 1);
                    SelfRigidbody.velocity = new Vector3(value, SelfRigidbody.velocity.y, SelfRigidbody.velocity.z);
            }}
        if(isBot){
         if (Mathf.Abs(Mathf.Abs(currentVel.y) - Mathf.Abs(SelfRigidbody.velocity.y)) >0.01f)
            {
                    float valuei = Mathf.Lerp(currentVel.y, SelfRigidbody.velocity.y, 0.005f);    
                    valuei = Mathf.Clamp(valuei,-1, 1);
                    SelfRigidbody.velocity= new Vector3(SelfRigidbody.velocity.x, valuei, SelfRigidbody.velocity.z);
            }}
        if (isBot){
        if (Mathf.Abs(Mathf.Abs(currentVel.z) - Mathf.Abs(SelfRigidbody.velocity.z)) >0.01f)
            {
                    float valuez = Mathf.Lerp(currentVel.z, SelfRigidbody.velocity.z, 0.005f);   
                    valuez = Mathf.Clamp(valuez,-1, 1);
                    SelfRigidbody.velocity= new Vector3(SelfRigidbody.velocity.x, SelfRigidbody.velocity.y, valuez);
            }}
            currentVel = SelfRigidbody.velocity;
        }

        // Round to two decimals, so the car counts as stopped below about 0.005 on world z.
        if (isTrailer && carRigidbody != null && System.Math.Round(carRigidbody.velocity.z, 2) == 0)
        {
            SelfRigidbody.angularVelocity = Vector3.zero;
            SelfRigidbody.freezeRotation = true;
        }
        else
            SelfRigidbody.freezeRotation = false;
        yield return new WaitForFixedUpdate();
    }
}

}
