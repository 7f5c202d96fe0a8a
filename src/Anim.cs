using System.Collections.Generic;
using UnityEngine;

public class Anim
{
	public string _290;
	public int _18;
	public int _398;
	public int _399;
	public int _400;
	public int _401;
	public int _402;
	public PROFILE _403;
	public int _19;
	public AnimDir[] _404;
	public AnimDir _405;
	public List<Sprite> _391;

	/// <summary>
	/// An index of -1 means no direction. A direction counts only if it has frames.
	/// </summary>
	public bool __220(int index)
	{
		if (index == -1)
			return false;
		return _404[index].__224() > 0;
	}

	public int __221()
	{
		int num = 0;
		for (int index = 0; index < _404.Length; ++index) {
			if (__220(index))
				++num;
		}
		return num;
	}

	/// <summary>
	/// Collects directions turning downward from source to target on an eight-step ring. Both ends
	/// are included and empty directions are skipped. Example: positions 2 to 5 give 2, 1, 0, 7, 6,
	/// 5.
	/// </summary>
	public List<AnimDir> __222(int idSrc, int idTrg)
	{
		List<AnimDir> animDirList = new List<AnimDir>();
		int num1 = G.__94(idSrc);
		int num2 = G.__94(idTrg);
		for (int index1 = num2 <= num1 ? num2 : 0, index2 = num1; index2 >= index1; --index2) {
			int index3 = G.__93(index2);
			if (__220(index3))
				animDirList.Add(_404[index3]);
		}
		if (num2 > num1) {
			for (int index = 7; index >= num2; --index) {
				int index2 = G.__93(index);
				if (__220(index2))
					animDirList.Add(_404[index2]);
			}
		}
		return animDirList;
	}

	/// <summary>
	/// Same as __222 but turning upward. Example: positions 5 to 2 give 5, 6, 7, 0, 1, 2.
	/// </summary>
	public List<AnimDir> __223(int idSrc, int idTrg)
	{
		List<AnimDir> animDirList = new List<AnimDir>();
		int num1 = G.__94(idSrc);
		int num2 = G.__94(idTrg);
		for (int index1 = num2 >= num1 ? num2 : 7, index2 = num1; index2 <= index1; ++index2) {
			int index3 = G.__93(index2);
			if (__220(index3))
				animDirList.Add(_404[index3]);
		}
		if (num2 < num1) {
			for (int index = 0; index <= num2; ++index) {
				int index2 = G.__93(index);
				if (__220(index2))
					animDirList.Add(_404[index2]);
			}
		}
		return animDirList;
	}
}
