// Stands in for the UV projection script: projects through a camera onto the meshes of one layer and records each projection.
using System.Collections.Generic;
using UnityEngine;

public class ProjectUV : MonoBehaviour
{
	public enum mapping_list { mesh }

	public Camera camera_projection;
	public mapping_list mapping;
	public int layerFilter;

	// What the last Project() did: the camera's name and view, and the meshes it reached.
	public int projectionCount;
	public string lastCameraName;
	public float lastOrthographicSize;
	public float lastAspect;
	public List<MeshFilter> projectedMeshes = new List<MeshFilter>();

	public void Project()
	{
		projectionCount++;
		lastCameraName = camera_projection ? camera_projection.name : null;
		lastOrthographicSize = camera_projection ? camera_projection.orthographicSize : 0f;
		lastAspect = camera_projection ? camera_projection.aspect : 0f;
		projectedMeshes.Clear();
		foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
			if (filter.gameObject.layer == layerFilter) projectedMeshes.Add(filter);
	}
}
