using System.Collections.Generic;
using UnityEngine;

public class Anim
{
	public string m_name;
	public int m_frameRate;
	public int m_triggerFrame;
	public int m_repeatCount;
	public int m_loopStart;
	public int m_loopEnd;
	public int m_loopRepeatCount;
	public PROFILE m_profile;
	public int m_maxFrameCount;
	public AnimDir[] m_dirs;
	public AnimDir m_defaultDir;
	public List<Sprite> m_sprites;

	/// <summary>
	/// An index of -1 means no direction. A direction counts only if it has frames.
	/// </summary>
	public bool HasDir(int index)
	{
		if (index == -1)
			return false;
		return m_dirs[index].GetFrameCount() > 0;
	}

	public int CountDirs()
	{
		int num = 0;
		for (int index = 0; index < m_dirs.Length; ++index) {
			if (HasDir(index))
				++num;
		}
		return num;
	}

	/// <summary>
	/// Collects directions turning downward from source to target on an eight-step ring. Both ends
	/// are included and empty directions are skipped. Example: positions 2 to 5 give 2, 1, 0, 7, 6,
	/// 5.
	/// </summary>
	public List<AnimDir> GetTurnClockwise(int idSrc, int idTrg)
	{
		List<AnimDir> animDirList = new List<AnimDir>();
		int num1 = G.GetRingPosition(idSrc);
		int num2 = G.GetRingPosition(idTrg);
		for (int index1 = num2 <= num1 ? num2 : 0, index2 = num1; index2 >= index1; --index2) {
			int index3 = G.GetDirectionAtRing(index2);
			if (HasDir(index3))
				animDirList.Add(m_dirs[index3]);
		}
		if (num2 > num1) {
			for (int index = 7; index >= num2; --index) {
				int index2 = G.GetDirectionAtRing(index);
				if (HasDir(index2))
					animDirList.Add(m_dirs[index2]);
			}
		}
		return animDirList;
	}

	/// <summary>
	/// Same as GetTurnClockwise but turning upward. Example: positions 5 to 2 give 5, 6, 7, 0, 1, 2.
	/// </summary>
	public List<AnimDir> GetTurnCounterClockwise(int idSrc, int idTrg)
	{
		List<AnimDir> animDirList = new List<AnimDir>();
		int num1 = G.GetRingPosition(idSrc);
		int num2 = G.GetRingPosition(idTrg);
		for (int index1 = num2 >= num1 ? num2 : 7, index2 = num1; index2 <= index1; ++index2) {
			int index3 = G.GetDirectionAtRing(index2);
			if (HasDir(index3))
				animDirList.Add(m_dirs[index3]);
		}
		if (num2 < num1) {
			for (int index = 0; index <= num2; ++index) {
				int index2 = G.GetDirectionAtRing(index);
				if (HasDir(index2))
					animDirList.Add(m_dirs[index2]);
			}
		}
		return animDirList;
	}
}
