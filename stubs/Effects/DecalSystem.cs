// Stands in for the decal system (DS_Decals, DS_DecalProjector, Edelweiss.DecalSystem): keeps the projectors and meshes it is handed.
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_Decals : MonoBehaviour
{
	public UVRectangle[] CurrentUvRectangles = new UVRectangle[1];
	public DecalsMesh decalsMesh;       // the last mesh pushed here
	public int updateCount;

	public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
	{
		this.decalsMesh = decalsMesh;
		updateCount++;
	}
}

public class DS_DecalProjector : MonoBehaviour
{
}

namespace Edelweiss.DecalSystem
{
	public struct UVRectangle
	{
	}

	public class WrappedDecalProjector
	{
		public DS_DecalProjector projector;
		public List<Mesh> meshes = new List<Mesh>();    // meshes added while this projector was active
		public bool isCut, isOffset;

		public WrappedDecalProjector(DS_DecalProjector projector)
		{
			this.projector = projector;
		}
	}

	public class DecalsMesh
	{
		public DS_Decals decals;
		public List<WrappedDecalProjector> projectors = new List<WrappedDecalProjector>();

		public DecalsMesh(DS_Decals decals)
		{
			this.decals = decals;
		}

		WrappedDecalProjector Active { get { return projectors.Count > 0 ? projectors[projectors.Count - 1] : null; } }

		public void AddProjector(WrappedDecalProjector projector)
		{
			projectors.Add(projector);
		}

		public void RemoveProjector(WrappedDecalProjector projector)
		{
			projectors.Remove(projector);
		}

		/// <summary>
		/// Here the mesh is only recorded on the last added projector, and nothing happens without
		/// one; the real decal system copies the mesh's triangles into the decals mesh geometry.
		/// </summary>
		public void Add(Mesh mesh, Matrix4x4 worldToMeshMatrix, Matrix4x4 meshToWorldMatrix)
		{
			if (Active != null) Active.meshes.Add(mesh);
		}

		public void OffsetActiveProjectorVertices()
		{
			if (Active != null) Active.isOffset = true;
		}

		internal void CutActive()
		{
			if (Active != null) Active.isCut = true;
		}
	}

	public class DecalsMeshCutter
	{
		public void CutDecalsPlanes(DecalsMesh decalsMesh)
		{
			decalsMesh.CutActive();
		}
	}
}
