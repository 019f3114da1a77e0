/*
 * Each LateUpdate writes vertOblique into row 1, column 2 of the main camera's projection matrix,
 * shearing it vertically.
 */
using UnityEngine;

public class ModifyCameraProjection : MonoBehaviour {
	public float vertOblique;
	
	[ExecuteInEditMode]
	private void LateUpdate () {
		Matrix4x4 m = Camera.main.projectionMatrix;
		m[1,2] = vertOblique;
		Camera.main.projectionMatrix = m;
	}
}
