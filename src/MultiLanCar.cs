/*
 * Sends the local car's pose to the Bluetooth opponent at a fixed interval. Awake picks the
 * interval from the car's CarUniqueID, and Start repeats SendData at that interval from the first
 * frame. SendData forwards position, rotation, velocity and angular velocity to
 * BluetoothManager.SendPlayerData only while a race is running, and only on the GameObject named
 * Player1.
 */
using System;
using UnityEngine;
public class MultiLanCar : MonoBehaviour
{
	
	// Buffering
	public double m_InterpolationBackTime = 0.1;
	public double m_ExtrapolationLimit = 0.5;
	internal struct State
	{
		internal double timestamp;
		internal Vector3 pos;
		internal Vector3 velocity;
		internal Quaternion rot;
		internal Vector3 angularVelocity;
	}
	
	State[] m_BufferedState = new State[20];
	private int m_TimestampCount;
	
	public Vector3 OppPos = Vector3.zero;
	public Vector3 OppVelocity = Vector3.zero;
	public Quaternion OppRot = Quaternion.identity;
	public Vector3 OppAngularVelocity = Vector3.zero;
	
	public Vector3 ResetPos = Vector3.zero;
	public Quaternion ResetRot = Quaternion.identity;
	public bool IsPositionReset = false;
	
	private Transform myTransform;
	private Rigidbody myRigidBody;
	
	public Vector3 m_LastSentPosition = Vector3.zero;
	private bool sent = false;
	private float communicationTimePiriod = 0;
	
	void Awake()
	{
		myTransform = transform;
		myRigidBody = transform.rigidbody;
		
		int uniqueID = gameObject.GetComponent<CarUniqueID>().uniqueID;
		
		// Ids 0 to 3 send every 0.7 s, ids 4 to 7 every 0.8 s and ids 8 to 10 every 0.9 s; any
		// other id leaves the period at 0.
		if(uniqueID == 0)
		{
			communicationTimePiriod = 0.7f;
		}
		else
		{
			switch(uniqueID)
			{
				case 1:	
				case 2:
				case 3:communicationTimePiriod = 0.7f;break;
				case 4:
				case 5:
				case 6:
				case 7:communicationTimePiriod = 0.8f;break;
				case 8:
				case 9:
				case 10:communicationTimePiriod = 0.9f;break;
			}
		}
	}
	
	void Start()
	{
		InvokeRepeating("SendData", 0,communicationTimePiriod);
	}
	void SendData()
	{
		if(BluetoothManager.Instance.IsRaceStartted)
		{
			if(String.Compare(gameObject.name, "Player1") == 0)
			{
				BluetoothManager.Instance.SendPlayerData(myTransform.position, myTransform.rotation, myRigidBody.velocity, myRigidBody.angularVelocity);
			}
		}
	}
}
