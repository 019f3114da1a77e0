/*
 * Marks one node of a traffic waypoint graph. On Awake, a node flagged as start or end stores
 * itself in a shared static field, then caches the offset to its first adjacent node and turns to
 * face it. Only the first adjacent entry sets direction, while the editor gizmo draws a line to
 * every entry.
 */
using UnityEngine;

[AddComponentMenu("GARTAREN/Traffic Way Point")]
[RequireComponent(typeof(SphereCollider))]
public class CWayPoint : MonoBehaviour
{
    public bool m_bIsStartWayPoint = false;
    public static CWayPoint m_vStartWaypoint;
    
    public bool m_bIsEndWayPoint = false;
    public static CWayPoint m_vEndWaypoint;
 
    public CWayPoint[] m_vAdjucentNodes;
    public Vector3 m_vVectorToNextNode;
    public bool m_bIsInRangeOfPlayer = false;

    public static CWayPoint m_lastSpawnPoint;
    void Awake()
    {
        // The start flag is checked first, so a node with both flags set registers only as start;
        // with several flagged nodes, the last one to wake holds the static field.
        if(m_bIsStartWayPoint == true)
        {
            m_vStartWaypoint = this;
        }
        else if (m_bIsEndWayPoint == true)
        {
            m_vEndWaypoint = this;
        }

        GetVectorToNextNode(this);
        LookAtNextNode();
    }
    void LookAtNextNode()
    {
        if (m_vAdjucentNodes.Length > 0 && m_vAdjucentNodes[0] != null)
        {
            this.transform.LookAt(GetNextNodeOnOptimalPath(this));
        }
    }
    public Vector3 GetNextNodeOnOptimalPath(CWayPoint a_CurrentNode)
    {
        return m_vAdjucentNodes[0].transform.position;
    }

    /// <summary>
    /// The result points from the next node back toward this one, e.g. this node at (0,0,0) and the
    /// next at (0,0,5) give (0,0,-5).
    /// </summary>
    public Vector3 GetVectorToNextNode(CWayPoint a_CurrentNode)
    {
        // If there is an adjucent node, subtract its position from this nodes own position
        if (m_vAdjucentNodes.Length > 0 && m_vAdjucentNodes[0] != null)
        {
            m_vVectorToNextNode = a_CurrentNode.transform.position - m_vAdjucentNodes[0].transform.position;
        }
        else // Else the node doesnt have any children, and will result in a zero vector
        {
            m_vVectorToNextNode = new Vector3 (0,0,0);
        }
        return m_vVectorToNextNode;
    }


    /// <summary>
    /// The result points from B toward A.
    /// </summary>
    public Vector3 GetVectorFromAtoB(CWayPoint a_A, CWayPoint a_B)
    {
        return a_A.transform.position - a_B.transform.position;
    }


    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.5f);
        if (m_vAdjucentNodes.Length != 0)
        {
            Gizmos.color = Color.cyan;
            for(int i = 0; i < m_vAdjucentNodes.Length; ++i)
            {
                Gizmos.DrawLine(transform.position, m_vAdjucentNodes[i].transform.position);
            }
        }
    }
}
