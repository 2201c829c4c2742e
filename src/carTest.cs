/*
 * Each frame, drives the two rear wheel colliders with torque from the Vertical axis and steers
 * the two front ones from the Horizontal axis.
 */
using UnityEngine;

public class carTest : MonoBehaviour {
	public WheelCollider WheelCollFR;
	public WheelCollider WheelCollFL;
	public WheelCollider WheelCollRR;
	public WheelCollider WheelCollRL;
	public float MotorTorque = 30;
	public float Steer = 30;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		float T = Input.GetAxis("Vertical")*MotorTorque;
		WheelCollRR.motorTorque = T;
		WheelCollRL.motorTorque = T;
		// With the default Steer, full Horizontal input of 1 turns the front wheels 30 degrees.
		float S = Input.GetAxis("Horizontal")*Steer;
		WheelCollFR.steerAngle = S;
		WheelCollFL.steerAngle = S;
	}
}
