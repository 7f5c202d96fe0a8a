using System.Collections.Generic;

/// <summary>
/// A 16-pixel cell of an object's walk sheet, column m_column and row m_row, with what the data gives
/// it (Game.LoadScene): flags, speeds, bridges, edges and the actions done from it.
/// </summary>
public class SceneCell
{
	public SceneObj m_sceneObj;
	public string m_name;
	public int m_column;
	public int m_row;
	public bool m_isArea;
	public bool m_isWalkable;
	public List<int> m_bridgeCells;
	public string m_walkAnim;
	public bool[] m_allowedDirs = new bool[8];
	public string m_flag;
	public float m_speedScaleX;
	public float m_speedScaleY;
	public string m_objUid;
	public int m_objBoxId;
	public string m_objAnim;
	public int m_objDir;
	public string m_labelName;
	public int m_labelBoxId;
	public string m_labelAnim;
	public int m_labelDir;
	public string m_doorName;
	public int m_doorBoxId;
	public string m_doorAnim;
	public int m_doorDir;
	public string m_useObjCursorUid;
	public string m_useObjUid;
	public int m_useObjBoxId;
	public string m_useObjAnim;
	public int m_useObjDir;
	public string m_useLabelCursorUid;
	public string m_useLabelName;
	public int m_useLabelBoxId;
	public string m_useLabelAnim;
	public int m_useLabelDir;

	// The centre x in pixels.
	public int GetPixelX( )
	{
		return m_column * 16 + 8;
	}

	// The centre y in pixels.
	public int GetPixelY( )
	{
		return m_row * 16 + 8;
	}
}
