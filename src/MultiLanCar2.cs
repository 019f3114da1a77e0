/*
 * Drives the opponent car, the GameObject named Player2, from the pose fields that
 * BluetoothManager.UpdateOpponentCar fills, once racing has started and the first opponent data
 * has arrived.
 */
using System;
using UnityEngine;
public class MultiLanCar2 : MonoBehaviour
{
	
	// Buffering
	public double m_InterpolationBackTime = 0.1;
	public double m_ExtrapolationLimit = 0.5;
	public struct State
	{
		internal double timestamp;
		internal Vector3 pos;
		internal Vector3 velocity;
		internal Quaternion rot;
		internal Vector3 angularVelocity;
	}
	
	public State[] m_BufferedState = new State[20];
	public int m_TimestampCount;
	
	public Vector3 OppPos = Vector3.zero;
	public Vector3 OppVelocity = Vector3.zero;
	public Quaternion OppRot = Quaternion.identity;
	public Vector3 OppAngularVelocity = Vector3.zero;
	
	private Rigidbody myRigidBody;
	
	void Awake()
	{
		myRigidBody = gameObject.transform.rigidbody;
	}
	void FixedUpdate()
	{
		if(BluetoothManager.Instance.IsRaceStartted)
		{
			if(String.Compare(gameObject.name, "Player2") == 0 && BluetoothManager.Instance.IsOpponentDataRecieved)
			{
				// In FixedUpdate, Time.deltaTime is the fixed step, so with 0.02 s the body closes
				// 2% of the gap to the received pose each step. Velocities are copied as received.
				myRigidBody.position = Vector3.Lerp(myRigidBody.position,OppPos, Time.deltaTime);
				myRigidBody.rotation = Quaternion.Lerp(myRigidBody.rotation, OppRot, Time.deltaTime);
				myRigidBody.velocity = OppVelocity;
				myRigidBody.angularVelocity = OppAngularVelocity;
			}
		}
	}
	
	
}
