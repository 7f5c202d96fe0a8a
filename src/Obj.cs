/*
 * Represents a game item with its box, motion and trail settings, title, sprites, animations,
 * sub-parts and scripted events. Only the title's m_sub and m_isKilled are saved and restored, and
 * Reset sets them back to 0 and false after unloading content. LoadContent and UnloadContent move
 * sprites and unshared frame masks into and out of memory around scene changes. m_isLoaded tells a
 * first full load apart from an object carried into the next scene. Name lookups and FireEvent tie
 * the item to scripts.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Game item. Sprite, animation and mask loading only happens when m_library is null, and LoadContent does
/// nothing while m_isKilled is set.
/// </summary>
public class Obj
{
	public string m_uid;
	public string m_libraryUid;
	public Obj m_library;
	public int m_boxX;
	public int m_boxY;
	public int m_boxWidth;
	public int m_boxHeight;
	public int m_speedX;
	public int m_speedY;
	public bool m_hasTrail;
	public float m_trailInterval = 0.02f;
	public int m_trailLength = 8;
	public bool m_turnsBeforeWalking;
	public float m_turnStepDuration = 0.1f;
	public bool m_isHidden;
	public Color m_textColor;
	public Term m_title;
	public bool m_unusedFlag1;
	public bool m_unusedFlag2;
	public Sprite m_icon;
	public Sprite m_hoverIcon;
	public Sprite[] m_sprites;
	public Anim[] m_anims;
	public SubObj[] m_subObjs;
	public UserEvent[] m_events;
	public bool m_isLoaded;
	public bool m_isKilled;

	/// <summary>
	/// Resets to the start-of-game state. A null next scene makes UnloadContent unload everything.
	/// </summary>
	public void Reset()
	{
		UnloadContent(null, null);
		m_title.m_sub = 0;
		m_isKilled = false;
	}

	/// <summary>
	/// The write order must match the read order in Restore.
	/// </summary>
	public void Save(Stream stream)
	{
		G.WriteByte(stream, m_title.m_sub);
		G.WriteBool(stream, m_isKilled);
	}

	public void Restore(Asset asset)
	{
		m_title.m_sub = asset.ReadByte();
		m_isKilled = asset.ReadBool();
	}

	/// <summary>
	/// The first call loads shared sprites, sprites tied to this scene, and the frame masks. Later
	/// calls, with m_isLoaded still true, only add sprites tied to the new scene.
	/// </summary>
	public void LoadContent(Asset asset, Scene scene)
	{
		if (m_isKilled)
			return;
		if (m_isLoaded) {
			if (m_library == null) {
				for (int index = 0; index < m_sprites.Length; index++) {
					if ((m_sprites[index] != null) && (m_sprites[index].m_packGroup == PACKGROUP.SCN) && (m_sprites[index].m_sceneUid == scene.m_uid)) {
						m_sprites[index].LoadContent(asset);
					}
				}
			}
		} else {
			if (m_library == null) {
				for (int index = 0; index < m_sprites.Length; ++index) {
					// Only sprites with no pack group, or SCN sprites of this scene, are loaded;
					// sprites of any other pack group are left alone.
					if ((m_sprites[index] != null) && ((m_sprites[index].m_packGroup == PACKGROUP.NONE) || ((m_sprites[index].m_packGroup == PACKGROUP.SCN) && (m_sprites[index].m_sceneUid == scene.m_uid))))
						m_sprites[index].LoadContent(asset);
				}
			}
			if (m_library == null) {
				for (int index = 0; index < m_anims.Length; ++index) {
					for (int dirIndex = 0; dirIndex < m_anims[index].m_dirs.Length; ++dirIndex) {
						for (int frameIndex = 0; frameIndex < m_anims[index].m_dirs[dirIndex].GetFrameCount(); ++frameIndex) {
							// Frames with no mask or a shared mask are skipped.
							if ((m_anims[index].m_dirs[dirIndex].m_frames[frameIndex].m_mask != null) && (!m_anims[index].m_dirs[dirIndex].m_frames[frameIndex].m_isMaskShared))
								m_anims[index].m_dirs[dirIndex].m_frames[frameIndex].m_mask.LoadContent(asset);
						}
					}
				}
			}
			m_isLoaded = true;
		}
	}

	/// <summary>
	/// If the next scene still holds this object, only sprites tied to the leaving scene are
	/// dropped. m_isLoaded stays true, so the next LoadContent skips shared data.
	/// </summary>
	public void UnloadContent(Scene scene, Scene nextScene)
	{
		// Staying path: the object is alive and the next scene holds it. Here scene must be
		// non-null when m_library is null, because its m_uid is read.
		if (!m_isKilled && (nextScene != null) && (nextScene.FindSceneObj(this) != null)) {
			if (m_library == null) {
				for (int index = 0; index < m_sprites.Length; index++) {
					if ((m_sprites[index] != null) && (m_sprites[index].m_packGroup == PACKGROUP.SCN) && (m_sprites[index].m_sceneUid == scene.m_uid)) {
						m_sprites[index].UnloadContent();
					}
				}
			}
			return;
		}
		// Leaving or killed path: every non-null sprite is unloaded whatever its pack group, then
		// the unshared masks. Clearing m_isLoaded makes the next LoadContent do a full load.
		if (m_library == null) {
			for (int index = 0; index < m_sprites.Length; index++) {
				if (m_sprites[index] != null)
					m_sprites[index].UnloadContent();
			}
		}
		if (m_library == null) {
			for (int index = 0; index < m_anims.Length; index++) {
				for (int dirIndex = 0; dirIndex < m_anims[index].m_dirs.Length; ++dirIndex) {
					for (int frameIndex = 0; frameIndex < m_anims[index].m_dirs[dirIndex].GetFrameCount(); ++frameIndex) {
						if ((m_anims[index].m_dirs[dirIndex].m_frames[frameIndex].m_mask != null) && (!m_anims[index].m_dirs[dirIndex].m_frames[frameIndex].m_isMaskShared))
							m_anims[index].m_dirs[dirIndex].m_frames[frameIndex].m_mask.UnloadContent();
					}
				}
			}
		}
		m_isLoaded = false;
	}

	public SubObj FindSubObj(string name)
	{
		// An empty name never matches. Otherwise the first sub-object for which G.Compare returns
		// 0 is returned, or null if there is none.
		if (name == string.Empty)
			return null;
		for (int index = 0; index < m_subObjs.Length; index++) {
			if (G.Compare(m_subObjs[index].m_name, name) == 0)
				return m_subObjs[index];
		}
		return null;
	}

	public Anim FindAnim(string name)
	{
		if (name == string.Empty)
			return null;
		for (int index = 0; index < m_anims.Length; index++) {
			if (G.Compare(m_anims[index].m_name, name) == 0)
				return m_anims[index];
		}
		return null;
	}

	public Player FindOwner()
	{
		// Scans every player's inventory for this instance. The first player that holds it is
		// returned, or null if it is in no inventory.
		for (int playerIndex = 0; playerIndex < G.Game.m_players.Length; playerIndex++) {
			for (int itemIndex = 0; itemIndex < G.Game.m_players[playerIndex].m_inventory.Count; itemIndex++) {
				if (G.Game.m_players[playerIndex].m_inventory[itemIndex] == this)
					return G.Game.m_players[playerIndex];
			}
		}
		return null;
	}

	/// <summary>
	/// Matching runs in tiers, and every match in a tier runs, not just the first. Exact (param1,
	/// param2) matches always run. With twice set and type 5, handlers with the two params swapped
	/// also run. If nothing has matched and alreadyFound is false, handlers with param2 "*" run; if
	/// there are still none, those with both params "*" run. Example: ("key", "door") with only a
	/// ("key", "*") handler and a ("*", "*") handler runs the first and skips the second.
	/// </summary>
	public bool FireEvent(int type, string param1, string param2, bool alreadyFound = false, bool twice = false)
	{
		bool found = false;

		for (int index = 0; index < m_events.Length; index++) {
			if ((m_events[index].m_type == type) && (m_events[index].m_param1 == param1) && (m_events[index].m_param2 == param2)) {
				found = true;
				m_events[index].m_script.Run();
			}
		}
		if (twice && (type == 5)) {
			for (int index = 0; index < m_events.Length; index++) {
				if ((m_events[index].m_type == type) && (m_events[index].m_param1 == param2) && (m_events[index].m_param2 == param1)) {
					found = true;
					m_events[index].m_script.Run();
				}
			}
		}
		if (!found && !alreadyFound) {
			for (int index = 0; index < m_events.Length; index++) {
				if ((m_events[index].m_type == type) && (m_events[index].m_param1 == param1) && (m_events[index].m_param2 == "*")) {
					found = true;
					m_events[index].m_script.Run();
				}
			}
			if (!found) {
				for (int index = 0; index < m_events.Length; index++) {
					if ((m_events[index].m_type == type) && (m_events[index].m_param1 == "*") && (m_events[index].m_param2 == "*")) {
						found = true;
						m_events[index].m_script.Run();
					}
				}
			}
		}
		return found;
	}
}
