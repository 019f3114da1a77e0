using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This class is used to apply steerin & braking for the AI cars.
/// </summary>
public class AICarController : CarController
{
    private int       m_iMaxWayPoints;      //Used to store total number of available waypoints
    private int       m_iAICarIndex;        //Used to store the AI car index
    private CWayPoint[] m_WayPoints;        //Used to holds all available waypoints

    /// <summary>
    /// Measured at the car's own height, so its y is always zero and x and z alone give its
    /// magnitude. Steering, throttle and braking all read it.
    /// </summary>
    private Vector3   m_vRelativePositionFromWayPoint;  //Stores the relative position for current waypoint from the AI car.

    private float     m_fSteerInput;        //Steering input value for AI Car
    private float     m_fThrottleInput;     //Throttle input value for AI Car
    private float     m_fBrakeInput;        //Brake input value for AI Car

    private bool      m_bIsRaceFinished;    //Boolean used marked true if race is finished
    private bool      m_bIsMoving;          //Boolean used marked true while AI car moves at crash check speed or more

    /// <summary>
    /// Static, so every AI car shares one start node and one end node, and each car's Start
    /// overwrites them with the same values.
    /// </summary>
    private static CWayPoint m_StartNode;   //Reference of Waypoint start node
    private static CWayPoint m_EndNode;    //Reference of Waypoint end node

    public GameObject  m_goWayPointContainer;  //Waypoint container
    /// <summary>
    /// TraverseToWayPoint keeps this in the range 0 to waypoint count minus 1, and wraps it back to
    /// 0 after the last waypoint.
    /// </summary>
    public int         m_iCurrentNode;         //Hold current waypoint node index
    public bool        m_bIsCrashed;           //Boolean used to mark given AI Car is crashed or not   

    private Vector3 m_vCenterPointLeft;         // Left side center point vector
    private Vector3 m_vCenterPointRight;        // Right side center point vector
    private Vector3 m_vSideLeftFrontPos;        // Left side front vector
    private Vector3 m_vSideRightFrontPos;       // Right side front vector
    private Vector3 m_vSideLeftRearPos;         // Left side Rear vector
    private Vector3 m_vSideRightRearPos;        // Right side Rear vector
    /// <summary>
    /// With the default settings, the 10 units forward plus 4 units sideways give sqrt(100 + 16),
    /// which is about 10.77.
    /// </summary>
    private float   m_fLeftRightDistanceLength; // Used to stores the distance between the (LeftViewPoint->LeftViewPointEnd) and (RightViewPoint->RightViewPointEnd)
    /// <summary>
    /// With the default settings this equals the side distance, 3.
    /// </summary>
    private float   m_fLeftRightSideDistanceLength;// Used to stores the distance between the (CenterViewPoint->CenterViewPointEnd)
    /// <summary>
    /// With the default settings this equals the avoidance distance, 10, as long as the view point
    /// faces the same way as the car.
    /// </summary>
    private float   m_fFrontDistanceLength;     // // Used to stores the distance between the (ViewPoint->ViewPointEnd)

    [HideInInspector]
    public Transform m_tRightWheelTransform;
    [HideInInspector]
    public Transform m_tLeftWheelTransform;
    [HideInInspector]
	public Transform m_tViewPoint;
    [HideInInspector]
    public GameObject m_goViewPointEnd;
    [HideInInspector]
    public GameObject m_goLeftViewPoint;
    [HideInInspector]
    public GameObject m_goLeftViewPointEnd;
    [HideInInspector]
    public GameObject m_goRightViewPoint;
    [HideInInspector]
    public GameObject m_goRightViewPointEnd;
    [HideInInspector]
    public GameObject m_goCenterViewPoint;
    [HideInInspector]
    public GameObject m_goCenterViewPointEnd;
    [HideInInspector]
    public GameObject m_goSideLeftFrontPoint;
    [HideInInspector]
    public GameObject m_goSideLeftFrontPointEnd;
    [HideInInspector]
    public GameObject m_goSideLeftRearPoint;
    [HideInInspector]
    public GameObject m_goSideLeftRearPointEnd;
    [HideInInspector]
    public GameObject m_goSideRightFrontPoint;
    [HideInInspector]
    public GameObject m_goSideRightFrontPointEnd;
    [HideInInspector]
    public GameObject m_goSideRightRearPoint;
    [HideInInspector]
    public GameObject m_goSideRightRearPointEnd;
    [HideInInspector]
    public GameObject m_goLeftDirectionPoint;
    [HideInInspector]
    public GameObject m_goRightDirectionPoint;
    /// <summary>
    /// Distances in world units that set where SetUpRayCasting places the ray start and end points.
    /// </summary>
    private float m_fObstacleAvoidanceDistance = 10.0f;
    private float m_fObstacleAvoidanceWidth = 4.0f;
    private float m_fObstacleAvoidanceSideOffset = 1.5f;
    private float m_fObstacleAvoidanceSideDistance = 3f;
    private float m_fObstacleAvoidanceSideFromMid = 1.5f;
    /// <summary>
    /// -1 sets every bit, so line casts test against all layers.
    /// </summary>
    private LayerMask m_VisibleLayer = -1;

    /// <summary>
    /// Derived version of the CarController.GetInput(), This overrides the base class implementation and implements input via
    /// AI Code.
    /// </summary>
    /// <param name="throttleInput">This will give final throttle input</param>
    /// <param name="brakeInput">This will give final brake input</param>
    /// <param name="steerInput">This will give final steering input</param>
    /// <param name="handbrakeInput">This will give final hand brake input</param>
    /// <param name="clutchInput">This will give final clutch input</param>
    /// <param name="startEngineInput">This will give final start engine input</param>
    /// <param name="targetGear">This will give final target gear input</param>
    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
    {
        // Hands back the values computed during the last FixedUpdate, without changing them.
        throttleInput = m_fThrottleInput;    //Set the throttle input
        brakeInput    = m_fBrakeInput;       //Set the brake input
        steerInput    = m_fSteerInput;       //Set the steering input

        // The AI never uses the handbrake or the clutch, and it always asks for the engine to run.
        handbrakeInput = 0;                 //Set the hand brake input
        clutchInput = 0;                    //Set the clutch input
        startEngineInput = true;            //Set the start engine input
        // The target is the current gear, so this override never asks for a shift itself.
        targetGear = drivetrain.gear;       //Set the target gear
    }

    /// <summary>
    /// Called when an instance of object is created.
    /// </summary>
    private void Awake()
    {
        //Used to set the AI Car waypoint to 0, Default
        m_iCurrentNode = 0;

        //Used to initialize the AI Car inputs.
        m_fSteerInput = 0.0f;
        // m_fThrottleInput is not set here and keeps its default of zero until the first traversal
        // step.
        m_fBrakeInput = 0.0f;
        m_bIsCrashed = false;
        m_bIsRaceFinished = false;
    }

    /// <summary>
    /// Called just before any of the Update methods is called for first time
    /// </summary>
    private void Start()
    {
        base.Start();

        //Waypoint demo
        m_StartNode = CWayPoint.m_vStartWaypoint;
        m_EndNode = CWayPoint.m_vEndWaypoint;

        // The front wheel transforms set the sideways offsets of the left and right view points in
        // SetUpRayCasting.
        m_tRightWheelTransform = GetComponent<Axles>().frontAxle.rightWheel.transform;
        m_tLeftWheelTransform = GetComponent<Axles>().frontAxle.leftWheel.transform;

        //Get AI Car index
        m_iAICarIndex = GetAICarIndex();

        //Get AI Cars located at start line
        SpawnCarsAtStart(m_StartNode.transform);

        //Check if any waypoint container is available
        if (m_goWayPointContainer != null)
        {
            //Get available waypoints
            m_WayPoints = m_goWayPointContainer.GetComponentsInChildren<CWayPoint>();
        }

        //Used store total number of available waypoints
        m_iMaxWayPoints = m_WayPoints.Length;
    }

    /// <summary>
    /// Used to get AI car index, based on index of gameobject list available,
    /// This index is used to spawn the AI Cars at race start
    /// </summary>
    /// <returns>Returns AI Car index, Otherwise 0</returns>
    private int GetAICarIndex()
    {
        // Cars are matched by name. If two cars share a name, the last match wins. If nothing
        // matches, the index stays 0.
        int m_iIndex = 0;   //Index, Default 0
        GameObject[] m_aiCars;  //AI Cars list refreence

        //Get all available AI Cars from race manager game object
        m_aiCars = GameObject.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>().aiCars;

        //Iterate the AI Cars list and store the AI index if search element found
        for (int i = 0; i < m_aiCars.Length; i++)
        {
            if (this.gameObject.name == m_aiCars[i].name)
                m_iIndex = i;
        }

        //Return AI Car index
        return m_iIndex;
    }

    /// <summary>
    /// Called after the Update function, and after the animations have been updated.
    /// </summary>
    private void FixedUpdate()
    {
        base.FixedUpdate();
        //Traverse to next waypoint
        TraverseToWayPoint();

        //Check whether AI Car crashed or not by checking the car velocity with
        //reference to the rigidbody
        bool bIsMoving = rigidbody.GetPointVelocity(transform.position).magnitude >= 0.2;
        if (m_bIsMoving && !bIsMoving)
        {
            // A moving car that drops under 0.2 at its origin counts as crashed; one standing still
            // since the start, as on the grid, does not.
            m_bIsCrashed = true;
        }
        m_bIsMoving = bIsMoving;

        //If AI Car crashed or to far away then reset with in 100 unite distance with previous node
        if (m_bIsCrashed || transform.position.y < 0)
        {
             // This runs once for a crash, and on every physics step while the car is below y = 0.
             ResetAICarWhenCrashed();
        }
    }

	/// <summary>
	/// This method is used to reset given AI car go to last traversed node from current point onwards with in a
    /// range of 20 units from actaul last traversed node
	/// </summary>
	public void ResetAICarWhenCrashed()
	{
        //Gets applied only if race not finished
        if (!m_bIsRaceFinished)
        {
            //Freeze the rigidbody motion for seconds, Temporary solution to reset the car to proper position
            //A freeze still running from an earlier reset is stopped, so it does not unfreeze this one early
            StopCoroutine("Freeze");
            StartCoroutine("Freeze", 1f);

            //Reset the AI Car to last traversed node from current position, plus the offset, in order to make
            //keep the car in track and to run smoothly
            GoToPositionWithOffSet(m_WayPoints[GetLastTraversedNode()].transform);

            //Mark the AI car not crashed already
            m_bIsCrashed = false;
        }
	}

    /// <summary>
    /// Used to Stop AI Car movement when race finished.
    /// </summary>
    private void StopCar()
    {
        //Set steer input to 0
        m_fSteerInput = 0.0f;

        //Set throttle input to 0
        m_fThrottleInput = 0.0f;
    }

    /// <summary>
    /// Coroutine to calculate the freeze seconds and release the same after expire
    /// </summary>
    /// <param name="a_fSeconds">Accept float value</param>
    /// <returns>Returns IENumerator</returns>
    private IEnumerator Freeze(float a_fSeconds)
    {
        //Freeze the rigidbody rotational motion and movement
        rigidbody.freezeRotation = true;

        //Wait for given seconds
        yield return new WaitForSeconds(a_fSeconds);

        //Then unfreeze the rigidbody rotational motion and movement
        rigidbody.freezeRotation = false;
    }

    /// <summary>
    /// Used to Go to waypoint and traverse through all available waypoints repeatedly
    /// </summary>
    public void TraverseToWayPoint()
    {
        //Get the relative vector position of waypoint position from AI Car position
        m_vRelativePositionFromWayPoint = transform.InverseTransformPoint(m_WayPoints[m_iCurrentNode].transform.position.x,
            transform.position.y, m_WayPoints[m_iCurrentNode].transform.position.z);

        //Get the new AI steering towards the current waypoint
        m_fSteerInput = m_vRelativePositionFromWayPoint.x / m_vRelativePositionFromWayPoint.magnitude;

        //Apply brakes when necessary basically handling the AI Cars speed control
        ApplyBrakesWhenNecessary();

        //If AI TURNING AND NOT GOING STRAIGHT PRESS ACCELERATE LESS
        if (Mathf.Abs(m_fSteerInput) < 0.5f)
        {
            // Forward share minus steer size. With the waypoint dead ahead, 1 - 0 = 1. With steer
            // 0.3, sqrt(1 - 0.09) - 0.3 is about 0.65. The value is negative when the waypoint is
            // behind the car.
            m_fThrottleInput = m_vRelativePositionFromWayPoint.z / m_vRelativePositionFromWayPoint.magnitude - Mathf.Abs(m_fSteerInput);  //if we are not turning
        }
        else
        {
            // A steer size of 0.5 or more means the waypoint sits at least 30 degrees off the
            // nose, because sin 30 degrees is 0.5.
            m_fThrottleInput = 0.0f;  //DONT PRESS ACCELERATE IF WE ARE TURNING
        }

        //Move the waypoint with in a certain range to check next node
        if (m_vRelativePositionFromWayPoint.magnitude < 15)
        {
            //Traverse to next node
            m_iCurrentNode++;
        }

        //Check whether AI cars whole traversing all available node or not
        if (m_iCurrentNode >= m_WayPoints.Length)
        {
                // The node index grows by at most one per step, so this check is enough to loop
                // the circuit.
                m_iCurrentNode = 0;
        }
    }

    /// <summary>
    /// Used to apply brake whensoever necessary via relative transform vector
    /// </summary>
    private void ApplyBrakesWhenNecessary()
    {
        //Slow Down the Vehicle when it gets closer to the corners, left or right... 
        float fSideOffset = Mathf.Abs(m_vRelativePositionFromWayPoint.x);
        if ((fSideOffset > 5 && m_vRelativePositionFromWayPoint.z > 5) &&
             (fSideOffset < 10 && m_vRelativePositionFromWayPoint.z < 10))
        {
            // Both the side offset and z must fall in the same band, and the bounds are exclusive.
            m_fBrakeInput = 0.1f;
        }
        else if ((fSideOffset > 10 && m_vRelativePositionFromWayPoint.z > 10) &&
            (fSideOffset < 15 && m_vRelativePositionFromWayPoint.z < 15))
        {
            m_fBrakeInput = 0.2f;
        }
        else if ((fSideOffset > 15 && m_vRelativePositionFromWayPoint.z > 15))
        {
            // This band has no upper limit.
            m_fBrakeInput = 0.25f;
        }
        else
        {
            // Every other position, including waypoints behind, releases the brake.
            m_fBrakeInput = 0.0f;
        }
     }

    /// <summary>
    /// Used to spawn cars at starting point of the race based on the membership index of the
    /// Ai Cars game object list
    /// </summary>
    /// <param name="a_tLoc">Accepts transform to spwan cars.</param>
    public void SpawnCarsAtStart(Transform a_tLoc)
    {
        //Set the AI Car position
        Vector3 _carPos = new Vector3(a_tLoc.position.x + ((m_iAICarIndex + 1) * 3.0f), a_tLoc.position.y,
            a_tLoc.position.z + ((m_iAICarIndex + 1) * (-10.0f)));

        //Apply position to AI Car
        transform.position = _carPos;

        //Apply given location rotation to AI Car
        transform.rotation = a_tLoc.rotation;
    }

    /// <summary>
    /// Used to move AI car to new location and make traverse
    /// </summary>
    /// <param name="a_tLoc">Accepts transform refreence</param>
    public void GoToPosition(Transform a_tLoc)
    {
        //Apply given position to AI Car
        transform.position = a_tLoc.position;

        //Apply given rotation to AI Car
        transform.rotation = a_tLoc.rotation;
    }

	 /// <summary>
    /// Used to move AI car to new location and make traverse
    /// </summary>
    /// <param name="a_tLoc">Accepts transform refreence</param>
	public void GoToPositionWithOffSet(Transform a_tLoc)
	{
		//Set the AI Car position
		Vector3 _carPos = new Vector3(a_tLoc.position.x, a_tLoc.position.y, 
            a_tLoc.position.z + UnityEngine.Random.Range(-30f,0f));
		
		//Apply given position to AI Car
		transform.position = _carPos;
		
		//Apply given rotation to AI Car
		transform.rotation = a_tLoc.rotation;
	}

	/// <summary>
	/// This method is used to return last traversed waypoint node based on the current AI car
	/// position
	/// </summary>
	/// <returns>Returns last traversed waypoint node</returns>
	public int GetLastTraversedNode()
	{
        //Check for m_iCurrentNode is 0, Then return it with Available nodes
        if (m_iCurrentNode == 0)
        {
            // Node 0 wraps back to the last waypoint. With no waypoints this returns -1.
            return (m_WayPoints.Length - 1);
        }
        else
        {
            return (m_iCurrentNode - 1);
        }
	}

	/// <summary>
	/// This method is used to get the next node to be traversed based on the current AI car
	/// position
	/// </summary>
	/// <returns>Returns next node based on AI car position</returns>
	public int GetNextNodeToBeTraversed ()
	{
        //Check for m_iCurrentNode is the last of available waypoints
        //Then return 0 as next node
        if (m_iCurrentNode >= m_WayPoints.Length - 1)
        {
            return 0;
        }
        else
        {
            return (m_iCurrentNode + 1);
        }
	}

    /// <summary>
    /// Creates child marker objects at the car's current pose. Because they are children, they move
    /// with the car afterwards. Each call adds a new set, and m_tViewPoint and both wheel
    /// transforms must be assigned first.
    /// </summary>
    private void SetUpRayCasting()
    {
        // ---------- Line cast to find width from wheel to wheel

        // create empty gameobject to store forward line cast end position
        m_goViewPointEnd = new GameObject("ViewPointEnd");    // create empty gameobject to store front view

        // attach this gameObject as child of this transform 
        m_goViewPointEnd.transform.parent = this.transform;

        // track position in front at given distance, according to this transform position
        m_goViewPointEnd.transform.position = m_tViewPoint.position + m_tViewPoint.TransformDirection(Vector3.forward * m_fObstacleAvoidanceDistance);

        // adjust rotation equal to that of this object
        m_goViewPointEnd.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left wheel start position
        m_goLeftViewPoint = new GameObject("LeftViewPoint");

        // attach this gameObject as child of this transform 
        m_goLeftViewPoint.transform.parent = this.transform;

        // track position in front from the left wheel
        m_goLeftViewPoint.transform.position = m_tViewPoint.position;
        // Shifts sideways by the wheel's local x, so this ray follows the left wheel's track. For
        // example, a wheel at x = -0.8 puts it 0.8 to the left.
        m_goLeftViewPoint.transform.position += m_tViewPoint.TransformDirection(Vector3.right * m_tLeftWheelTransform.localPosition.x);

        // adjust rotation equal to that of this object
        m_goLeftViewPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left direction line cast end position
        m_goLeftViewPointEnd = new GameObject("LeftViewPointEnd");

        // attach this gameObject as child of this transform 
        m_goLeftViewPointEnd.transform.parent = this.transform;

        // track position in fromnt at a given distance, according to left wheel position
        m_goLeftViewPointEnd.transform.position = m_goLeftViewPoint.transform.position + m_goLeftViewPoint.transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceDistance);

        // adjust rotation equal to that of this object
        m_goLeftViewPointEnd.transform.rotation = transform.rotation;


        // create an epmty gameobject to store right wheel start position
        m_goRightViewPoint = new GameObject("RightViewPoint");

        // attach this gameObject as child of this transform 
        m_goRightViewPoint.transform.parent = this.transform;

        // track position in front from the right wheel
        m_goRightViewPoint.transform.position = m_tViewPoint.position;
        // Same offset as the left view point, but using the right wheel's local x.
        m_goRightViewPoint.transform.position += m_tViewPoint.TransformDirection(Vector3.right * m_tRightWheelTransform.localPosition.x);

        // adjust rotation equal to that of this object
        m_goRightViewPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store right direction line cast end position
        m_goRightViewPointEnd = new GameObject("RightViewPointEnd");

        // attach this gameObject as child of this transform 
        m_goRightViewPointEnd.transform.parent = this.transform;

        // track position in fromnt at a given distance, according to left wheel position
        m_goRightViewPointEnd.transform.position = m_goRightViewPoint.transform.position + m_goRightViewPoint.transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceDistance);

        // adjust rotation equal to that of this object
        m_goRightViewPointEnd.transform.rotation = transform.rotation;


        // create an epmty gameobject to store left and right side start position
        m_vCenterPointLeft = this.transform.position + this.transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideOffset);
        // The side points are moved to the view point's height, so the side rays are cast at that
        // height.
        m_vCenterPointLeft.y = m_tViewPoint.position.y;

        m_vCenterPointRight = this.transform.position + this.transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideOffset); ;
        m_vCenterPointRight.y = m_tViewPoint.position.y;


        // create an epmty gameobject to store left and right side start position
        m_goCenterViewPoint = new GameObject("CenterViewPoint");

        // attach this gameObject as child of this transform 
        m_goCenterViewPoint.transform.parent = this.transform;

        // track position in right side from the car position
        m_goCenterViewPoint.transform.position = m_vCenterPointRight;

        // adjust rotation equal to that of this object
        m_goCenterViewPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left and right side end position
        m_goCenterViewPointEnd = new GameObject("CenterViewPointEnd");

        // attach this gameObject as child of this transform 
        m_goCenterViewPointEnd.transform.parent = this.transform;

        // track position in right from point at a set distance, according to the right side center position
        m_goCenterViewPointEnd.transform.position = m_vCenterPointRight + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideDistance);

        // adjust rotation equal to that of this object
        m_goCenterViewPointEnd.transform.rotation = transform.rotation;

        // create Left front side end position
        m_vSideLeftFrontPos = this.transform.position + this.transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideOffset);
        m_vSideLeftFrontPos.y = m_tViewPoint.position.y;
        // With the default settings this point ends up 1.5 left of and 1.5 ahead of the car's
        // origin.
        m_vSideLeftFrontPos = m_vSideLeftFrontPos + this.transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceSideFromMid);

        // create an epmty gameobject to store left front and right front side start position
        m_goSideLeftFrontPoint = new GameObject("SideLeftFrontPoint");

        // attach this gameObject as child of this transform 
        m_goSideLeftFrontPoint.transform.parent = this.transform;

        // track position in left front from the car position
        m_goSideLeftFrontPoint.transform.position = m_vSideLeftFrontPos;

        // adjust rotation equal to that of this object
        m_goSideLeftFrontPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left front and right front side end position
        m_goSideLeftFrontPointEnd = new GameObject("SideLeftFrontPointEnd");

        // attach this gameObject as child of this transform 
        m_goSideLeftFrontPointEnd.transform.parent = this.transform;

        // track position in left front from point at a set distance, according to the left front side position
        m_goSideLeftFrontPointEnd.transform.position = m_vSideLeftFrontPos + transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideDistance);

        // adjust rotation equal to that of this object
        m_goSideLeftFrontPointEnd.transform.rotation = transform.rotation;

        // Create Left Rear Left Right Side end position
        m_vSideLeftRearPos = this.transform.position + this.transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideOffset);
        m_vSideLeftRearPos.y = m_tViewPoint.position.y;
        // This is the rear counterpart: 1.5 behind the car's origin instead of ahead of it.
        m_vSideLeftRearPos = m_vSideLeftRearPos + this.transform.TransformDirection(Vector3.back * m_fObstacleAvoidanceSideFromMid);

        // create an epmty gameobject to store left rear and right rear side start position
        m_goSideLeftRearPoint = new GameObject("SideLeftRearPoint");

        // attach this gameObject as child of this transform 
        m_goSideLeftRearPoint.transform.parent = this.transform;

        // track position in left front from the car position
        m_goSideLeftRearPoint.transform.position = m_vSideLeftRearPos;

        // adjust rotation equal to that of this object
        m_goSideLeftRearPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left rear and right rear side end position
        m_goSideLeftRearPointEnd = new GameObject("SideLeftRearPointEnd");

        // attach this gameObject as child of this transform 
        m_goSideLeftRearPointEnd.transform.parent = this.transform;

        // track position in left front from point at a set distance, according to the left front side position
        m_goSideLeftRearPointEnd.transform.position = m_vSideLeftRearPos + transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceSideDistance);

        // adjust rotation equal to that of this object
        m_goSideLeftRearPointEnd.transform.rotation = transform.rotation;


        // Create Right Front Left Right Side end position
        m_vSideRightFrontPos = this.transform.position + this.transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideOffset);
        m_vSideRightFrontPos.y = m_tViewPoint.position.y;
        // Mirrors the left-front point on the right side.
        m_vSideRightFrontPos = m_vSideRightFrontPos + this.transform.TransformDirection(Vector3.forward * m_fObstacleAvoidanceSideFromMid);

        // create an epmty gameobject to store right rear and right rear side start position
        m_goSideRightFrontPoint = new GameObject("SideRightFrontPoint");

        // attach this gameObject as child of this transform 
        m_goSideRightFrontPoint.transform.parent = this.transform;

        // track position in left front from the car position
        m_goSideRightFrontPoint.transform.position = m_vSideRightFrontPos;

        // adjust rotation equal to that of this object
        m_goSideRightFrontPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store right rear and right rear side end position
        m_goSideRightFrontPointEnd = new GameObject("SideRightFrontPointEnd");

        // attach this gameObject as child of this transform 
        m_goSideRightFrontPointEnd.transform.parent = this.transform;

        // track position in left front from point at a set distance, according to the left front side position
        m_goSideRightFrontPointEnd.transform.position = m_vSideRightFrontPos + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideDistance);

        // adjust rotation equal to that of this object
        m_goSideRightFrontPointEnd.transform.rotation = transform.rotation;


        // Create Rear Right Rear Left Right Side end position
        m_vSideRightRearPos = this.transform.position + this.transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideOffset);
        m_vSideRightRearPos.y = m_tViewPoint.position.y;
        m_vSideRightRearPos = m_vSideRightRearPos + this.transform.TransformDirection(Vector3.back * m_fObstacleAvoidanceSideFromMid);

        // create an epmty gameobject to store left rear and right rear side start position
        m_goSideRightRearPoint = new GameObject("SideRightRearPoint");

        // attach this gameObject as child of this transform 
        m_goSideRightRearPoint.transform.parent = this.transform;

        // track position in left front from the car position
        m_goSideRightRearPoint.transform.position = m_vSideRightRearPos;

        // adjust rotation equal to that of this object
        m_goSideRightRearPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left front and right front side end position
        m_goSideRightRearPointEnd = new GameObject("SideRightRearPointEnd");

        // attach this gameObject as child of this transform 
        m_goSideRightRearPointEnd.transform.parent = this.transform;

        // track position in left front from point at a set distance, according to the left front side position
        m_goSideRightRearPointEnd.transform.position = m_vSideRightRearPos + transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceSideDistance);

        // adjust rotation equal to that of this object
        m_goSideRightRearPointEnd.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left wheel start position
        m_goLeftDirectionPoint = new GameObject("LeftDirectionPoint");

        // attach this gameObject as child of this transform 
        m_goLeftDirectionPoint.transform.parent = this.transform;

        // track position in right direction from the left wheel with reference to the forward view point end (with direction from left view point)
        m_goLeftDirectionPoint.transform.position = m_goLeftViewPointEnd.transform.position + m_goLeftViewPointEnd.transform.TransformDirection(Vector3.left * m_fObstacleAvoidanceWidth);

        // adjust rotation equal to that of this object
        m_goLeftDirectionPoint.transform.rotation = transform.rotation;

        // create an epmty gameobject to store left wheel start position
        m_goRightDirectionPoint = new GameObject("RightDirectionPoint");

        // attach this gameObject as child of this transform 
        m_goRightDirectionPoint.transform.parent = this.transform;

        // track position in right direction from the left wheel with reference to the forward view point end (with direction from left view point)
        m_goRightDirectionPoint.transform.position = m_goRightViewPointEnd.transform.position + m_goRightViewPointEnd.transform.TransformDirection(Vector3.right * m_fObstacleAvoidanceWidth);

        // adjust rotation equal to that of this object
        m_goRightDirectionPoint.transform.rotation = transform.rotation;

        //calaculate the left right distance length
        m_fLeftRightDistanceLength = Vector3.Distance(m_goRightViewPoint.transform.position, m_goRightDirectionPoint.transform.position);

        //Calculate teh left right side distance Length
        m_fLeftRightSideDistanceLength = Vector3.Distance(m_goCenterViewPoint.transform.position, m_goCenterViewPointEnd.transform.position);

        //Calculate the front distance length
        m_fFrontDistanceLength = Vector3.Distance(m_tViewPoint.position, m_goViewPointEnd.transform.position);
    }


    /// <summary>
    /// Casts nine line casts and turns the hit distances into a steer value. In every distance
    /// variable, 0 means that ray hit nothing.
    /// </summary>
    private float ObstacleAvoidanceSteering()
    {
        float tempSteer;
        bool isFrontContact = false;                // true if raycast hits in the front
        // Stays at 0 until some front ray hits. Once set, it holds the nearest hit across the
        // three front rays.
        float frontMinDistance = 0;                 // calculate the closest contact distance
        float tempFrontDistance = -1;               // store the shortest distance from the front

        // distance of contacts, the closer it is the higher the force, to steer the car away
        float leftDistance = 0;                     //Store shortest distance from left
        float rightDistance = 0;                    //Store shorest distance from right
        float leftContactSideDistance = 0;          //Store shortest distance from left side
        float rightContactSideDistance = 0;         //Store shortest distance from right side

        RaycastHit hitFront;
        // cast and find front ray from the view point,to find contacts
        if (Physics.Linecast(m_tViewPoint.position, m_goViewPointEnd.transform.position, out hitFront, m_VisibleLayer))
        {
            // found center contact
            Debug.Log("Casting Front Ray 1");
            // A centre hit sets both the minimum and the comparison distance.
            isFrontContact = true;
            // initialise the contact tempDistance variables
            tempFrontDistance = frontMinDistance = hitFront.distance;
        }

        RaycastHit hitLeftFront;
        // cast and find front ray from the left wheel view point,to find contacts
        if (Physics.Linecast(m_goLeftViewPoint.transform.position, m_goLeftViewPointEnd.transform.position, out hitLeftFront, m_VisibleLayer))
        {
            // found left contact
            Debug.Log("Casting Front Ray 2");
            isFrontContact = true;
            // initialise min distance and tempDistance, if not intialised or if this distance if lesse than already intialised values
            if (frontMinDistance == 0 || frontMinDistance > hitLeftFront.distance)
            {
                // The value 0 still means "not set yet", so the first hit always replaces it.
                frontMinDistance = hitLeftFront.distance;
            }

            // if centre contact is zero, also initiailse temp distance
            if (tempFrontDistance != -1 && tempFrontDistance < hitLeftFront.distance)
            {
                tempFrontDistance = hitLeftFront.distance;
            }
        }
        else
        {
            tempFrontDistance = -1;
        }


        RaycastHit hitRightFront;
        // cast and find front ray from the right wheel view point, to find contacts
        if (Physics.Linecast(m_goRightViewPoint.transform.position, m_goRightViewPointEnd.transform.position, out hitRightFront, m_VisibleLayer))
        {
            //found right contact
            Debug.Log("Casting Front Ray 3");
            isFrontContact = true;
            // initialise min distance and tempDistance, if not intialised or if this distance if lesse than already intialised values
            if (frontMinDistance == 0 || frontMinDistance > hitRightFront.distance)
            {
                frontMinDistance = hitRightFront.distance;
            }

            // if centre contact is zero, also initiailse temp distance
            if (tempFrontDistance != -1 && tempFrontDistance < hitRightFront.distance)
            {
                tempFrontDistance = hitRightFront.distance;
            }
        }
        else
        {
            tempFrontDistance = -1;
        }

        RaycastHit hitLeftDirection;
        // cast and find side left right ray from the left wheel, to find contacts
        if (Physics.Linecast(m_goLeftViewPoint.transform.position, m_goLeftDirectionPoint.transform.position, out hitLeftDirection, m_VisibleLayer))
        {
            //found left  contact
            Debug.Log("Casting Left-Right Ray 1");
            // This diagonal ray runs from the left wheel's view point to a spot 4 units to the
            // left of its far end.
            leftDistance = hitLeftDirection.distance;

        }

        RaycastHit hitRightDirection;
        // cast and find side right left ray, to find contacts
        if (Physics.Linecast(m_goRightViewPoint.transform.position, m_goRightDirectionPoint.transform.position, out hitRightDirection, m_VisibleLayer))
        {
            //found right contact
            Debug.Log("Casting Left-Right Ray 2");
            rightDistance = hitRightDirection.distance;
        }



        RaycastHit hitSideFrontLeft;
        // cast and find side ray, to find contacts
        if (Physics.Linecast(m_goSideLeftFrontPoint.transform.position, m_goSideLeftFrontPointEnd.transform.position, out hitSideFrontLeft, m_VisibleLayer))
        {
            //found contact
            Debug.Log("Casting Side Ray 1");
            leftContactSideDistance = hitSideFrontLeft.distance;
            // Because 0 means "no contact" in the steering test, a real hit at distance 0 is
            // raised to 0.1 so it still counts.
            if (leftContactSideDistance == 0)
                leftContactSideDistance = 0.1f;
        }

        RaycastHit hitSideRearLeft;
        // cast and find side ray, to find contacts
        if (Physics.Linecast(m_goSideLeftRearPoint.transform.position, m_goSideLeftRearPointEnd.transform.position, out hitSideRearLeft, m_VisibleLayer))
        {
            //found contact
            Debug.Log("Casting Side Ray 2");
            // Keeps the nearer of the front and rear side hits on this side.
            if (leftContactSideDistance == 0 || leftContactSideDistance > hitSideRearLeft.distance)
            {
                leftContactSideDistance = hitSideRearLeft.distance;
            }
            if (leftContactSideDistance == 0)
                leftContactSideDistance = 0.1f;
        }

        RaycastHit hitSideFrontRight;
        // cast and find side ray, to find contacts
        if (Physics.Linecast(m_goSideRightFrontPoint.transform.position, m_goSideRightFrontPointEnd.transform.position, out hitSideFrontRight, m_VisibleLayer))
        {
            //found contact
            Debug.Log("Casting Side Ray 3");
            rightContactSideDistance = hitSideFrontRight.distance;
            if (rightContactSideDistance == 0)
                rightContactSideDistance = 0.1f;
        }

        RaycastHit hitSideRearRight;
        // cast and find side ray, to find contacts
        if (Physics.Linecast(m_goSideRightRearPoint.transform.position, m_goSideRightRearPointEnd.transform.position, out hitSideRearRight, m_VisibleLayer))
        {
            //found contact
            Debug.Log("Casting Side Ray 4");
            // Keeps the nearer of the front and rear side hits on this side.
            if (rightContactSideDistance == 0 || rightContactSideDistance > hitSideRearRight.distance)
            {
                rightContactSideDistance = hitSideRearRight.distance;
            }
            if (rightContactSideDistance == 0)
                rightContactSideDistance = 0.1f;
        }



        // get the new steer value, anti the direction of obstcales
        tempSteer = GetAOSteeringInput(leftContactSideDistance, rightContactSideDistance, leftDistance, rightDistance, frontMinDistance, isFrontContact);
        // Logs on every call.
        Debug.Log("New Steering Input :::::::::::::: " + tempSteer);

        return tempSteer;	// return updated new steering angle and collider information
    }

    /// <summary>
    /// Zero in any distance argument means no hit on that ray. Each ratio below compares a hit
    /// distance with the full ray length, so a closer obstacle gives a smaller factor and a
    /// stronger steer.
    /// </summary>
    private float GetAOSteeringInput(float a_fLeftSideDistance, float a_fRightSideDistance, float a_fLeftDistance,
											float a_fRightDistance, float a_fFrontMinDistance, bool a_bFrontContact)
    {
        float newSteer = 0;
        // This is the same value TraverseToWayPoint computes for steering toward the waypoint.
        float steerInput = m_vRelativePositionFromWayPoint.x / m_vRelativePositionFromWayPoint.magnitude;// default steer input

        //variables for calculating diatnace percentage

        float leftFactor = 1; // Hold left factor dirance
        // A factor of 1 gives (1 - 1) = 0, so a ray with no hit adds no steering.
        float rightFactor = 1; // Hold right factor distance
        float leftSideFactor = 1; // HOld left side factor distance
        float rightSideFactor = 1; //Hold right side factor distance

        //calculate the steering input

        if ((a_fLeftSideDistance == 0 && a_fLeftDistance == 0 && a_fRightDistance > 0) ||
            (a_fRightDistance != 0 && a_fLeftDistance != 0 && (a_fLeftDistance > a_fRightDistance)) ||
            (a_fLeftDistance == 0 && a_fFrontMinDistance > 0) ||
            (a_fRightDistance < a_fLeftDistance && a_fFrontMinDistance > 0 && a_fRightDistance != 0) ||
            (!a_bFrontContact && a_fRightSideDistance > 0))
        {
            if (a_fFrontMinDistance > 0)
            {
                // When anything is hit in front, the waypoint steering is fully reversed.
                newSteer = -1 * steerInput;

            }
            else
            {
                if (a_fRightSideDistance > 0)
                {
                    // For example, a side hit at 1.5 on a 3-unit ray gives 0.5, so the steer
                    // becomes -0.5 times the waypoint steer.
                    rightSideFactor = a_fRightSideDistance / m_fLeftRightSideDistanceLength;
                }

                if (a_fRightDistance > 0)
                {
                    rightFactor = a_fRightDistance / m_fLeftRightDistanceLength;
                }

                // The smaller factor belongs to the nearer obstacle, so that obstacle decides the
                // steer.
                if (rightSideFactor < rightFactor)
                {
                    newSteer = -1f * steerInput * (1f - rightSideFactor);

                }
                else
                {
                    newSteer = -1f * steerInput * (1f - rightFactor);
                }


            }

        }



        // This block runs only when the right side is clear. When its test passes, it overwrites
        // whatever the first block set.
        if (a_fRightSideDistance == 0)
        {
            if ((a_fRightDistance == 0 && a_fLeftDistance > 0) ||
                (a_fRightDistance != 0 && a_fLeftDistance != 0 && (a_fRightDistance > a_fLeftDistance)) ||
                (a_fRightDistance == 0 && a_fFrontMinDistance > 0) ||
                (a_fLeftDistance < a_fRightDistance && a_fFrontMinDistance > 0 && a_fLeftDistance != 0) ||
                (!a_bFrontContact && a_fLeftSideDistance > 0))
            {
                if (a_fFrontMinDistance > 0)
                {
                    // With a front hit, the steer goes back to the plain waypoint steer, unscaled.
                    newSteer = steerInput;

                }
                else
                {
                    if (a_fLeftSideDistance > 0)
                    {
                        leftSideFactor = a_fLeftSideDistance / m_fLeftRightSideDistanceLength;
                    }

                    if (a_fLeftDistance > 0)
                    {
                        leftFactor = a_fLeftDistance / m_fLeftRightDistanceLength;
                    }

                    if (leftSideFactor < leftFactor)
                    {
                        newSteer = steerInput * (1f - leftSideFactor);

                    }
                    else
                    {
                        newSteer = steerInput * (1f - leftFactor);
                    }


                }


            }
        }

        // Returns 0 when neither test passes.
        return newSteer;
    }
}
