/*
 * Keeps the live state of one object placed in a scene: position in thousandths of a pixel on a
 * 16-pixel cell grid, current animation and direction, walking through the active sheet's primary
 * router, motion along spot paths, following a leader, paged speech text, and drawing. Update is
 * the per-frame driver; it times speech pages, moves along spot paths, turns and walks, re-targets
 * the leader, steps animation frames, fires a pending message's event at its trigger frame, and
 * records trail frames. Draw and DrawSpeech render the result afterwards. Reset, LoadContent and
 * UnloadContent bracket a scene visit. Save and Restore use one field order, and Restore passes a
 * saved position to the next LoadContent through m_dataLoaded.
 */
using System;
using System.IO;
using System.Collections.Generic;


using UnityEngine;

/// <summary>
/// m_sheets and m_paths are indexed by m_sheetIndex and m_pathIndex, and the load and unload loops
/// visit eight slots, so both arrays need at least eight entries when present.
/// </summary>
public class SceneObj
{
	public Scene m_scene;
	public Obj m_obj;

	/// <summary>
	/// Authored start position in pixels; used when no saved position is pending, and m_y also
	/// serves as the fixed depth row in UpdateRects.
	/// </summary>
	public int m_x;
	public int m_y;
	public int m_depthOffset;
	/// <summary>
	/// When set, UpdateRects takes the depth scale at m_y instead of the current row, so the size
	/// stays constant while moving.
	/// </summary>
	public bool m_hasFixedDepth;
	/// <summary>
	/// Base walking speed in pixels per second; AdvanceWalk multiplies it by the current cell's
	/// speed scales and by the depth scale.
	/// </summary>
	public int m_speedX;
	public int m_speedY;
	public BLENDMODE m_blendMode;
	public bool m_isScreenFixed;

	/// <summary>
	/// Spot paths selected by m_pathIndex; AdvanceSpotPath moves along the selected one only while
	/// m_pathPlaying is set.
	/// </summary>
	public SpotPath[] m_paths;

	/// <summary>
	/// Per-sheet cell maps, area cells and routers; every lookup goes through
	/// m_sheets[m_sheetIndex] and returns null or empty when that slot is empty.
	/// </summary>
	public Sheet[] m_sheets;
	/// <summary>
	/// Ascending row breakpoints paired index for index with m_scales; GetDepthScale interpolates
	/// between neighbouring pairs.
	/// </summary>
	public int[] m_scaleYs;
	public float[] m_scales;
	/// <summary>
	/// Second breakpoint table with the same layout, read by GetSecondScale.
	/// </summary>
	public int[] m_secondScaleYs;
	public float[] m_secondScales;

	/// <summary>
	/// Set by Restore when the save was made while this object's scene was current; LoadContent
	/// consumes it once and moves to m_savedX/m_savedY and m_savedColumn/m_savedRow.
	/// </summary>
	public bool m_dataLoaded;
	public int m_savedX;
	public int m_savedY;
	public int m_savedColumn;
	public int m_savedRow;

	public string m_flag;
	/// <summary>
	/// Draw renders only at 1; Reset sets -1, and LoadContent forces 0 for killed objects.
	/// </summary>
	public int m_visibility;

	/// <summary>
	/// Queue of frame indices built by NextRandomFrame and ended by -1; a run holds at most six
	/// entries, so seven slots fit the terminator.
	/// </summary>
	public int[] m_randomFrames = new int[7];
	public string m_stopAnim;
	public string m_walkAnim;
	public string m_talkAnim;
	/// <summary>
	/// m_pathIndex picks the spot path and m_sheetIndex the sheet used by every cell lookup and by
	/// walking.
	/// </summary>
	public int m_pathIndex;
	public bool m_pathPlaying;
	public int m_sheetIndex;
	public Anim m_anim;
	/// <summary>
	/// Run when the current NEUTRAL clip ends: Update advances the goal or starts the dialog.
	/// SetAnim clears all three, so they must be assigned after the animation is set.
	/// </summary>
	public Goal m_animGoal;
	public string m_animDialog;
	public int m_animSentence;
	/// <summary>
	/// Index into m_anim.m_dirs; -1 means no direction, and GetAnimDir and GetFrame then return
	/// null.
	/// </summary>
	public int m_dir;
	public int m_frameIndex;
	public float m_frameTime;
	public int m_loopCount;
	public int m_innerLoopCount;
	public int m_randomFrameIndex;
	/// <summary>
	/// Screen rectangle in whole pixels; m_fineRect holds the same box in tenths of a pixel and is
	/// the one Draw uses.
	/// </summary>
	public Rectangle m_rect;
	/// <summary>
	/// Parallel to m_trailRects, newest first; both lists are trimmed to m_obj.m_trailLength
	/// together.
	/// </summary>
	public List<Frame> m_trailFrames = new List<Frame>();
	public Rectangle m_fineRect;
	public List<Rectangle> m_trailRects = new List<Rectangle>();
	public float m_trailTime;
	/// <summary>
	/// Row used for the depth scale: the current pixel row, or m_y when m_hasFixedDepth is set.
	/// </summary>
	public int m_scaleY;
	public int m_unused;
	public float m_scale;
	/// <summary>
	/// -1 while not speaking; otherwise the index in m_speechLines of the first line of the shown
	/// page.
	/// </summary>
	public int m_speechPageStart = -1;
	public int m_speechPageLineCount;
	/// <summary>
	/// Filled together by G.WrapText, so an index taken from the page window reads matching entries
	/// from all four lists.
	/// </summary>
	public List<string> m_speechLines = new List<string>();
	public List<int> m_speechWordCounts = new List<int>();
	public List<Rectangle> m_speechLineRects = new List<Rectangle>();
	public List<Point> m_speechPageSizes = new List<Point>();
	/// <summary>
	/// World position of the speech text: current pixel x and 20 pixels above the sprite's top,
	/// fixed when a page starts.
	/// </summary>
	public Point m_speechAnchor;
	public float m_speechElapsed;
	/// <summary>
	/// A duration of -1 stops Update from advancing pages by time.
	/// </summary>
	public float m_speechDuration;
	/// <summary>
	/// Cleared for each new page so DrawSpeech scrolls the scene at most once per page.
	/// </summary>
	public bool m_speechScrolled = true;
	/// <summary>
	/// Direction restored by EndSpeech; -1 leaves the direction alone.
	/// </summary>
	public int m_dirBeforeSpeech;
	public bool m_keepSpeechAnim;
	public bool m_speechWaitsForAnim;
	/// <summary>
	/// Object to follow; the follower walks to the leader's cell shifted by the column and row
	/// offsets.
	/// </summary>
	public SceneObj m_leader;
	public int m_followColumnOffset;
	public int m_followRowOffset;
	/// <summary>
	/// Leader cell seen last; -1 forces a new walk on the next Update, which UnloadContent and
	/// Reset rely on.
	/// </summary>
	public int m_leaderColumn = -1;
	public int m_leaderRow = -1;
	/// <summary>
	/// Action waiting on arrival: stage 1 while walking, stage 2 while its animation plays until
	/// the trigger frame.
	/// </summary>
	public Message m_message;
	/// <summary>
	/// -1 when no turn-in-place is running; otherwise the position in m_turnDirs, stepped every
	/// m_obj.m_turnStepDuration seconds.
	/// </summary>
	public int m_turnIndex = -1;
	public int[] m_turnDirs;
	public float m_turnTime;
	public bool m_hasWalkAnim;
	public bool m_ignoreLock;
	/// <summary>
	/// 0 when idle, 1 while walking; WalkTo stores the router's FindPath result here.
	/// </summary>
	public int m_walkState;
	/// <summary>
	/// Position in thousandths of a pixel; for example 37500 is pixel 37 in column 2, since a cell
	/// spans 16000 units.
	/// </summary>
	public int m_x1K;
	public int m_y1K;
	/// <summary>
	/// Cell stored at load, at each reached waypoint and at walk end; GetColumn and GetRow compute
	/// the cell live from the position instead.
	/// </summary>
	public int m_column;
	public int m_row;
	/// <summary>
	/// Name of the area cell under the object; TryEnterArea compares against it to detect entering
	/// and leaving.
	/// </summary>
	public string m_areaName;
	/// <summary>
	/// Heading in radians where Sin gives the x component and Cos the y component, so 0 points
	/// toward increasing y.
	/// </summary>
	public float m_walkAngle;

	/// <summary>
	/// Unloads first while m_obj is still usable, restores default names and state, then selects
	/// the stop animation. The null check matters because SetAnim by name dereferences m_obj.
	/// </summary>
	public void Reset()
	{
		UnloadContent(null);

		m_dataLoaded = false;

		m_stopAnim = "STOP";
		m_walkAnim = "WALK";
		m_talkAnim = "TALK";

		m_flag = string.Empty;
		m_visibility = -1;

		m_pathIndex = 0;
		m_pathPlaying = false;
		m_sheetIndex = 0;

		m_anim = null;
		m_animGoal = null;
		m_animDialog = string.Empty;
		m_animSentence = 0;
		m_dir = AnimDir.RIGHT;
		m_frameIndex = 0;
		m_frameTime = 0.0f;
		m_loopCount = 0;
		m_innerLoopCount = 0;

		m_speechPageStart = -1;

		m_leader = null;
		m_followColumnOffset = 0;
		m_followRowOffset = 0;
		m_leaderColumn = -1;
		m_leaderRow = -1;

		if (m_obj == null) return;
		SetAnim(m_stopAnim);
	}

	/// <summary>
	/// Field order must match Restore exactly, since Restore reads the stream positionally.
	/// </summary>
	public void Save(Stream stream)
	{
		G.WriteString(stream, m_stopAnim);
		G.WriteString(stream, m_walkAnim);
		G.WriteString(stream, m_talkAnim);
		G.WriteString(stream, m_flag);
		G.WriteByte(stream, m_visibility);
		G.WriteByte(stream, m_pathIndex);
		G.WriteBool(stream, m_pathPlaying);
		G.WriteByte(stream, m_sheetIndex);

		// Walk and talk animations are stored as the stop animation, because walking and speech
		// state are not saved and restoring them would leave a looping walk or talk clip.
		if (m_anim == null)
		{
			G.WriteString(stream, m_stopAnim);
		}
		else
		{
			if (m_anim.m_name == m_walkAnim || m_anim.m_name == m_talkAnim)
			{
				G.WriteString(stream, m_stopAnim);
			}
			else
			{
				G.WriteString(stream, m_anim.m_name);
			}
		}

		// An empty name is written for no goal; Restore passes it to FindGoal.
		if (m_animGoal == null)
		{
			G.WriteString(stream, string.Empty);
		}
		else
		{
			G.WriteString(stream, m_animGoal.Name);
		}

		G.WriteString(stream, m_animDialog);
		G.WriteShort(stream, m_animSentence);
		G.WriteByte(stream, m_dir);

		// The leader is stored by its object uid and looked up again in this scene on Restore.
		G.WriteString(stream, (m_leader != null && m_leader.m_obj != null) ? m_leader.m_obj.m_uid : string.Empty);
		G.WriteShort(stream, m_followColumnOffset);
		G.WriteShort(stream, m_followRowOffset);

		// This flag becomes m_dataLoaded on Restore; the position block follows only when it is
		// true.
		if(G.Game.GetCurrentScene() == m_scene)
		{
			G.WriteBool(stream, true);
			G.WriteShort(stream, GetPixelX());
			G.WriteShort(stream, GetPixelY());
			G.WriteShort(stream, m_column);
			G.WriteShort(stream, m_row);
		}
		else
		{
			G.WriteBool(stream, false);
		}
	}

	/// <summary>
	/// SetAnim runs before the goal and dialog are read because it clears them, and before SetDir
	/// because SetDir does nothing without an animation.
	/// </summary>
	public void Restore(Asset asset)
	{
		m_stopAnim = asset.ReadString();
		m_walkAnim = asset.ReadString();
		m_talkAnim = asset.ReadString();

		m_flag = asset.ReadString();
		m_visibility = asset.ReadSByte();

		m_pathIndex = asset.ReadSByte();
		m_pathPlaying = asset.ReadBool();
		m_sheetIndex = asset.ReadSByte();

		// An unknown name gives a null animation through FindAnim, which resets the direction to
		// RIGHT; the following SetDir then returns early.
		SetAnim(asset.ReadString());
		m_animGoal = m_scene.FindGoal(asset.ReadString());
		m_animDialog = asset.ReadString();
		m_animSentence = asset.ReadShort();
		SetDir(asset.ReadSByte());

		// Looked up within this scene's uid; an empty or unknown uid leaves no leader.
		m_leader = G.Game.FindSceneObj(m_scene.m_uid, asset.ReadString());
		m_followColumnOffset = asset.ReadShort();
		m_followRowOffset = asset.ReadShort();

		// The saved position is held until LoadContent, which turns it into the live position.
		m_dataLoaded = asset.ReadBool();
		if(m_dataLoaded)
		{
			m_savedX = asset.ReadShort();
			m_savedY = asset.ReadShort();
			m_savedColumn = asset.ReadShort();
			m_savedRow = asset.ReadShort();
		}
	}

	/// <summary>
	/// Position comes from three sources in rising priority: authored m_x/m_y, a restored position,
	/// then the first spot of the selected path, which overrides both.
	/// </summary>
	public void LoadContent(Asset asset)
	{
		// Objects without a definition hold no content, so nothing is loaded.
		if (m_obj == null) return;

		m_trailTime = 0.0f;
		m_trailFrames.Clear();
		m_trailRects.Clear();

		// For objects with m_isKilled set the state is forced to 0 on load.
		if (m_obj.m_isKilled && m_visibility != 0)
		{
			m_visibility = 0;
		}

		// Loading the object comes before positioning because the position steps do not depend on
		// it.
		m_obj.LoadContent(asset, m_scene);

		// The saved position is consumed once; clearing the flag makes later loads use the
		// authored position again.
		if(m_dataLoaded)
		{
			m_dataLoaded = false;
			// For example a saved pixel (40, 100) becomes (40000, 100000).
			m_x1K = m_savedX * 1000;
			m_y1K = m_savedY * 1000;
			m_column = m_savedColumn;
			m_row = m_savedRow;
		}
		else
		{
			// For example m_x = 40 gives 40000 and column 40000 / 16000 = 2.
			m_x1K = m_x * 1000;
			m_y1K = m_y * 1000;
			m_column = m_x1K / 16000;
			m_row = m_y1K / 16000;
		}
		// The area is taken at the authored m_x, m_y even when a saved position was applied.
		m_areaName = GetAreaNameAt(m_x, m_y);

		// Every path is rewound and playback stops, so AdvanceSpotPath stays idle until
		// m_pathPlaying is set again.
		if (m_paths != null)
		{
			m_pathPlaying = false;

			for (int i = 0; i < 8; i++)
			{
				if (m_paths[i] == null) continue;
				m_paths[i].currentIndex = 0;
				m_paths[i].wait = 0.0f;
				m_paths[i].paused = false;
			}

			// Only the selected path positions the object, and only when it has at least one spot.
			if(m_paths[m_pathIndex] != null && m_paths[m_pathIndex].spots.Length > 0)
			{
				m_x1K = m_paths[m_pathIndex].spots[0].x * 1000;
				m_y1K = m_paths[m_pathIndex].spots[0].y * 1000;

				m_column = m_x1K / 16000;
				m_row = m_y1K / 16000;
			}
		}

		// Routers of all sheets load, not only the active one, so switching m_sheetIndex later
		// finds them ready.
		if (m_sheets != null)
		{
			for (int i = 0; i < 8; i++)
			{
				if (m_sheets[i] == null) continue;
				if (m_sheets[i].m_primaryRouter != null)
				{
					m_sheets[i].m_primaryRouter.LoadContent();
				}
				if (m_sheets[i].m_secondaryRouter != null)
				{
					m_sheets[i].m_secondaryRouter.LoadContent();
				}
			}
		}
	}

	/// <summary>
	/// nextScene is passed on to the object's own unload.
	/// </summary>
	public void UnloadContent(Scene nextScene = null)
	{
		if (m_obj == null) return;

		if (m_sheets != null)
		{
			for (int i = 0; i < 8; i++)
			{
				if (m_sheets[i] == null) continue;
				if (m_sheets[i].m_primaryRouter != null)
				{
					m_sheets[i].m_primaryRouter.UnloadContent();
				}
				if (m_sheets[i].m_secondaryRouter != null)
				{
					m_sheets[i].m_secondaryRouter.UnloadContent();
				}
			}
		}

		// Walking stops without Stop, so a pending message is dropped without firing.
		m_walkState = 0;
		m_obj.UnloadContent(m_scene, nextScene);

		// Clearing the remembered leader cell makes a follower re-path after the next load.
		m_message = null;
		m_leaderColumn = -1;
		m_leaderRow = -1;
	}

	/// <summary>
	/// Integer division truncates; for example m_x1K 37999 gives column 2 and pixel 37.
	/// </summary>
	public int GetColumn()
	{
		return m_x1K / 16000;
	}

	public int GetRow()
	{
		return m_y1K / 16000;
	}

	public int GetPixelX()
	{
		return m_x1K / 1000;
	}

	public int GetPixelY()
	{
		return m_y1K / 1000;
	}

	/// <summary>
	/// A name the object does not know yields null, which SetAnim(Anim) treats as no animation.
	/// </summary>
	public void SetAnim(string name)
	{
		SetAnim(m_obj.FindAnim(name));
	}

	/// <summary>
	/// Even re-selecting the same animation restarts it through SetDir and clears the goal, dialog
	/// and animation lock.
	/// </summary>
	public void SetAnim(Anim anim)
	{
		bool sameAnim = m_anim == anim;

		// Sprites of the previous clip are released only when the clip changes, so re-selecting
		// keeps them loaded.
		if (m_anim != null && m_anim.m_sprites != null && !sameAnim)
		{
			for (int i = 0; i < m_anim.m_sprites.Count; i++)
			{
				m_anim.m_sprites[i].UnloadContent();
			}
		}

		// Any change of animation releases the global animation lock.
		G.Game.m_isAnimationLocked = false;

		m_animGoal = null;
		m_animDialog = string.Empty;
		m_animSentence = 0;

		m_anim = anim;
		if (m_anim == null)
		{
			m_dir = AnimDir.RIGHT;
			m_frameIndex = 0;
			m_frameTime = 0.0f;
			m_loopCount = 0;
			m_innerLoopCount = 0;
			m_randomFrames[0] = -1;
			m_randomFrameIndex = -1;
			NextRandomFrame();
		}
		else
		{
			// A loaded clip can lose its sprites' materials while it is current; this condition
			// reloads them even when the clip is unchanged.
			bool shouldLoad = m_anim.m_sprites != null && m_anim.m_sprites.Count > 0 && m_anim.m_sprites[0].m_material == null;

			if (m_anim.m_sprites != null)
			{
				if (!sameAnim || shouldLoad)
				{
					Asset asset = G.OpenAsset(G.GraphicsFile);
					if (asset != null)
					{
						for (int i = 0; i < m_anim.m_sprites.Count; i++)
						{
							m_anim.m_sprites[i].LoadContent(asset);
						}
					}
				}
			}

			// Keeps the current direction when the new clip has it, otherwise falls back, and
			// resets all frame counters.
			SetDir(m_dir);
		}
	}

	public Anim GetAnim()
	{
		return m_anim;
	}

	/// <summary>
	/// Direction -1 is ignored. A direction the clip lacks keeps the current one if valid,
	/// otherwise the clip's default.
	/// </summary>
	public void SetDir(int dir)
	{
		if (m_anim == null || dir == -1) return;

		if (m_anim.HasDir(dir))
		{
			m_dir = dir;
		}
		else if (!m_anim.HasDir(m_dir))
		{
			m_dir = m_anim.m_defaultDir.m_direction;
		}

		// Counters reset even when the direction is unchanged, so SetDir always restarts the clip.
		m_frameIndex = 0;
		m_frameTime = 0.0f;
		m_loopCount = 0;
		m_innerLoopCount = 0;
		m_randomFrames[0] = -1;
		m_randomFrameIndex = -1;

		// With index -1 and slot 0 at -1, NextRandomFrame builds a fresh run, so clips with three
		// or more frames may start on a random frame rather than 0.
		NextRandomFrame();
	}

	/// <summary>
	/// m_dir indexes m_dirs directly, without the length check GetFrame makes.
	/// </summary>
	public AnimDir GetAnimDir()
	{
		if (m_anim == null) return null;
		if (m_dir == -1) return null;

		return m_anim.m_dirs[m_dir];
	}

	/// <summary>
	/// Compares thousandth-pixel x; equal positions turn RIGHT.
	/// </summary>
	public void FaceTowards(SceneObj sceneObj)
	{
		if (m_anim == null || sceneObj == null) return;

		SetDir((m_x1K > sceneObj.m_x1K) ? AnimDir.LEFT : AnimDir.RIGHT);
	}

	/// <summary>
	/// Uses whole pixels against the label's centre; equal values turn RIGHT.
	/// </summary>
	public void FaceTowards(SceneLabel sceneLabel)
	{
		if (m_anim == null || sceneLabel == null) return;

		SetDir(((GetPixelX() > sceneLabel.GetCentreX())) ? AnimDir.LEFT : AnimDir.RIGHT);
	}

	/// <summary>
	/// Only LEFT and RIGHT facing count, compared by column. For example facing LEFT at column 5
	/// with the other at column 3 gives true; the same column gives false. A dir other than -1 also
	/// requires that facing.
	/// </summary>
	public bool IsFacing(SceneObj sceneObj, int dir = -1)
	{
		if (m_anim == null || sceneObj == null) return false;

		switch (m_dir)
		{
			case AnimDir.LEFT:
				if (dir == -1 || dir == AnimDir.LEFT)
				{
					if (sceneObj.GetColumn() < GetColumn())
					{
						return true;
					}
				}
				break;
			case AnimDir.RIGHT:
				if (dir == -1 || dir == AnimDir.RIGHT)
				{
					if (sceneObj.GetColumn() > GetColumn())
					{
						return true;
					}
				}
				break;
		}

		return false;
	}

	/// <summary>
	/// Returns null when the direction or frame index is outside the clip, for example after a clip
	/// ends.
	/// </summary>
	public Frame GetFrame()
	{
		if (m_anim == null) return null;
		if (m_dir == -1 || m_dir >= m_anim.m_dirs.Length) return null;
		if (m_frameIndex >= m_anim.m_dirs[m_dir].GetFrameCount()) return null;

		return m_anim.m_dirs[m_dir].m_frames[m_frameIndex];
	}

	/// <summary>
	/// Pixels become cells by dividing by 16, and the map key is row * gridColumns + column. For
	/// example pixel (40, 100) gives column 2, row 6, key 6 * gridColumns + 2.
	/// </summary>
	public SceneCell FindCellAtPixel(int x, int y)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		x /= 16;
		y /= 16;

		SceneCell cell;
		// Cells missing from the map, such as unauthored ones, give null.
		if (m_sheets[m_sheetIndex].m_mapCellByIndex.TryGetValue(y * m_scene.m_gridColumns + x, out cell))
		{
			return cell;
		}
		return null;
	}

	public SceneCell FindCellAtGrid(int col, int row)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		SceneCell cell;
		if (m_sheets[m_sheetIndex].m_mapCellByIndex.TryGetValue(row * m_scene.m_gridColumns + col, out cell))
		{
			return cell;
		}
		return null;
	}

	public SceneCell FindCell(string name)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		SceneCell cell;
		if (m_sheets[m_sheetIndex].m_mapCellByName.TryGetValue(name, out cell))
		{
			return cell;
		}
		return null;
	}

	/// <summary>
	/// Linear scan of the area cells; the first whose column and row match gives the name,
	/// otherwise empty.
	/// </summary>
	public string GetAreaNameAt(int x, int y)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return string.Empty;

		x /= 16;
		y /= 16;

		for (int i = 0; i < m_sheets[m_sheetIndex].m_extraCells.Length; i++)
		{
			if (m_sheets[m_sheetIndex].m_extraCells[i].m_column == x && m_sheets[m_sheetIndex].m_extraCells[i].m_row == y)
			{
				return m_sheets[m_sheetIndex].m_extraCells[i].m_name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Compares squared pixel distances to each walkable cell's pixel position; the strict
	/// less-than keeps the earliest cell on ties.
	/// </summary>
	public SceneCell FindNearestWalkableCell(int x, int y)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		// Cells whose squared distance is not below this starting bound are never picked.
		int minDist = 268435455;
		SceneCell nearest = null;

		for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
		{
			SceneCell cell = m_sheets[m_sheetIndex].m_cells[i];
			if (!cell.m_isWalkable) continue;

			int cellX = cell.GetPixelX();
			int cellY = cell.GetPixelY();

			// Squared distances avoid a square root and keep the same ordering.
			int dist = G.DistanceSquared(x, y, cellX, cellY);
			if (dist < minDist)
			{
				minDist = dist;
				nearest = cell;
			}
		}

		return nearest;
	}

	/// <summary>
	/// The first cell in sheet order whose approach uid matches wins; the two overloads that follow
	/// do the same for label and door names.
	/// </summary>
	public SceneCell FindApproachCell(Obj obj)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
		{
			if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_objUid, obj.m_uid) == 0)
			{
				return m_sheets[m_sheetIndex].m_cells[i];
			}
		}
		return null;
	}

	public SceneCell FindApproachCell(SceneLabel label)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
		{
			if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_labelName, label.m_name) == 0)
			{
				return m_sheets[m_sheetIndex].m_cells[i];
			}
		}
		return null;
	}

	public SceneCell FindApproachCell(SceneDoor door)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
		{
			if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_doorName, door.m_name) == 0)
			{
				return m_sheets[m_sheetIndex].m_cells[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A use cell must match both the cursor object and the target, so one object can have
	/// different cells per cursor.
	/// </summary>
	public SceneCell FindUseCell(Obj obj, Obj cursor)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
		{
			if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useObjCursorUid, cursor.m_uid) == 0 &&
				G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useObjUid, obj.m_uid) == 0)
			{
				return m_sheets[m_sheetIndex].m_cells[i];
			}
		}
		return null;
	}

	public SceneCell FindUseCell(SceneLabel label, Obj cursor)
	{
		if (m_sheets == null || m_sheets[m_sheetIndex] == null) return null;

		for (int i = 0; i < m_sheets[m_sheetIndex].m_cells.Length; i++)
		{
			if (G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useLabelCursorUid, cursor.m_uid) == 0 &&
				G.Compare(m_sheets[m_sheetIndex].m_cells[i].m_useLabelName, label.m_name) == 0)
			{
				return m_sheets[m_sheetIndex].m_cells[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Cell scales come from the cell under the current pixel; outside any mapped cell the base
	/// speeds apply unscaled.
	/// </summary>
	public void GetSpeed(out float speedX, out float speedY)
	{
		speedX = m_speedX;
		speedY = m_speedY;

		SceneCell cell = FindCellAtPixel(GetPixelX(), GetPixelY());
		if (cell != null)
		{
			speedX = speedX * cell.m_speedScaleX;
			speedY = speedY * cell.m_speedScaleY;
		}
	}

	/// <summary>
	/// Piecewise linear with an 8-pixel flat band inside each end of every span. With breakpoints
	/// 100 to 0.5 and 200 to 1.0, y 150 gives t = (150 - 108) / 84 = 0.5 and scale 0.75; y 104
	/// clamps to 108 and gives 0.5. The result stays within the range from 0.00001 to 1.
	/// </summary>
	public float GetDepthScale(int y)
	{
		float scale = 1.0f;

		// With fewer than two breakpoints, the scale stays 1.
		if (m_scaleYs.Length >= 2)
		{
			if (y <= m_scaleYs[0])
			{
				scale = m_scales[0];
			}
			else if (y >= m_scaleYs[m_scaleYs.Length - 1])
			{
				scale = m_scales[m_scales.Length - 1];
			}
			else
			{
				for (int i = 0; i < m_scaleYs.Length - 1; i++)
				{
					int y1 = m_scaleYs[i];
					int y2 = m_scaleYs[i + 1];
					if (y >= y1 && y <= y2)
					{
						// Spans of 16 pixels or less make y1 and y2 meet or cross; equal bounds
						// use the midpoint t = 0.5.
						const int BORDER = 8;
						y1 += BORDER;
						y2 -= BORDER;
						if (y < y1)
						{
							y = y1;
						}
						else if (y > y2)
						{
							y = y2;
						}

						float localSpanT = 0.5f;
						if (y1 != y2)
						{
							localSpanT = (float)(y - y1) / (y2 - y1);
						}

						scale = G.Lerp(localSpanT, m_scales[i], m_scales[i + 1]);
						break;
					}
				}
			}
		}

		// A tiny positive scale keeps later multiplications from collapsing to zero.
		if (scale <= 0.0f) return 0.00001f;
		if (scale > 1.0f) return 1.0f;
		return scale;
	}

	/// <summary>
	/// Same interpolation as GetDepthScale over the second table, but clamped to the range from 1
	/// to 4.
	/// </summary>
	public float GetSecondScale(int y)
	{
		float scale = 1.0f;

		if (m_secondScaleYs.Length >= 2)
		{
			if (y <= m_secondScaleYs[0])
			{
				scale = m_secondScales[0];
			}
			else if (y >= m_secondScaleYs[m_secondScaleYs.Length - 1])
			{
				scale = m_secondScales[m_secondScales.Length - 1];
			}
			else
			{
				for (int i = 0; i < m_secondScaleYs.Length - 1; i++)
				{
					int y1 = m_secondScaleYs[i];
					int y2 = m_secondScaleYs[i + 1];
					if (y >= y1 && y <= y2)
					{
						const int BORDER = 8;
						y1 += BORDER;
						y2 -= BORDER;
						if (y < y1)
						{
							y = y1;
						}
						else if (y > y2)
						{
							y = y2;
						}

						float localSpanT = 0.5f;
						if (y1 != y2)
						{
							localSpanT = (float)(y - y1) / (y2 - y1);
						}

						scale = G.Lerp(localSpanT, m_secondScales[i], m_secondScales[i + 1]);
						break;
					}
				}
			}
		}

		// Below 1 the result is raised to 1, so this scale never shrinks.
		if (scale < 1.0f) return 1.0f;
		if (scale > 4.0f) return 4.0f;
		return scale;
	}

	/// <summary>
	/// Snaps the target to the nearest walkable cell, asks the primary router for a path, then
	/// starts walking, optionally preceded by turning in place. Movement continues in Update
	/// through AdvanceWalk.
	/// </summary>
	public void WalkTo(int x, int y, Message msg = null, bool ignoreLock=true)
	{
		// Already in the walk clip means a new target during a walk does not restart the walk
		// animation.
		bool keepCurAnim = (m_anim != null && m_anim.m_name == m_walkAnim);

		CancelWalk(keepCurAnim);
		if (m_sheets == null || m_sheets[m_sheetIndex] == null  || m_sheets[m_sheetIndex].m_primaryRouter == null) return;

		Sheet sheet = m_sheets[m_sheetIndex];
		// The cell's pixel position becomes the router target, so the exact clicked pixel is not
		// kept.
		SceneCell cell = FindNearestWalkableCell(x, y);
		if (cell == null) return;

		bool bUpdateDir = false;

		m_turnIndex = -1;
		m_ignoreLock = ignoreLock;

		// Path search works in 1/1000 units for the start and in pixels (the centre of the target
		// cell) for the target; a result of 1 means a path exists and movement begins.
		m_walkState = sheet.m_primaryRouter.FindPath(m_x1K, m_y1K, m_column, m_row, cell.GetPixelX(), cell.GetPixelY());
		// Speech ends first because walking does not advance while speaking.
		if (m_walkState == 1)
		{
			EndSpeech();

			// Objects without a usable walk clip slide in the stop clip; m_hasWalkAnim records
			// which case applies for the turn sequence.
			if (!keepCurAnim)
			{
				bUpdateDir = true;
				Anim anim = m_obj.FindAnim(m_walkAnim);
				if(anim == null || anim.m_maxFrameCount == 0)
				{
					m_hasWalkAnim = false;
					SetAnim(m_stopAnim);
				}
				else
				{
					m_hasWalkAnim = true;
					SetAnim(m_walkAnim);
				}
			}

			m_message = msg;

			// Called with a step of 0 before the router's waypoint is read for the first heading.
			sheet.m_primaryRouter.HasReachedWaypoint(m_x1K, m_y1K, 0);
			m_walkAngle = G.GetAngle(m_x1K, m_y1K, sheet.m_primaryRouter.m_waypointX, sheet.m_primaryRouter.m_waypointY);
			// A result of -1 from GetAngle is replaced by heading 0.
			if (m_walkAngle == -1.0f)
			{
				m_walkAngle = 0.0f;
			}

			// Starting inside the target cell means no walk is needed, so Stop runs at once and
			// dispatches any message.
			if(GetColumn() == cell.m_column && GetRow() == cell.m_row)
			{
				bUpdateDir = false;

				// NOTE: 길찾기 없이 바로 제 자리에서 캐릭터가 셀 포인터를 클릭하여 메시지 발동시 WALK 애니메이션 동작하고 곧바로 종료되어 
				// 깜박이는 버그 수정:
				// HACK: 이렇게 하면 안되지만 혹시 모르니까 ㅠ_ㅠ
				Stop();
			}

			// Turning runs only for a fresh walk and only when the stop clip has frames to show
			// each intermediate direction.
			if (bUpdateDir && m_obj.m_turnsBeforeWalking)
			{
				AnimDir currentDir = GetAnimDir(); // 현재 방향
				Anim stopAnim = m_obj.FindAnim(m_stopAnim);

				if (currentDir != null && stopAnim != null && stopAnim.m_maxFrameCount > 0)
				{
					// 움직이기 시작할 때 방향을 바꾸도록 변경!
					int dirNow = currentDir.m_direction;
					int targetDir = G.GetDirectionOfAngle(m_walkAngle); // 걸어갈 방향을 의미하는 360도 기준 각도로 변환하기.
					if (targetDir == -1 || !stopAnim.HasDir(targetDir)) {
						targetDir = G.GetSideOfAngle(m_walkAngle, dirNow);
					}

					// 두 방향으로 돌아서 이동해본 후, 짧은 경로로 둘 중 하나를 선택하자!
					List<AnimDir> clockwiseDirs = stopAnim.GetTurnClockwise(dirNow, targetDir);
					List<AnimDir> counterClockwiseDirs = stopAnim.GetTurnCounterClockwise(dirNow, targetDir);

					// The shorter turn wins; on a tie the counterclockwise one is used, except
					// RIGHT to LEFT, which turns clockwise.
					if (clockwiseDirs.Count > 0 && counterClockwiseDirs.Count > 0)
					{
						List<AnimDir> animDirs = counterClockwiseDirs;
						if(clockwiseDirs.Count < counterClockwiseDirs.Count)
						{
							animDirs = clockwiseDirs;
						}
						else if(clockwiseDirs.Count > counterClockwiseDirs.Count)
						{
							animDirs = counterClockwiseDirs;
						}
						else if(dirNow == AnimDir.RIGHT && targetDir == AnimDir.LEFT)
						{
							animDirs = clockwiseDirs;
						}
						// For example a turn list of four directions, start included, gives two
						// steps: entries 1 and 2.
						int nTurnCnt = animDirs.Count - 2; // 마지막에는 targetDir로 변경해야 하므로
						if (nTurnCnt > 0)
						{
							this.m_turnDirs = new int[nTurnCnt];
							for (int i = 0; i < nTurnCnt; i++)
							{
								m_turnDirs[i] = animDirs[i+1].m_direction;
							}
							m_turnIndex = 0;
							m_turnTime = 0.0f;
							SetAnim(m_stopAnim);
							SetDir(m_turnDirs[0]);
						}
					}
				}
			}

			// Cleared so TryEnterArea in the first AdvanceWalk fires the enter event for the
			// starting area.
			m_areaName = string.Empty;

			// Moves the first step at once; while a turn is pending it returns without moving.
			AdvanceWalk();

			Scene scene = G.Game.GetCurrentScene();
			// Scene event 7 marks walk start; AdvanceWalk fires the same event with "END" on
			// arrival.
			scene.FireEvent(7, m_obj.m_uid, "BEGIN", false, false, null);
		}
		else
		{
			CancelWalk(false);
		}
	}

	/// <summary>
	/// Ends a walk and dispatches a stage-1 message. Without a message animation the event fires
	/// now; otherwise the message moves to stage 2, its clip plays, and Update fires the event at
	/// the trigger frame.
	/// </summary>
	public void Stop()
	{
		// Calling Stop while idle does nothing, so a message can be dispatched only once.
		if (m_walkState == 0) return;

		m_walkState = 0;

		SetAnim(m_stopAnim);

		// m_message is cleared before any event fires, so a handler may start a new walk with its
		// own message.
		if(m_message != null && m_message.m_stage == 1)
		{
			Scene scene = G.Game.GetCurrentScene();
			if (scene == null)
			{
				m_message = null;
				return;
			}

			Message message = m_message;

			switch (m_message.m_command)
			{
				case (int)CMD.TOUCH:
					{
						// Direction -1 faces the target; any other value is applied directly.
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_sceneObj);
							}
							else
							{
								SetDir(message.m_direction);
							}
							G.Game.FireTouchEvent(message.m_sceneObj.m_obj, message.m_subObj);
						}
						else
						{
							// The message stays in m_message at stage 2 for Update to finish.
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_sceneObj);
							}
							else
							{
								SetDir(message.m_direction);
							}
						}
					}
					break;
				case (int)CMD.USE:
					{
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_sceneObj);
							}
							else
							{
								SetDir(message.m_direction);
							}
							G.Game.FireUseEvent(message.m_sceneObj.m_obj, message.m_subObj);
						}
						else
						{
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_sceneObj);
							}
							else
							{
								SetDir(message.m_direction);
							}
						}
					}
					break;
				case (int)CMD.GIVE:
					{
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_sceneObj);
							}
							else
							{
								SetDir(message.m_direction);
							}
							G.Game.FireGiveEvent(message.m_objA, message.m_objB, message.m_subObj, message.m_twice);
						}
						else
						{
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_sceneObj);
							}
							else
							{
								SetDir(message.m_direction);
							}
						}
					}
					break;
				case (int)CMD.USE_ON:
					{
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_label);
							}
							else
							{
								SetDir(message.m_direction);
							}
							scene.FireLabelUseEvent(message.m_objA, message.m_label);
						}
						else
						{
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_label);
							}
							else
							{
								SetDir(message.m_direction);
							}
						}
					}
					break;
				case (int)CMD.SAY:
					{
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_label);
							}
							else
							{
								SetDir(message.m_direction);
							}
							scene.FireLabelEvent(message.m_label);
						}
						else
						{
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction == -1)
							{
								FaceTowards(message.m_label);
							}
							else
							{
								SetDir(message.m_direction);
							}
						}
					}
					break;
				// EXIT and LOOK keep the current facing when the direction is -1.
				case (int)CMD.EXIT:
					{
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction == -1)
							{
								;
							}
							else
							{
								SetDir(message.m_direction);
							}
							scene.FireDoorEvent(message.m_door);
						}
						else
						{
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction == -1)
							{
								;
							}
							else
							{
								SetDir(message.m_direction);
							}
						}
					}
					break;
				case (int)CMD.LOOK:
					{
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction == -1)
							{
								;
							}
							else
							{
								SetDir(message.m_direction);
							}
							scene.FirePostEvent(message.m_sceneObj.m_obj, message.m_post);
						}
						else
						{
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction == -1)
							{
								;
							}
							else
							{
								SetDir(message.m_direction);
							}
						}
					}
					break;
				// TALK sets an explicit direction first, then falls back to facing the object if
				// one is set.
				case (int)CMD.TALK:
					{
						if (message.m_anim == null)
						{
							m_message = null;
							if (message.m_direction != -1)
							{
								SetDir(message.m_direction);
							}
							else if (message.m_sceneObj != null)
							{
								FaceTowards(message.m_sceneObj);
							}
							// The goal advances only if it is still at the state recorded in the
							// message, so an outdated message cannot push it twice.
							if (message.m_goal != null && message.m_goal.StateIndex == message.m_goalStateIndex)
							{
								message.m_goal.Next();
							}
							if (message.m_dialogUid != string.Empty)
							{
								G.Game.StartDialog(message.m_dialogUid, message.m_sentenceId);
							}
						}
						else
						{
							message.m_stage++;
							SetAnim(message.m_anim);
							if (message.m_direction != -1)
							{
								SetDir(message.m_direction);
							}
							else if (message.m_sceneObj != null)
							{
								FaceTowards(message.m_sceneObj);
							}
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// Clears the message without firing it; keepCurAnim keeps the walk clip running when WalkTo
	/// re-paths.
	/// </summary>
	public void CancelWalk(bool keepCurAnim=false)
	{
		m_walkState = 0;
		m_message = null;

		if (!keepCurAnim)
		{
			SetAnim(m_stopAnim);
		}
	}

	/// <summary>
	/// Returns to the walk clip if walking, otherwise to the stop clip with the pre-speech
	/// direction. The voice is stopped in every case.
	/// </summary>
	public void EndSpeech()
	{
		if (m_speechPageStart == -1) return;

		m_speechPageStart = -1;
		m_speechPageLineCount = 0;

		m_speechLines.Clear();
		m_speechWordCounts.Clear();
		m_speechLineRects.Clear();
		m_speechPageSizes.Clear();

		m_speechElapsed = 0;
		m_speechDuration = 0;

		if(m_obj != null)
		{
			// With the keep flag, the talk clip stays unless walking resumes.
			if (m_keepSpeechAnim)
			{
				if (m_walkState == 1) // move
				{
					SetAnim(m_walkAnim);
				}
			}
			else
			{
				// pass skips restoring the direction when the stop clip was already showing.
				bool pass = false;
				if (m_walkState == 1) // move
				{
					SetAnim(m_walkAnim);
				}
				else if (GetAnim() == null || GetAnim().m_name != m_stopAnim)
				{
					SetAnim(m_stopAnim);
				}
				else 
				{
					pass = true;
				}
				
				// SetAnim above may have changed the direction; this restores the one saved when
				// speech started.
				if (m_dirBeforeSpeech != -1 && !pass)
				{
					SetDir(m_dirBeforeSpeech);
				}
			}
		}

		// Runs for objectless narrators too, since only the animation steps need an object.
		G.Game.StopVoice();
	}

	/// <summary>
	/// Returns the paragraph index actually shown, which may differ from the one requested after
	/// range or random selection. It returns 0 when speech is already running, which is also a
	/// valid index.
	/// </summary>
	public int StartSpeech(Sentence sentence, int indexParagraph)
	{
		// Speech does not stack; a running speech must end first.
		if (m_speechPageStart != -1) return 0;

		// Text wraps to half the view width for objects and two thirds for an objectless narrator.
		int width = G.Game.m_viewRect.width / 2;

		if(m_obj == null)
		{
			width = (int)(G.Game.m_viewRect.width / 1.5f);
		}
		else
		{
			AnimDir dir = GetAnimDir();
			m_dirBeforeSpeech = dir == null ? -1 : dir.m_direction;
			m_speechWaitsForAnim = false;
			m_keepSpeechAnim = false;

			Anim anim = null;
			if (sentence.m_talkAnim != string.Empty)
			{
				anim = m_obj.FindAnim(sentence.m_talkAnim);
				// Finite repeat counts make the clip end, so page advance waits for that end
				// instead of the timer.
				if (anim != null && anim.m_maxFrameCount > 0 && anim.m_repeatCount != -1 && anim.m_loopRepeatCount != -1)
				{
					m_speechWaitsForAnim = true;
				}
			}
			// The object's default talk clip is the fallback when the sentence's clip is missing
			// or empty.
			if (anim == null || anim.m_maxFrameCount == 0)
			{
				anim = m_obj.FindAnim(m_talkAnim);
			}
			else
			{
				m_keepSpeechAnim = sentence.m_keepTalkAnim;
			}

			if (anim == null || anim.m_maxFrameCount == 0)
			{
				if (GetAnim() == null || GetAnim().m_name != m_stopAnim)
				{
					SetAnim(m_stopAnim);
				}
			}
			else 
			{
				SetAnim(anim.m_name);
			}

			// A named face target wins over the sentence's direction.
			SceneObj sceneObj = m_scene.FindSceneObj(sentence.m_faceTargetName);
			if (sceneObj != null)
			{
				FaceTowards(sceneObj);
			}
			else if (sentence.m_direction != -1)
			{
				SetDir(sentence.m_direction);
			}

			// Recording the new facing makes EndSpeech keep it instead of turning back.
			if (sentence.m_keepDirection && m_dir != -1)
			{
				m_dirBeforeSpeech = m_dir;
			}

			// m_rect must be current because NextSpeechPage anchors the text above its top.
			UpdateRects();
		}

		string[] lines = sentence.m_text.GetParts();
		// An out-of-range paragraph falls back to 0.
		if (indexParagraph >= lines.Length)
		{
			indexParagraph = 0;
		}

		// Random paragraph choice applies only when the sentence is not a choice and random is
		// set.
		if (sentence.m_isChoice == false && sentence.m_randomParagraph == true)
		{
			indexParagraph = G.Random(lines.Length);
		}

		m_speechPageStart = 0;
		m_speechPageLineCount = 0;

		// Fills the four parallel lists for the chosen paragraph; pages are found later by
		// NextSpeechPage.
		G.WrapText(m_speechLines, m_speechWordCounts, m_speechLineRects, m_speechPageSizes, lines[indexParagraph], G.Game.GetFont(), width);

		NextSpeechPage();

		if (sentence.m_voice == null)
		{
			G.Game.PlayVoice(string.Empty);
		}
		else
		{
			G.Game.PlayVoice(sentence.m_voice.GetVoice(indexParagraph));
		}

		// Callers get the index that chose both the text and the voice.
		return indexParagraph;
	}

	/// <summary>
	/// A page is the run of non-empty lines up to the next empty line; leading empty lines are
	/// skipped. For lines A, B, empty, C, the first page is A and B, the second starts at 3 with C,
	/// and the third call ends the speech.
	/// </summary>
	public void NextSpeechPage()
	{
		if (m_speechPageStart == -1) return;

		// The dialog menu's page time is reset for each new page.
		G.Game.m_menuDialog.m_pageTime = G.Game.m_time;

		m_speechPageStart += m_speechPageLineCount;
		// Moving past the last line ends the speech here.
		if (m_speechPageStart >= m_speechLines.Count)
		{
			EndSpeech();
			return;
		}

		int charCount = 0;
		int wordCount = 0;

		m_speechPageLineCount = 0;

		// Counts for the page feed the reading-time estimate below.
		for (int i = m_speechPageStart; i < m_speechLines.Count; i++)
		{
			if (m_speechLines[i] == string.Empty)
			{
				if (m_speechPageLineCount == 0)
				{
					m_speechPageStart++;
					continue;
				}
				else 
				{
					break;
				}
			}
			m_speechPageLineCount++;

			wordCount += m_speechWordCounts[i];
			charCount += m_speechLines[i].Length;
		}

		// The anchor and timer reset per page, so the text follows the object's position when the
		// page begins.
		m_speechScrolled = false;

		m_speechAnchor.x = GetPixelX();
		// The anchor is 20 pixels above the sprite's top edge, converted to world y.
		m_speechAnchor.y = m_scene.ViewToWorldY( m_rect.y - 20 );

		m_speechElapsed = 0;

		// CJK reading time counts characters; other scripts use the summed word counts.
		if( G.Game.GetAlphabet() == Localization.ALPHABET.CJK )
		{
			m_speechDuration = Localization.GetSubtitleDuration( charCount );
		}
		else
		{
			m_speechDuration = Localization.GetSubtitleDuration( wordCount );
		}
	}

	public bool IsSpeaking()
	{
		return m_speechPageStart != -1;
	}

	/// <summary>
	/// Order matters: speech time, spot path, walk or turn, leader following, animation frame,
	/// message trigger, then trail. The early return during a turn skips the later steps for that
	/// frame.
	/// </summary>
	public void Update()
	{
		bool speechAdvanced = false;

		if (IsSpeaking())
		{
			m_speechElapsed += G.Game.m_deltaTime;
			// Pages advance by time only after the duration passes and when it is not -1.
			if (m_speechElapsed >= m_speechDuration && m_speechDuration != -1)
			{
				// The last page stays while m_playingVoice is set; earlier pages always advance.
				if (G.Game.m_playingVoice == null || m_speechPageStart + m_speechPageLineCount < m_speechLines.Count)
				{
					if (!m_speechWaitsForAnim)
					{
						// Speech animations with set loop counts (m_speechWaitsForAnim) advance the text from the
						// animation end instead.
						NextSpeechPage();
						speechAdvanced = true;
					}
				}
			}
		}

		// Spot path motion is applied before walking within the same frame.
		AdvanceSpotPath();

		// NOTE: 움직이는 경로의 애니메이션 처리:
		if (m_walkState == 1 && !IsSpeaking())
		{
			// Walking does not advance while speaking, so speech pauses a walk.
			if (m_turnIndex != -1)
			{
				m_turnTime += G.Game.m_deltaTime;
				if (m_turnTime >= m_obj.m_turnStepDuration)
				{
					m_turnTime = 0.0f;

					m_turnIndex++;
					// After the last intermediate direction the walk clip starts; without one the
					// stop clip stays.
					if (m_turnIndex >= m_turnDirs.Length)
					{
						m_turnIndex = -1;
						if (m_hasWalkAnim)
						{
							SetAnim(m_walkAnim);
						}
					}
					else
					{
						SetDir(m_turnDirs[m_turnIndex]);
					}
				}

				if (m_turnIndex != -1)
				{
					// 경로가 끝나기 전 까지는 직선으로 가는 애니메이션이 나와서는 안된다!
					return;
				}
			}
			AdvanceWalk();
		}


		// 따라가기 처리:
		if(m_leader != null && !IsSpeaking())
		{
			int ix = m_leader.GetColumn();
			int iy = m_leader.GetRow();
			// Re-targets only when the leader changes cell, so the follower is not re-pathed every
			// frame.
			if(m_leaderColumn != ix || m_leaderRow != iy)
			{
				m_leaderColumn = ix;
				m_leaderRow = iy;

				// Target is the centre of the leader's cell plus the (m_followColumnOffset, m_followRowOffset) offset, in pixels;
				// the names iy/ix are swapped but the values passed are x first, then y.
				iy = (m_leader.GetColumn() + m_followColumnOffset) * 16 + 8;
				ix = (m_leader.GetRow() + m_followRowOffset) * 16 + 8;

				// A stage-1 TALK message makes the follower face the leader on arrival through
				// Stop.
				Message msg = new Message();
				msg.m_command = (int)CMD.TALK;
				msg.m_sceneObj = m_leader;
				msg.m_stage = 1;
				// ignoreLock false passes the follow walk to WalkTo's lock flag as false.
				WalkTo(iy, ix, msg, false);
			}
		}

		Anim anim = GetAnim();
		AnimDir dir = GetAnimDir();

		if (anim == null || dir == null) return;

		bool frameTick = false;

		// A tick happens once m_frameTime reaches 1 / m_frameRate, for example 0.1 s at 10 frames
		// per second; leftover time is discarded.
		m_frameTime += G.Game.m_deltaTime;
		if (m_frameTime >= 1.0f / anim.m_frameRate)
		{
			m_frameTime = 0.0f;
			frameTick = true;
		}

		int prevIndexFrame = m_frameIndex;
		bool outFrameForBegin = false;
		if (frameTick)
		{
			// Non-NEUTRAL clips only draw random frames and never reach the end handling, so
			// goals, dialogs and end-of-clip triggers complete only for NEUTRAL clips.
			if (anim.m_profile != PROFILE.NEUTRAL)
			{
				NextRandomFrame();
			}
			else
			{
				m_frameIndex++;

				// The index past the end is kept for trigger checks: a six-frame clip stepping
				// beyond frame 5 records 6, equal to the frame count.
				prevIndexFrame = m_frameIndex;

				// Goal and dialog are copied first because SetAnim below clears them when falling
				// back to the idle animation.
				Goal animGoal = m_animGoal;
				string animDialog = m_animDialog;
				int animSentence = m_animSentence;

				// Without a loop end, the inner loop spans to the last frame.
				int finalFrame = (anim.m_loopEnd == -1) ? dir.GetFrameCount() - 1 : anim.m_loopEnd;
				// m_innerLoopCount == -1 marks the inner loop (frames m_loopStart..m_loopEnd) as done; m_loopRepeatCount == -1 loops it
				// forever, a positive value repeats it that many times, 0 never repeats.
				if (m_frameIndex > finalFrame && m_innerLoopCount != -1)
				{
					if (anim.m_loopRepeatCount == -1)
					{
						m_frameIndex = anim.m_loopStart;
					}
					else if (anim.m_loopRepeatCount > 0)
					{
						m_innerLoopCount++;
						if (m_innerLoopCount <= anim.m_loopRepeatCount)
						{
							m_frameIndex = anim.m_loopStart;
						}
						else
						{
							m_innerLoopCount = -1;
						}
					}
					else
					{
						m_innerLoopCount = -1;
					}
				}

				// After the last frame the whole clip restarts if m_repeatCount is -1, or up to m_repeatCount more
				// times; otherwise the clip ends.
				if (m_frameIndex >= dir.GetFrameCount())
				{
					if (anim.m_repeatCount == -1)
					{
						m_frameIndex = 0;
						m_innerLoopCount = 0;
					}
					else if (anim.m_repeatCount > 0)
					{
						m_loopCount++;
						if (m_loopCount <= anim.m_repeatCount)
						{
							m_frameIndex = 0;
							m_innerLoopCount = 0;
						}
						else
						{
							outFrameForBegin = true;
						}
					}
					else
					{
						outFrameForBegin = true;
					}
				}

				// The clip ended: the stop clip takes over and clears the goal and dialog, which
				// is why they were copied.
				if (outFrameForBegin)
				{
					SetAnim(m_stopAnim);

					// Speech waiting on the clip advances here, unless the timer already did so
					// this frame.
					if (!speechAdvanced && IsSpeaking())
					{
						if (G.Game.m_playingVoice == null || m_speechPageStart + m_speechPageLineCount < m_speechLines.Count)
						{
							NextSpeechPage();
						}
					}

					// The lock is released before the goal advances or the dialog starts.
					if (animGoal != null)
					{
						G.Game.m_isAnimationLocked = false;
						m_animGoal = null;
						animGoal.Next();
					}
					if (animDialog != string.Empty)
					{
						G.Game.m_isAnimationLocked = false;
						m_animDialog = string.Empty;
						m_animSentence = 0;
						G.Game.StartDialog(animDialog, animSentence);
					}
				}
			}
		}
		UpdateRects();

		// m_triggerFrame -2 uses the clip's own trigger frame, -1 means the clip's end, and any
		// other value is a frame index reached or passed.
		if (m_message != null && m_message.m_stage == 2 && G.Game.GetCurrentScene() != null)
		{
			bool flagEnd = false;
			switch (m_message.m_triggerFrame)
			{
				// The clip's trigger frame of -1 falls back to the end-of-clip rule.
				case -2:
					if (m_message.m_anim.m_triggerFrame == -1)
					{
						// Requires both stepping past the last frame and the clip ending, so
						// looping clips never trigger here.
						if (prevIndexFrame >= dir.GetFrameCount() && outFrameForBegin)
						{
							flagEnd = true;
						}

					}
					else
					{
						if (prevIndexFrame >= m_message.m_anim.m_triggerFrame)
						{
							flagEnd = true;
						}
					}
					break;
				case -1:
					if (prevIndexFrame >= dir.GetFrameCount() && outFrameForBegin)
					{
						flagEnd = true;
					}
					break;
				default:
					if (prevIndexFrame >= m_message.m_triggerFrame)
					{
						flagEnd = true;
					}
					break;
			}
			if (flagEnd)
			{
				Scene scene = G.Game.GetCurrentScene();

				// Fields are copied so m_message can be cleared before events fire, letting
				// handlers set a new message.
				int command = m_message.m_command;
				SceneObj sceneObj = m_message.m_sceneObj;
				SubObj subObj = m_message.m_subObj;
				Obj objA = m_message.m_objA;
				Obj objB = m_message.m_objB;
				bool twice = m_message.m_twice;
				SceneLabel label = m_message.m_label;
				SceneDoor door = m_message.m_door;
				string post = m_message.m_post;
				string dialogUid = m_message.m_dialogUid;
				int sentenceId = m_message.m_sentenceId;
				Goal goal = m_message.m_goal;
				int goalStateIndex = m_message.m_goalStateIndex;

				m_message = null;

				switch (command)
				{
					case (int)CMD.TOUCH:
						G.Game.FireTouchEvent(sceneObj.m_obj, subObj);
						break;
					case (int)CMD.USE:
						G.Game.FireUseEvent(sceneObj.m_obj, subObj);
						break;
					case (int)CMD.GIVE:
						G.Game.FireGiveEvent(objA, objB, subObj, twice);
						break;
					case (int)CMD.USE_ON:
						scene.FireLabelUseEvent(objA, label);
						break;
					case (int)CMD.SAY:
						scene.FireLabelEvent(label);
						break;
					case (int)CMD.EXIT:
						scene.FireDoorEvent(door);
						break;
					case (int)CMD.LOOK:
						scene.FirePostEvent(sceneObj.m_obj, post);
						break;
					case (int)CMD.TALK:
						{
							if (goal != null && goal.StateIndex == goalStateIndex)
							{
								goal.Next();
							}
							if (dialogUid != string.Empty)
							{
								G.Game.StartDialog(dialogUid, sentenceId);
							}
						}
						break;
				}
			}
		}

		// A trail frame is kept every m_trailInterval seconds; the list is trimmed to m_trailLength entries, newest
		// first.
		if (m_obj.m_hasTrail && (G.Game.m_time - m_trailTime) > m_obj.m_trailInterval)
		{
			Frame frame = GetFrame();
			if (frame != null)
			{
				m_trailFrames.Insert(0, frame);

				Rectangle r = m_fineRect;
				// The scroll is added back so Draw, which subtracts the current scroll, keeps
				// trail images at their world positions.
				r.x += m_scene.m_scroll * 10;
				m_trailRects.Insert(0, r);
				if (m_trailFrames.Count > m_obj.m_trailLength)
				{
					m_trailFrames.RemoveRange( m_obj.m_trailLength, m_trailFrames.Count - m_obj.m_trailLength );
					m_trailRects.RemoveRange( m_obj.m_trailLength, m_trailRects.Count - m_obj.m_trailLength );
				}

				m_trailTime = G.Game.m_time;
			}
		}
	}

	/// <summary>
	/// Moves one tick toward the router's current waypoint, snaps onto waypoints, detects the final
	/// arrival, adjusts direction and walk clip, and rolls back if an area refuses entry.
	/// </summary>
	public void AdvanceWalk()
	{
		// While the turn-in-place sequence runs (m_turnIndex != -1), no movement happens, so the object
		// pivots before walking.
		if (m_turnIndex != -1) return;

		// Needs an active sheet with a primary router, which WalkTo checked before walking began.
		Sheet sheet = m_sheets[m_sheetIndex];

		float speedX;
		float speedY;

		GetSpeed(out speedX, out speedY);

		m_scale = GetDepthScale(GetPixelY());

		// The waypoint is read before HasReachedWaypoint so a snap lands on the waypoint this step
		// aimed for.
		int waypointX = sheet.m_primaryRouter.m_waypointX;
		int waypointY = sheet.m_primaryRouter.m_waypointY;

		int lastX1K = m_x1K;
		int lastY1K = m_y1K;

		float radianDegree = m_walkAngle;

		// NOTE: 무조건 radian에서 상대적인 speedX와 speedY 성분을 강제로 만들고 있다.
		float fSin = Mathf.Abs(Mathf.Sin(radianDegree));
		// Speed is blended by the share of each axis: with heading pi/4 both weights are 0.5, so
		// speeds (100, 50) give 75 px/s. At scale 0.8 and 0.02 s that is a step of 1200 units,
		// about 848 on each axis.
		float fCos = Mathf.Abs(Mathf.Cos(radianDegree));
		float fTot = fSin + fCos;
		bool approximately = Mathf.Approximately(fTot, 0.0f);

		float fRateSpeedX = approximately ? 0.0f : fSin / fTot;
		float fRateSpeedY = approximately ? 0.0f : fCos / fTot;

		// The blended speed is then scaled by the depth scale taken at the current row.
		float speedMultiplyResult = (speedX * fRateSpeedX + speedY * fRateSpeedY);

		float fScaledSpeed = speedMultiplyResult * m_scale;
		int step1K = (int)(fScaledSpeed * G.Game.m_deltaTime * 1000.0f);
		// NOTE: radianDegree가 0,90,180,270도 일 때, Mathf.Sin과 Mathf.Cos 이 계산은 같은 결과를 리턴하지 못해, 16000 값을 초과하여
		// lastX1K와 lastY1K엔 16000이 고정으로 남아, 어디서 막혔는지 문제 파악이 어려웠었다!
		// (단, 정확히 0, 90, 180, 270도는 잘 되었나, 그 근처 (예: 0.00001245) 각도 일 때 안되었다!
		// 실수의 정밀도 때문인데,
		// HACK: 꺼림칙하기 때문에 일단 방어 코드를 넣어둔다!
		if (step1K >= 16000 - 1)
		{
			step1K = 16000 - 2;
		}
		// Checked before moving; when it returns true, the position snaps to the waypoint read
		// above and the heading is re-aimed at the router's current waypoint.
		bool finish = sheet.m_primaryRouter.HasReachedWaypoint(m_x1K, m_y1K, step1K);

		m_x1K += (int)( Mathf.Sin( radianDegree ) * step1K );
		m_y1K += (int)( Mathf.Cos( radianDegree ) * step1K );

		// The column and row are stored only when a waypoint is reached.
		if (finish)
		{
			m_x1K = waypointX;
			m_y1K = waypointY;
			m_column = m_x1K / 16000;
			m_row = m_y1K / 16000;

			// -1 from GetAngle becomes heading 0, as in WalkTo.
			m_walkAngle = G.GetAngle( m_x1K, m_y1K, sheet.m_primaryRouter.m_waypointX, sheet.m_primaryRouter.m_waypointY );
			if (m_walkAngle == -1.0f)
			{
				m_walkAngle = 0.0f;
			}
		}

		// The final arrival is detected one tick after snapping: the tick must start exactly on
		// the last waypoint.
		if (sheet.m_primaryRouter.m_waypointIndex == sheet.m_primaryRouter.m_lastWaypointIndex &&
			lastX1K == sheet.m_primaryRouter.m_waypointX && lastY1K == sheet.m_primaryRouter.m_waypointY)
		{
			// The object is centred in its cell, then Stop dispatches any message, and the END
			// event fires last.
			m_x1K = sheet.m_primaryRouter.m_waypointX;
			m_y1K = sheet.m_primaryRouter.m_waypointY;
			m_column = m_x1K / 16000;
			m_row = m_y1K / 16000;

			// HACK: 최종 위치가 Scene의 벽 너머일 수 있으니 좌표값을 보정해준다!
			m_x1K = G.CentreInCell(m_x1K);
			m_y1K = G.CentreInCell(m_y1K);
			Stop();

			Scene scene = G.Game.GetCurrentScene();
			scene.FireEvent(7, m_obj.m_uid, "END", false, false, null);
		}
		else
		{
			// A cell may require its own walk clip; it replaces the current clip when the names
			// differ.
			SceneCell cell = FindCellAtPixel( GetPixelX(), GetPixelY() );
			if (cell != null && cell.m_walkAnim != string.Empty &&
				m_anim != null && m_anim.m_name != cell.m_walkAnim)
			{
				SetAnim(cell.m_walkAnim);
			}

			// The direction is measured from the cell-centred position, so small offsets inside a
			// cell do not flip facing.
			float finalRadian = G.GetAngle( ( G.CentreInCell(m_x1K) ), G.CentreInCell(m_y1K), sheet.m_primaryRouter.m_waypointX, sheet.m_primaryRouter.m_waypointY );
			if (finalRadian != -1.0f)
			{
				int dir = G.GetDirectionOfAngle( finalRadian );
				if (dir != m_dir && m_anim != null && !m_anim.HasDir( dir ))
				{
					dir = G.GetSideOfAngle( finalRadian, m_dir );
				}
				if (dir != m_dir && m_anim != null && m_anim.HasDir( dir ))
				{
					// Outside mapped cells any direction the clip has is allowed; inside, the
					// cell's allowed-direction table must permit it.
					if (cell == null || cell.m_allowedDirs[dir])
					{
						SetDir(dir);
					}
				}
			}
		}

		// If an area refuses entry (TryEnterArea returns false), movement stops and the position rolls
		// back to where this tick began.
		if (!TryEnterArea())
		{
			// CancelWalk drops the message, and the position returns to the centre of the cell
			// where this tick began.
			CancelWalk(false);
			m_x1K = G.CentreInCell(lastX1K);
			m_y1K = G.CentreInCell(lastY1K);
			m_column = m_x1K / 16000;
			m_row = m_y1K / 16000;
			m_walkAngle = 0.0f;
			m_areaName = string.Empty;
		}
	}

	/// <summary>
	/// Moves along the selected spot path at each spot's speed, working in float pixels; a single
	/// tick may pass several spots. For example speed 60 at 0.05 s gives a 3-pixel budget: a spot 2
	/// pixels away is reached and 1 pixel remains toward the next.
	/// </summary>
	public void AdvanceSpotPath()
	{
		if (m_paths == null || m_paths[m_pathIndex] == null || !m_pathPlaying) return;

		SpotPath path = m_paths[m_pathIndex];
		if (m_obj == null || path.spots.Length < 2 || path.currentIndex >= path.spots.Length || path.paused) return;

		Spot currentSpot = path.spots[path.currentIndex];
		if (path.wait > 0.0f)
		{
			path.elapsed += G.Game.m_deltaTime;
			if (path.elapsed < path.wait) return;

			path.wait = 0.0f;
		}

		// The speed of the spot last reached sets this tick's budget.
		float tickSpeed = currentSpot.speed * G.Game.m_deltaTime;

		float x = m_x1K / 1000.0f;
		float y = m_y1K / 1000.0f;

		int prevIndexSpot = path.currentIndex;
		// Each pass aims at the spot after the current one and spends part of the remaining
		// budget.
		while (tickSpeed > 0.0f)
		{
			prevIndexSpot++;
			// Passing the last spot places the object at spot 0 and restarts the path.
			if (prevIndexSpot >= path.spots.Length)
			{
				x = path.spots[0].x;
				y = path.spots[0].y;
				path.currentIndex = 0;
				break;
			}

			Spot nextSpot = path.spots[prevIndexSpot];
			// Angle and distance use truncated integer pixels, so sub-pixel progress does not
			// change the heading.
			float finalRadian = G.GetAngle((int)x, (int)y, nextSpot.x, nextSpot.y);
			float dist = G.Distance((int)x, (int)y, nextSpot.x, nextSpot.y);

			if (tickSpeed < dist)
			{
				x += Mathf.Sin( finalRadian ) * tickSpeed;
				y += Mathf.Cos( finalRadian ) * tickSpeed;
				tickSpeed = 0.0f;
			}
			else
			{
				x += Mathf.Sin( finalRadian ) * dist;
				y += Mathf.Cos( finalRadian ) * dist;
				tickSpeed -= dist;

				path.currentIndex++;
				// Spots named other than "SPOT" raise scene event 10; a handler may halt the path
				// through paused.
				if (nextSpot.name != "SPOT")
				{
					m_scene.FireEvent(10, m_obj.m_uid, nextSpot.name, false, false, null);
					if (path.paused) break;
				}

				// A duration on the reached spot makes the path wait that many seconds before
				// moving on.
				float speedTimeOverride = path.spots[path.currentIndex].duration;
				if (speedTimeOverride > 0.0f)
				{
					path.wait = speedTimeOverride;
					path.elapsed = 0.0f;
					break;
				}
			}
		}

		// The float pixel position is converted back to thousandths.
		m_x1K = (int)(x * 1000.0f);
		m_y1K = (int)(y * 1000.0f);
	}

	/// <summary>
	/// Fires leave event 9 for the old area and enter event 8 for the new one. A handler that
	/// leaves the variable's value other than "0" refuses entry, and the method returns false.
	/// </summary>
	public bool TryEnterArea()
	{
		string keyBefore = m_areaName;

		m_areaName = GetAreaNameAt(GetPixelX(), GetPixelY());
		// No area change fires nothing.
		if (m_areaName == keyBefore) return true;

		Scene scene = G.Game.GetCurrentScene();
		if (scene == null) return true;

		// Leaving fires even when entry is later refused.
		if (keyBefore != string.Empty)
		{
			scene.FireEvent(9, m_obj.m_uid, keyBefore, false, false, null);
		}

		bool flagLeft = false;

		// Entering only the empty area, outside every area cell, cannot be refused.
		if (m_areaName != string.Empty)
		{
			Variable vLeft = new Variable();
			scene.FireEvent(8, m_obj.m_uid, m_areaName, false, false, vLeft);
			if (vLeft.m_value != "0")
			{
				flagLeft = true;
			}
		}

		return !flagLeft;
	}

	/// <summary>
	/// Places the current frame's rectangle on screen: the frame rect is offset by the object's box
	/// origin, scaled by depth, and added to the screen position. For example screen x 200, frame x
	/// 4, box x 16 and scale 0.5 give m_rect.x 194 and fine x 1940.
	/// </summary>
	public void UpdateRects()
	{
		if (m_obj == null) return;

		Rectangle aniRect;
		Rectangle topRect;

		Frame frame = GetFrame();
		if (frame == null)
		{
			aniRect.x = aniRect.y = aniRect.width = aniRect.height = 0;
			topRect.x = topRect.y = topRect.width = topRect.height = 0;
		}
		else
		{
			aniRect = frame.m_rect;
			topRect = aniRect;
		}

		int yForWorldPosFromScreenY = GetPixelY();
		m_scaleY = yForWorldPosFromScreenY;
		// A fixed depth keeps the scale constant but not the position.
		if(m_hasFixedDepth)
		{
			m_scaleY = m_y;
		}

		int screenX = m_scene.WorldToViewX(GetPixelX(), !m_isScreenFixed);
		int screenY = m_scene.WorldToViewY(yForWorldPosFromScreenY);

		m_scale = GetDepthScale(m_scaleY);
		// Rounded to whole pixels for m_rect; the fine rect below keeps tenths, truncated.
		m_rect.x = screenX + (int)Mathf.Round(( aniRect.x - m_obj.m_boxX ) * m_scale);
		m_rect.y = screenY + (int)Mathf.Round(( aniRect.y - m_obj.m_boxY ) * m_scale);
		m_rect.width = (int)Mathf.Round( (aniRect.width * m_scale) );
		m_rect.height = (int)Mathf.Round( (aniRect.height * m_scale) );

		// Tenths of a pixel let Draw position scaled sprites finer than one pixel.
		m_fineRect.x = (int)( screenX * 10.0f + ( topRect.x - m_obj.m_boxX ) * m_scale * 10.0f );
		m_fineRect.y = (int)( screenY * 10.0f + ( topRect.y - m_obj.m_boxY ) * m_scale * 10.0f );
		m_fineRect.width = (int)(topRect.width * m_scale * 10.0f);
		m_fineRect.height = (int)(topRect.height * m_scale * 10.0f);
	}

	/// <summary>
	/// Takes the next queued frame, or builds a new run of 0 to 6 frames when the queue hits -1.
	/// Frames split into three groups of count / 3; extra frames past 3 * count / 3 are never
	/// chosen.
	/// </summary>
	public void NextRandomFrame()
	{
		AnimDir animDir = GetAnimDir();
		if (animDir == null || animDir.GetFrameCount() == 0) return;

		// SetDir leaves the index at -1, so the first call reads slot 0.
		m_randomFrameIndex++;
		// A queued index beyond the current clip's frame count falls back to frame 0.
		int nFrameIndex = m_randomFrames[m_randomFrameIndex];
		if (nFrameIndex != -1)
		{
			if (nFrameIndex < animDir.GetFrameCount())
			{
				m_frameIndex = nFrameIndex;
			}
			else
			{
				m_frameIndex = 0;
			}
			return;
		}

		{
			// Profiles outside the three groups keep a run length of 0, so the run is empty and
			// the frame becomes 0.
			int runLength = 0;
			switch (m_anim.m_profile)
			{
				case PROFILE.ARROGANT:
				case PROFILE.CALM:
				case PROFILE.MODEST:
					runLength = G.Random(4, 6);
					break;
				case PROFILE.NEUTRAL:
				case PROFILE.PROUD:
				case PROFILE.SHY:
					runLength = G.Random(2, 5);
					break;
				case PROFILE.ANGRY:
				case PROFILE.HYSTERIC:
				case PROFILE.NERVOUS:
					runLength = G.Random(1, 3);
					break;
			}

			// The frames are split into three equal groups; fewer than 3 frames leaves the frame
			// unchanged, and the run stays at its end so the next call tries again.
			int splitCnt = animDir.GetFrameCount() / 3;
			// The index is stepped back so the next call reads the same -1 and retries.
			if(splitCnt == 0)
			{
				m_randomFrameIndex--;
				return;
			}
			int idNow = m_frameIndex / splitCnt;

			// From the first group the next run jumps to group 1 or 2 at profile-specific odds;
			// from any other group it returns to group 0. For example with 9 frames at frame 1,
			// MODEST picks group 2 one time in six, otherwise frames 3 to 5.
			int idSpecial = 0;
			if (idNow == 0)
			{
				switch (m_anim.m_profile)
				{
					case PROFILE.MODEST:
					case PROFILE.NERVOUS:
					case PROFILE.SHY:
						idSpecial = G.Random(6) == 0 ? 2 : 1;
						break;
					case PROFILE.NEUTRAL:
					case PROFILE.CALM:
					case PROFILE.HYSTERIC:
						idSpecial = G.Random(2) == 0 ? 1 : 2;
						break;
					case PROFILE.ANGRY:
					case PROFILE.ARROGANT:
					case PROFILE.PROUD:
						idSpecial = G.Random(6) == 0 ? 1 : 2;
						break;
				}
			}

			// The run replaces the queue and starts at its first entry.
			m_randomFrameIndex = 0;

			// Terminator placed after runLength entries; runLength is at most 6, within the 7-slot array.
			m_randomFrames[runLength] = -1;

			int randomFrame;

			for(int i=0; i<runLength; ++i)
			{
				do
				{
					// A frame inside the chosen group: group start plus a random offset below
					// splitCnt.
					randomFrame = idSpecial * splitCnt + G.Random(splitCnt);
					// No frame repeats twice in a row; NEUTRAL also avoids the same position
					// within a group. A group of one frame has no other to pick.
					if(splitCnt > 1 && i > 0 && randomFrame == m_randomFrames[i-1])
					{
						continue;
					}

					if( m_anim.m_profile == PROFILE.NEUTRAL && splitCnt > 1 &&
						i>0 && m_randomFrames[i-1] % splitCnt == randomFrame % splitCnt)
					{
						continue;
					}

					m_randomFrames[i] = randomFrame;
					break;
				} while (true);
			}

			// An empty run shows frame 0.
			m_frameIndex = (m_randomFrames[m_randomFrameIndex] == -1) ? 0 : m_randomFrames[m_randomFrameIndex];
		}
	}

	/// <summary>
	/// Trail images draw before the main frame so the current frame appears on top.
	/// </summary>
	public void Draw()
	{
		if (m_visibility != 1 || m_obj.m_isHidden) return;

		// Fade is based on m_trailLength, so a shorter stored trail still uses the same fade
		// steps.
		if (m_obj.m_hasTrail)
		{
			for (int i = 0; i < m_trailFrames.Count; i++)
			{
				// Older trail frames fade linearly, e.g. with m_trailLength = 4 the alphas are 0.75, 0.5,
				// 0.25, 0.
				float transparency = 1.0f - (float)( i + 1 ) / m_obj.m_trailLength;

				Frame trFrame = m_trailFrames[i];
				if (trFrame == null || trFrame.m_sprite == null) continue;

				// The current scroll is subtracted to undo the scroll stored when the frame was
				// recorded.
				Rectangle r = m_trailRects[i];
				r.x -= m_scene.m_scroll * 10;
				G.Device.Draw(trFrame, r, transparency);
			}
		}

		Frame frame = GetFrame();
		// The off-screen test uses whole pixels taken from the tenth-pixel rectangle.
		if (frame != null && frame.m_sprite != null && !m_scene.IsOffScreen(m_fineRect.x / 10, m_fineRect.width / 10))
		{
			// The blend path sets the shared material's texture for this draw and clears it
			// afterwards.
			if (m_blendMode == BLENDMODE.NONE)
			{
				G.Device.Draw(frame, m_fineRect, 1.0f);
			}
			else
			{
				G.BlendMaterial.mainTexture = frame.m_sprite.m_texture;

				G.Device.SetFineRect(m_fineRect);
				G.Device.SetSource(frame.m_source, frame.m_sprite.m_width, frame.m_sprite.m_height, frame.m_isRotated, frame.m_isFlipped);
				G.Device.Render(G.BlendMaterial, 1.0f);
				G.Device.ResetSource();

				G.BlendMaterial.mainTexture = null;
			}
		}
	}

	/// <summary>
	/// Lays out the current page above the anchor, keeps it inside the view by one font space,
	/// scrolls once if it spills past the view edge, and draws it in the object's text colour.
	/// </summary>
	public void DrawSpeech()
	{
		if (m_speechPageStart == -1 || G.Game.m_subtitle == SUBTITLE.NONE || !G.Game.m_isSpeechTextEnabled) return;

		// Lines with zero height do not count; with none left, nothing is drawn.
		int cnt = 0;
		for (int i = 0; i < m_speechPageLineCount; i++)
		{
			int index = m_speechPageStart + i;
			if (m_speechPageSizes[index].y == 0) continue;
			cnt++;
		}
		if (cnt == 0) return;

		string[] textArray = new string[cnt];
		Point[] pointArray = new Point[cnt];

		int marginScreen = G.Game.GetFont().m_spaceWidth;
		int marginUp = G.Game.GetFont().m_rowHeight / 2; // marginUp = marginDown 와 같다고 가정하고 변수를 하나만 만듬.

		// NOTE: 대화할 사물의 screenPos를 구하는 부분
		int screenX;
		int screenY;
		// Narrator text is centred at the bottom of the view.
		if (m_obj == null)
		{
			screenX = G.Game.m_viewRect.width / 2;
			screenY = G.Game.m_viewRect.height; // NOTE: 사운드 형태로 출력되는 대사의 스크린Y 값을 찾고 있으므로, height가 기준이다!
		}
		else
		{
			screenX = m_scene.WorldToScreenX( m_speechAnchor.x );
			screenY = m_scene.WorldToScreenY( m_speechAnchor.y );
		}
		// The anchor is kept half a row above the bottom edge.
		if (screenY > G.Game.m_viewRect.height - marginUp) // margin값이 아직 화면아래에 텍스트가 잘리지 않는가?
		{
			screenY = G.Game.m_viewRect.height - marginUp; // 텍스트가 화면밖으로 날아가지 않도록 하드코어딩~
		}

		// The page's world x extent decides whether and which way the scene scrolls.
		int worldMinX = m_scene.m_width;
		int worldMaxX = 0;
		for (int i = 0; i < m_speechPageLineCount; i++)
		{
			int index = m_speechPageStart + i;
			if (m_speechPageSizes[index].y != 0)
			{
				// 내용 중 가장 화면 밖으로 넘어간 좌측 부분의 값을 얻어옴.
				int worldX = m_scene.ScreenToWorldX( screenX - m_speechPageSizes[index].x / 2 + m_speechLineRects[index].x );
				if (worldX < worldMinX)
				{
					worldMinX = worldX;
				}

				// 내용 중 가장 화면 밖으로 넘어간 우측 부분의 값을 얻어옴.
				worldX = m_scene.ScreenToWorldX( screenX - m_speechPageSizes[index].x / 2 + m_speechLineRects[index].Right() );
				if (worldX > worldMaxX)
				{
					worldMaxX = worldX;
				}
			}
		}

		// Left overflow wins when both edges are past the view.
		int screenMinX = m_scene.WorldToViewX(worldMinX, true);
		int screenMaxX = m_scene.WorldToViewX(worldMaxX, true);
		// Scrolling happens once per page because NextSpeechPage resets the flag.
		if (!m_speechScrolled)
		{
			m_speechScrolled = true;
			if (screenMinX < 0)
			{
				m_scene.ScrollToEdge(worldMinX, true);
			}
			else if (screenMaxX > G.Game.m_viewRect.width)
			{
				m_scene.ScrollToEdge(worldMaxX, false);
			}
		}

		// The text hangs above this bottom line by the page height.
		int textBottomY = screenY;
		// NOTE: 천장에 붙어서 위에가 잘리는가?
		if (screenY - m_speechPageSizes[m_speechPageStart].y < 0) // marginUp 값만큼 아래로 내려가 있다면?
		{
			// The bottom line moves down to the page height so the top edge sits at 0; for example
			// screen y 30 with page height 50 gives 50.
			textBottomY = screenY - ( screenY - m_speechPageSizes[m_speechPageStart].y );	// 아무리 큰 마진이더라도, 윗 쪽만큼은 항상 보여야 한다.
		}

		// Each side keeps its largest overflow, and both shifts apply to every line, so lines keep
		// their relative layout.
		int leftOverflow = 0;
		int rightOverflow = 0;
		for (int i = 0; i < m_speechPageLineCount; i++)
		{
			int index = m_speechPageStart + i;
			if (m_speechPageSizes[index].y == 0) continue;

			// 겉 틀이 안 잘리나?
			int lineX = screenX - m_speechPageSizes[index].x / 2 + m_speechLineRects[index].x;
			if (lineX < marginScreen)
			{
				lineX = marginScreen - lineX;
				if (lineX > leftOverflow)
				{
					leftOverflow = lineX;
				}
			}
			else if (lineX + m_speechLineRects[index].width > G.Game.m_viewRect.width - marginScreen)
			{
				lineX = lineX + m_speechLineRects[index].width - (G.Game.m_viewRect.width - marginScreen);
				if (lineX > rightOverflow)
				{
					rightOverflow = lineX;
				}
			}
		}

		// k counts only the lines kept by the first pass, so it matches the array lengths.
		int j = 0;
		int k = 0;
		for (; j < m_speechPageLineCount; j++)
		{
			int index = m_speechPageStart + j;
			if (m_speechPageSizes[index].y == 0) continue;

			// 밑 그림자 기준으로 배치.
			int lineX = screenX - m_speechPageSizes[index].x / 2 + m_speechLineRects[index].x;
			lineX += leftOverflow;
			lineX -= rightOverflow;

			// Each line's y is its offset inside the page from the page's top above the bottom
			// line.
			int lineY = textBottomY - m_speechPageSizes[index].y + m_speechLineRects[index].y;

			textArray[k] = m_speechLines[index];
			pointArray[k] = new Point(lineX, lineY);

			k++;
		}

		// The narrator uses the game's text colour; objects use their own.
		if (m_obj == null)
		{
			G.Game.GetFont().Draw( G.Game.m_textColor, ref textArray, ref pointArray, 1.0f );
		}
		else
		{
			G.Game.GetFont().Draw( m_obj.m_textColor, ref textArray, ref pointArray, 1.0f );
		}
	}
}
