/*
 * A component holding one public integer, uniqueID, default 0.
 */
using UnityEngine;

public class CarUniqueID : MonoBehaviour {
	public int uniqueID;
}
