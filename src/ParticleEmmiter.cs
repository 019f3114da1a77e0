using UnityEngine;
using RacingGameKit;// for accessing Racing Game Kit classes and functions
/// <summary>
/// This script will be child to Players' front left and front right wheel collider gameobject
/// </summary>
public class ParticleEmmiter : MonoBehaviour {
public GameObject sparkPrefab;          // public variable to store the prefab

private GameObject sparkGO;             // GameObject to create the Instance of the prefab
private ParticleEmitter emitter;        // variable to access the particle emitter
private Vector3 sparkPos;               // vector3 to store the spark position
private Quaternion sparkRot;            // quaternion for the spark rotation

private Vector3 localPos;
private Quaternion localRot;

private Rigidbody myRigidBody;
private Transform sparkTransform;
private Transform myTransform;
private Race_Manager raceManager;

    void Start () {
		// Sparks run only in single player; without a spark object the collision messages, which
		// still reach a disabled component, do nothing.
		if(GlobalManager.instance.m_eGameMode != EGameMode.SinglePlayer){
			enabled=false;
			return;
		}
       //Instantiates the spark and sets the parent as the Wheel Collider attached to
       myTransform = transform;
       // Each wheel gets its own spark instance parented to it, so it follows the wheel.
       sparkGO = (GameObject) Instantiate(sparkPrefab);
       sparkGO.transform.parent = transform;
       
       
       sparkTransform = sparkGO.transform;
       sparkTransform.position = myTransform.position;
       sparkTransform.rotation = myTransform.rotation;
       
    
       //Disable the Emmiter Component
       sparkGO.GetComponent<ParticleEmitter>().emit = false;
       //Get the Rigidbody attached to the Player
       myRigidBody = GetComponent<Rigidbody>();
       //Get the Race Manager attached to the Player
       raceManager = transform.root.GetComponent<Racer_Register>().RaceManager;
               
       emitter = sparkGO.GetComponent<ParticleEmitter>();
               
       //Store the Local Position and Rotation for resetting when not in use
       localPos = sparkTransform.localPosition;
       localRot = sparkTransform.localRotation;
    }
    
   

	void OnCollisionStay(Collision CInfo){
		if(sparkTransform == null){
			return;
		}
		// Sparks show only between race start and finish.
		if(raceManager && raceManager.IsRaceStarted && !raceManager.IsRaceFinished){
			// The first contact point is used as the spark position for the whole collision.
			sparkTransform.position = CInfo.contacts[0].point;
       sparkTransform.rotation = myTransform.rotation;
       emitter.emit = true;
		}
	}
   
    void OnCollisionExit(){
		if(sparkTransform == null){
			return;
		}
       emitter.emit = false;
       sparkTransform.localPosition = localPos;
       sparkTransform.localRotation = localRot;
    }

}
