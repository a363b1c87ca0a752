// Stand-in for Unity's renderers and MeshFilter: visibility flag and materials, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Shared = new Material[0];
		bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// Only the enabled flag and the active state count here; Unity's isVisible is true only
		/// while some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public bool castShadows = true;
		public bool receiveShadows = true;

		public Material sharedMaterial
		{
			get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set { SetFirst(value); m_Instanced = false; }
		}

		// As Unity: the first read makes a copy of the shared material for this renderer only.
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					Material src = sharedMaterial;
					Material inst = src != null ? new Material(src) : new Material();
					inst.name = (src != null ? src.name : "Default-Diffuse") + " (Instance)";
					SetFirst(inst);
					for (int i = 1; i < m_Shared.Length; i++)
						if (m_Shared[i] != null) m_Shared[i] = new Material(m_Shared[i]);
					m_Instanced = true;
				}
				return m_Shared[0];
			}
			set { SetFirst(value); m_Instanced = true; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Shared.Clone(); }
			set { m_Shared = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		public Material[] materials
		{
			get
			{
				if (m_Shared.Length > 0 && !m_Instanced) { Material first = material; }
				return (Material[])m_Shared.Clone();
			}
			set { m_Shared = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = true; }
		}

		void SetFirst(Material m)
		{
			if (m_Shared.Length == 0) m_Shared = new Material[1];
			m_Shared[0] = m;
		}

		// World box of the mesh (MeshFilter) under this transform's position and scale; a point without a mesh.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				MeshFilter mf = GetComponent<MeshFilter>();
				Mesh mesh = mf != null ? mf.sharedMesh : null;
				if (t == null) return new Bounds();
				if (mesh == null) return new Bounds(t.position, Vector3.zero);
				Bounds local = mesh.bounds;
				Vector3 s = t.lossyScale;
				// The size is scaled but not rotated, so a turned object keeps its unrotated
				// extents; Unity's bounds encloses the rotated box.
				return new Bounds(t.TransformPoint(local.center), new Vector3(Mathf.Abs(local.size.x * s.x), Mathf.Abs(local.size.y * s.y), Mathf.Abs(local.size.z * s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
	}

	public class ParticleRenderer : Renderer
	{
		public float maxParticleSize = 0.25f;
		public float lengthScale = 2f;
		public float velocityScale;
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

		// As Unity: the first read copies the shared mesh (or makes an empty one) for this filter only.
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced)
				{
					Mesh copy = new Mesh();
					if (m_Mesh != null)
					{
						copy.name = m_Mesh.name + " Instance";
						// Only these five arrays are copied; Unity's copy keeps all of the mesh's
						// data.
						copy.vertices = m_Mesh.vertices;
						copy.normals = m_Mesh.normals;
						copy.uv = m_Mesh.uv;
						copy.colors = m_Mesh.colors;
						copy.triangles = m_Mesh.triangles;
					}
					m_Mesh = copy;
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}
}
