using UnityEngine;

/// <summary>
/// Merges the car's body meshes into one mesh on this object, drawn with one material.
/// </summary>
public class MeshCombine : MonoBehaviour {
	public MeshFilter[] meshFilters;
	public Material material;

	/// <summary>
	/// The source meshes lose their filters and renderers; their objects stay.
	/// </summary>
	public void CombineMeshesDistructive() {
		MeshFilter target = GetComponent<MeshFilter>();
		if (target == null)
			target = gameObject.AddComponent<MeshFilter>();
		MeshRenderer targetRenderer = GetComponent<MeshRenderer>();
		if (targetRenderer == null)
			targetRenderer = gameObject.AddComponent<MeshRenderer>();

		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		for (int i = 0; i < meshFilters.Length; i++) {
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
		}
		Mesh combined = new Mesh();
		combined.name = "CombinedBody";
		combined.CombineMeshes(combine);

		for (int i = 0; i < meshFilters.Length; i++) {
			if (meshFilters[i] == target)
				continue;
			Destroy(meshFilters[i].GetComponent<MeshRenderer>());
			Destroy(meshFilters[i]);
		}
		target.mesh = combined;
		targetRenderer.material = material;
	}
}
