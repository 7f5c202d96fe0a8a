// Stands in for the Unity engine's Mesh: it keeps the geometry it is given (copies, as the engine
// does); the renderer is not rebuilt.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private int[] m_triangles = new int[0];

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

		// The engine's hint that the mesh is refilled often.
		public void MarkDynamic()
		{
		}

		public void Clear(bool keepVertexLayout)
		{
			m_vertices = new Vector3[0];
			m_uv = new Vector2[0];
			m_triangles = new int[0];
		}

		// Normals and bounds are the renderer's: nothing here draws.
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}
	}
}
