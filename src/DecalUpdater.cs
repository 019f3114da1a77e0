/*
 * Projects decals from child projectors onto a fixed set of meshes and pushes the result to the
 * DS_Decals component on this object. OnEnable creates the decals mesh and cutter and caches the
 * child projectors. UpdateProjector drops any earlier wrapped copy of a projector, wraps it again,
 * adds every affected mesh, cuts and offsets the geometry, and then refreshes DS_Decals. Two lists
 * pair each source projector with its wrapped copy by index, so both lists are always changed
 * together.
 */
using UnityEngine;

using System.Collections.Generic;

public class DecalUpdater : MonoBehaviour
{
	DS_Decals m_Decals;
	int m_UVRectangleIndex = 0;

	Edelweiss.DecalSystem.DecalsMesh m_DecalsMesh;
	Edelweiss.DecalSystem.DecalsMeshCutter m_DecalsMeshCutter;

	public MeshFilter[] m_AffectedMeshFilters;

	List<MeshFilter> affectedMeshfilters;

	/// <summary>
	/// Entry i here is the wrapped copy of entry i in m_UsedDecalProjectors.
	/// </summary>
	List<Edelweiss.DecalSystem.WrappedDecalProjector> m_UsedWrappedDecalProjectors = new List<Edelweiss.DecalSystem.WrappedDecalProjector>();
	List<DS_DecalProjector> m_UsedDecalProjectors = new List<DS_DecalProjector>();

	DS_DecalProjector[] l_DecalProjectors;

	void OnEnable()
	{
		m_Decals = GetComponent<DS_Decals>();
		m_DecalsMesh = new Edelweiss.DecalSystem.DecalsMesh(m_Decals);
		m_DecalsMeshCutter = new Edelweiss.DecalSystem.DecalsMeshCutter();

		// The projector list is captured once per enable, so children added later are not covered
		// by UpdateProjectors.
		l_DecalProjectors = GetComponentsInChildren<DS_DecalProjector>();
	}

	public void UpdateProjectors()
	{
		for (int i=0;i<l_DecalProjectors.Length;i++)
		{
			UpdateProjector(l_DecalProjectors[i]);
		}
	}



	/// <summary>
	/// Wraps back to 0 once the index reaches the count of UV rectangles; with 4 rectangles, for
	/// example, it steps 3 to 0.
	/// </summary>
	void NextUVRectangleIndex()
	{
		m_UVRectangleIndex++;
		if (m_UVRectangleIndex >= m_Decals.CurrentUvRectangles.Length)
			m_UVRectangleIndex = 0;
		
		m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
	}

	public void RemoveProjector(DS_DecalProjector a_Projector)
	{
		RemoveProjectorInternal(a_Projector);
		m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
	}

	/// <summary>
	/// The index is looked up once and the same slot is removed from both lists, which keeps the
	/// pairing aligned.
	/// </summary>
	void RemoveProjectorInternal(DS_DecalProjector a_Projector)
	{
		//Remove Projector if already added
		if (m_UsedDecalProjectors.Contains(a_Projector))
		{
			int l_Index = m_UsedDecalProjectors.IndexOf(a_Projector);
			Edelweiss.DecalSystem.WrappedDecalProjector l_DecalProjector = m_UsedWrappedDecalProjectors[l_Index];
			
			m_DecalsMesh.RemoveProjector(l_DecalProjector);
			
			m_UsedDecalProjectors.RemoveAt(l_Index);
			m_UsedWrappedDecalProjectors.RemoveAt(l_Index);
		}
	}

	/// <summary>
	/// Because removal comes first, calling this twice for one projector leaves a single entry, not
	/// a duplicate.
	/// </summary>
	public void UpdateProjector(DS_DecalProjector a_Projector)
	{
		//Remove if already added
		RemoveProjectorInternal (a_Projector);
		
		//Create new projector
		Edelweiss.DecalSystem.WrappedDecalProjector l_DecalProjector = new Edelweiss.DecalSystem.WrappedDecalProjector(a_Projector);
		m_UsedDecalProjectors.Add(a_Projector);
		m_UsedWrappedDecalProjectors.Add(l_DecalProjector);
		
		m_DecalsMesh.AddProjector(l_DecalProjector);
		
		for (int i=0;i<m_AffectedMeshFilters.Length;i++)
		{
			MeshFilter l_MeshFilter = m_AffectedMeshFilters[i];
			// Each mesh is added with both of its transform matrices, so world-space projectors
			// can be matched against local-space vertices.
			Mesh l_Mesh = l_MeshFilter.sharedMesh;
			Transform l_Transform = l_MeshFilter.transform;
			
			Matrix4x4 l_WorldToLocal = l_Transform.worldToLocalMatrix;
			Matrix4x4 l_LocalToWorld = l_Transform.localToWorldMatrix;

			m_DecalsMesh.Add(l_Mesh, l_WorldToLocal, l_LocalToWorld);
		}

		// Cutting runs only after every affected mesh has been added for the new projector.
		m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);

		m_DecalsMesh.OffsetActiveProjectorVertices();
		m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
	}
      

}
