/*
 * Holds one animation's settings and its frame lists for each direction. For a turn, it builds the
 * ordered list of direction frame sets passed on a ring of positions 0 to 7. Directions that have
 * no frames are skipped.
 */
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

	public bool HasDir(int index)
	{
		// -1 means no direction. Any other index must be inside m_dirs, and a direction with zero
		// frames also counts as absent.
		if (index == -1)
			return false;
		return m_dirs[index].GetFrameCount() > 0;
	}

	public int CountDirs()
	{
		int count = 0;
		for (int index = 0; index < m_dirs.Length; ++index) {
			if (HasDir(index))
				++count;
		}
		return count;
	}

	public List<AnimDir> GetTurnClockwise(int idSrc, int idTrg)
	{
		List<AnimDir> animDirList = new List<AnimDir>();
		int sourcePosition = G.GetRingPosition(idSrc);
		int targetPosition = G.GetRingPosition(idTrg);
		// Walks positions downward from the source. If the target is not above the source, the
		// walk stops at the target; otherwise it runs to 0 and the loop below wraps from 7 down to
		// the target. Example: 2 to 5 visits 2, 1, 0, 7, 6, 5.
		for (int end = targetPosition <= sourcePosition ? targetPosition : 0, position = sourcePosition; position >= end; --position) {
			int dir = G.GetDirectionAtRing(position);
			if (HasDir(dir))
				animDirList.Add(m_dirs[dir]);
		}
		if (targetPosition > sourcePosition) {
			for (int position = 7; position >= targetPosition; --position) {
				int dir = G.GetDirectionAtRing(position);
				if (HasDir(dir))
					animDirList.Add(m_dirs[dir]);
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
		int sourcePosition = G.GetRingPosition(idSrc);
		int targetPosition = G.GetRingPosition(idTrg);
		for (int end = targetPosition >= sourcePosition ? targetPosition : 7, position = sourcePosition; position <= end; ++position) {
			int dir = G.GetDirectionAtRing(position);
			if (HasDir(dir))
				animDirList.Add(m_dirs[dir]);
		}
		if (targetPosition < sourcePosition) {
			for (int position = 0; position <= targetPosition; ++position) {
				int dir = G.GetDirectionAtRing(position);
				if (HasDir(dir))
					animDirList.Add(m_dirs[dir]);
			}
		}
		return animDirList;
	}
}
