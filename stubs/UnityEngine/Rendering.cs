// Stand-in for Unity's rendering API (materials, shaders, meshes, renderers, cameras, particles, quality settings): keeps what scripts set, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static int globalMaximumLOD = int.MaxValue;

		/// <summary>Every shader name exists here; one Shader object per name.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s) || s == null) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		/// <summary>The name and the colours set, so a host can read them back.</summary>
		public override string ToString()
		{
			string s = name;
			foreach (KeyValuePair<string, Color> c in colors) s += " " + c.Key + "=" + (Color32)c.Value;
			return s;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone() };
		}

		/// <summary>Appends every instance's vertices (moved by its matrix when useMatrices) and re-based triangles.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				int offset = v.Count;
				for (int i = 0; i < m.vertices.Length; i++)
				{
					v.Add(useMatrices ? ci.transform.MultiplyPoint(m.vertices[i]) : m.vertices[i]);
					Vector3 nv = i < m.normals.Length ? m.normals[i] : Vector3.zero;
					n.Add(useMatrices ? ci.transform.MultiplyVector(nv).normalized : nv);
					u.Add(i < m.uv.Length ? m.uv[i] : Vector2.zero);
				}
				foreach (int index in m.triangles) t.Add(index + offset);
			}
			vertices = v.ToArray(); normals = n.ToArray(); uv = u.ToArray(); triangles = t.ToArray();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool ownMesh;

		/// <summary>Like the engine: the first read gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (!ownMesh) { sharedMesh = sharedMesh != null ? sharedMesh.Copy() : new Mesh(); ownMesh = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; ownMesh = true; }
		}
	}

	public class Renderer : Component
	{
		public bool useLightProbes;
		public Material[] sharedMaterials = new Material[0];
		bool ownMaterials;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; else sharedMaterials = (Material[])sharedMaterials.Clone(); sharedMaterials[0] = value; }
		}

		/// <summary>Like the engine: the first read gives this renderer its own copies of the shared materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!ownMaterials)
				{
					Material[] own = new Material[sharedMaterials.Length];
					for (int i = 0; i < own.Length; i++)
						if (sharedMaterials[i] != null) own[i] = new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)" };
					sharedMaterials = own;
					ownMaterials = true;
				}
				return sharedMaterials;
			}
			set { sharedMaterials = value; ownMaterials = true; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; ownMaterials = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public RenderTexture targetTexture;
		float fixedAspect;
		bool customProjection;
		Matrix4x4 projection;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled) list.Add(c);
				}
				return list.ToArray();
			}
		}

		/// <summary>Width over height: the screen's unless set.</summary>
		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : (Screen.height > 0 ? (float)Screen.width / Screen.height : 1f); }
			set { fixedAspect = value; }
		}

		/// <summary>Built from fov (or size), aspect and clip planes until a script sets its own.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection) return projection;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				Matrix4x4 m = Matrix4x4.identity;
				m[0, 0] = 1f / (orthographicSize * aspect);
				m[1, 1] = 1f / orthographicSize;
				m[2, 2] = -2f / (farClipPlane - nearClipPlane);
				m[2, 3] = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
				return m;
			}
			set { projection = value; customProjection = true; }
		}

		public void Render() { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
	}

	public class QualitySettings : Object
	{
		public static int antiAliasing;
		static int level = 5;

		public static void DecreaseLevel(bool applyExpensiveChanges) { if (level > 0) level--; }
	}

	public class RenderSettings : Object
	{
		public static bool fog;
	}
}
