// Stands in for the Unity engine's Mesh: it keeps the geometry it is given (copies, as the engine
// does) and works out normals and bounds from it.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private int[] m_triangles = new int[0];
		private Vector3[] m_normals = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_triangles.Clone(); }
			set { m_triangles = (int[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_normals.Clone(); }
		}

		public Bounds bounds { get; private set; }

		// Set by MarkDynamic: the engine's hint that the mesh is refilled often.
		internal bool isDynamic { get; private set; }

		public void MarkDynamic()
		{
			isDynamic = true;
		}

		public void Clear(bool keepVertexLayout)
		{
			m_vertices = new Vector3[0];
			m_uv = new Vector2[0];
			m_triangles = new int[0];
			m_normals = new Vector3[0];
			bounds = new Bounds();
		}

		// Each vertex gets the normalized sum of the faces that use it.
		public void RecalculateNormals()
		{
			m_normals = new Vector3[m_vertices.Length];
			for( int i = 0; i + 2 < m_triangles.Length; i += 3 )
			{
				Vector3 a = m_vertices[m_triangles[i]];
				Vector3 b = m_vertices[m_triangles[i + 1]];
				Vector3 c = m_vertices[m_triangles[i + 2]];
				float ux = b.x - a.x;
				float uy = b.y - a.y;
				float uz = b.z - a.z;
				float vx = c.x - a.x;
				float vy = c.y - a.y;
				float vz = c.z - a.z;
				Vector3 face = new Vector3(uy * vz - uz * vy, uz * vx - ux * vz, ux * vy - uy * vx);
				for( int k = 0; k < 3; k ++ )
				{
					int v = m_triangles[i + k];
					m_normals[v].x += face.x;
					m_normals[v].y += face.y;
					m_normals[v].z += face.z;
				}
			}
			for( int v = 0; v < m_normals.Length; v ++ )
			{
				float length = (float)Math.Sqrt(m_normals[v].x * m_normals[v].x + m_normals[v].y * m_normals[v].y + m_normals[v].z * m_normals[v].z);
				if( length > 0f )
					m_normals[v] = new Vector3(m_normals[v].x / length, m_normals[v].y / length, m_normals[v].z / length);
			}
		}

		// The smallest box around the vertices.
		public void RecalculateBounds()
		{
			if( m_vertices.Length == 0 )
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = m_vertices[0];
			Vector3 max = m_vertices[0];
			for( int i = 1; i < m_vertices.Length; i ++ )
			{
				min = new Vector3(Math.Min(min.x, m_vertices[i].x), Math.Min(min.y, m_vertices[i].y), Math.Min(min.z, m_vertices[i].z));
				max = new Vector3(Math.Max(max.x, m_vertices[i].x), Math.Max(max.y, m_vertices[i].y), Math.Max(max.z, m_vertices[i].z));
			}
			bounds = new Bounds(new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, (min.z + max.z) / 2f), new Vector3(max.x - min.x, max.y - min.y, max.z - min.z));
		}
	}
}
