using System.IO;
using UnityEngine;

/// <summary>
/// Game item. Sprite, animation and mask loading only happens when _372 is null, and __53 does
/// nothing while _396 is set.
/// </summary>
public class Obj
{
	public string _1;
	public string _371;
	public Obj _372;
	public int _373;
	public int _374;
	public int _375;
	public int _376;
	public int _377;
	public int _378;
	public bool _379;
	public float _380 = 0.02f;
	public int _381 = 8;
	public bool _382;
	public float _383 = 0.1f;
	public bool _384;
	public Color _385;
	public Term _386;
	public bool _387;
	public bool _388;
	public Sprite _389;
	public Sprite _390;
	public Sprite[] _391;
	public Anim[] _392;
	public SubObj[] _393;
	public UserEvent[] _394;
	public bool _395;
	public bool _396;

	/// <summary>
	/// Resets to the start-of-game state. A null next scene makes __54 unload everything.
	/// </summary>
	public void __30()
	{
		__54(null, null);
		_386.m_sub = 0;
		_396 = false;
	}

	/// <summary>
	/// The write order must match the read order in __32.
	/// </summary>
	public void __31(Stream stream)
	{
		G.WriteByte(stream, _386.m_sub);
		G.WriteBool(stream, _396);
	}

	public void __32(Asset asset)
	{
		_386.m_sub = asset.ReadByte();
		_396 = asset.ReadBool();
	}

	/// <summary>
	/// The first call loads shared sprites, sprites tied to this scene, and the frame masks. Later
	/// calls, with _395 still true, only add sprites tied to the new scene.
	/// </summary>
	public void __53(Asset asset, Scene scene)
	{
		if (_396)
			return;
		if (_395) {
			if (_372 == null) {
				for (int index = 0; index < _391.Length; index++) {
					if ((_391[index] != null) && (_391[index].m_packGroup == PACKGROUP.SCN) && (_391[index].m_sceneUid == scene.m_uid)) {
						_391[index].LoadContent(asset);
					}
				}
			}
		} else {
			if (_372 == null) {
				for (int index = 0; index < _391.Length; ++index) {
					if ((_391[index] != null) && ((_391[index].m_packGroup == PACKGROUP.NONE) || ((_391[index].m_packGroup == PACKGROUP.SCN) && (_391[index].m_sceneUid == scene.m_uid))))
						_391[index].LoadContent(asset);
				}
			}
			if (_372 == null) {
				for (int index = 0; index < _392.Length; ++index) {
					for (int index2 = 0; index2 < _392[index].m_dirs.Length; ++index2) {
						for (int index3 = 0; index3 < _392[index].m_dirs[index2].GetFrameCount(); ++index3) {
							if ((_392[index].m_dirs[index2].m_frames[index3].m_mask != null) && (!_392[index].m_dirs[index2].m_frames[index3].m_isMaskShared))
								_392[index].m_dirs[index2].m_frames[index3].m_mask.LoadContent(asset);
						}
					}
				}
			}
			_395 = true;
		}
	}

	/// <summary>
	/// If the next scene still holds this object, only sprites tied to the leaving scene are
	/// dropped. _395 stays true, so the next __53 skips shared data.
	/// </summary>
	public void __54(Scene scene, Scene nextScene)
	{
		if (!_396 && (nextScene != null) && (nextScene.FindSceneObj(this) != null)) {
			if (_372 == null) {
				for (int index = 0; index < _391.Length; index++) {
					if ((_391[index] != null) && (_391[index].m_packGroup == PACKGROUP.SCN) && (_391[index].m_sceneUid == scene.m_uid)) {
						_391[index].UnloadContent();
					}
				}
			}
			return;
		}
		if (_372 == null) {
			for (int index = 0; index < _391.Length; index++) {
				if (_391[index] != null)
					_391[index].UnloadContent();
			}
		}
		if (_372 == null) {
			for (int index = 0; index < _392.Length; index++) {
				for (int index2 = 0; index2 < _392[index].m_dirs.Length; ++index2) {
					for (int index3 = 0; index3 < _392[index].m_dirs[index2].GetFrameCount(); ++index3) {
						if ((_392[index].m_dirs[index2].m_frames[index3].m_mask != null) && (!_392[index].m_dirs[index2].m_frames[index3].m_isMaskShared))
							_392[index].m_dirs[index2].m_frames[index3].m_mask.UnloadContent();
					}
				}
			}
		}
		_395 = false;
	}

	/// <summary>
	/// Returns the first sub-object whose name matches by G.Compare. An empty name returns null.
	/// </summary>
	public SubObj __217(string name)
	{
		if (name == string.Empty)
			return null;
		for (int index = 0; index < _393.Length; index++) {
			if (G.Compare(_393[index].m_name, name) == 0)
				return _393[index];
		}
		return null;
	}

	public Anim __218(string name)
	{
		if (name == string.Empty)
			return null;
		for (int index = 0; index < _392.Length; index++) {
			if (G.Compare(_392[index].m_name, name) == 0)
				return _392[index];
		}
		return null;
	}

	/// <summary>
	/// Finds the owner by scanning every player's inventory. Returns null if no inventory holds
	/// this object.
	/// </summary>
	public Player __166()
	{
		for (int index1 = 0; index1 < G.Game.m_players.Length; index1++) {
			for (int index2 = 0; index2 < G.Game.m_players[index1]._54.Count; index2++) {
				if (G.Game.m_players[index1]._54[index2] == this)
					return G.Game.m_players[index1];
			}
		}
		return null;
	}

	/// <summary>
	/// Every matching event fires, not just the first. Wildcards are tried only when no exact match
	/// fired and alreadyFound is false: first param1 with "*", then "*" with "*".
	/// </summary>
	public bool __219(int type, string param1, string param2, bool alreadyFound = false, bool twice = false)
	{
		bool found = false;

		for (int index = 0; index < _394.Length; index++) {
			if ((_394[index].m_type == type) && (_394[index].m_param1 == param1) && (_394[index].m_param2 == param2)) {
				found = true;
				_394[index].m_script.__323();
			}
		}
		// For type 5 with twice set, the pair also matches in reversed order.
		if (twice && (type == 5)) {
			for (int index = 0; index < _394.Length; index++) {
				if ((_394[index].m_type == type) && (_394[index].m_param1 == param2) && (_394[index].m_param2 == param1)) {
					found = true;
					_394[index].m_script.__323();
				}
			}
		}
		if (!found && !alreadyFound) {
			for (int index = 0; index < _394.Length; index++) {
				if ((_394[index].m_type == type) && (_394[index].m_param1 == param1) && (_394[index].m_param2 == "*")) {
					found = true;
					_394[index].m_script.__323();
				}
			}
			if (!found) {
				for (int index = 0; index < _394.Length; index++) {
					if ((_394[index].m_type == type) && (_394[index].m_param1 == "*") && (_394[index].m_param2 == "*")) {
						found = true;
						_394[index].m_script.__323();
					}
				}
			}
		}
		return found;
	}
}
