// Stands in for the Unity engine's TextAsset: a text or bytes file loaded by Resources.Load.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private byte[] m_bytes;

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		// The bytes read as UTF-8; a byte order mark is dropped.
		public string text
		{
			get
			{
				using( StreamReader reader = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true) )
				{
					return reader.ReadToEnd();
				}
			}
		}
	}
}
