// Stands in for the Unity engine's Object: the base of the engine's assets, which Destroy ends.
namespace UnityEngine
{
	public class Object
	{
		private bool m_destroyed;

		public string name { get; set; }

		public static void Destroy(Object obj)
		{
			// As in the engine, destroying nothing is allowed and does nothing.
			if( (object)obj == null )
				return;
			obj.m_destroyed = true;
		}

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object x, Object y)
		{
			bool xIsNull = (object)x == null || x.m_destroyed;
			bool yIsNull = (object)y == null || y.m_destroyed;
			if( xIsNull || yIsNull )
				return xIsNull && yIsNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			Object obj = other as Object;
			if( (object)obj == null && other != null )
				return false;
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
