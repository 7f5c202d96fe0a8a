using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A character with an inventory (_54), a scroll offset into it (_347), and scripted events.
/// </summary>
public class Player
{
	public string _1 = string.Empty;
	public bool _417 = true;
	public bool _418 = true;
	public bool m_dump;
	public bool _419;
	public bool _420;
	public bool _421;
	public List<Obj> _54 = new List<Obj>();
	public UserEvent[] _394;
	public Sprite _389;
	public Obj _397;
	public SceneObj _422;
	public int _347;
	public Scene m_lastScene;
	public int m_lastX1K = -1;
	public int m_lastY1K = -1;

	/// <summary>
	/// Unloads inventory icons before clearing the list. Restores _420 and _421 from their defaults
	/// _417 and _418.
	/// </summary>
	public void __30()
	{
		__54();
		_422 = null;
		for (int index = 0; index < _54.Count; index++) {
			if (_54[index]._389 != null)
				_54[index]._389.UnloadContent();
			if (_54[index]._390 != null)
				_54[index]._390.UnloadContent();
		}
		_54.Clear();
		_397 = null;
		_420 = _417;
		_421 = _418;
		m_lastScene = null;
		m_lastX1K = -1;
		m_lastY1K = -1;
	}

	/// <summary>
	/// The field order must match __32. Items are stored by name, and an empty string stands for
	/// none.
	/// </summary>
	public void __31(Stream stream)
	{
		G.WriteBool(stream, _420);
		G.WriteBool(stream, _421);
		G.WriteString(stream, _397 == null ? string.Empty : _397._1);
		G.WriteInt(stream, _54.Count);
		for (int index = 0; index < _54.Count; index++)
			G.WriteString(stream, _54[index]._1);
		G.WriteString(stream, m_lastScene == null ? string.Empty : m_lastScene.m_uid);
		G.WriteInt(stream, m_lastX1K);
		G.WriteInt(stream, m_lastY1K);
	}

	public void __32(Asset asset)
	{
		_420 = asset.ReadBool();
		_421 = asset.ReadBool();
		// If a stored name resolves to null, __227 skips it and that item drops out of the
		// inventory.
		_397 = G.Game.FindObj(asset.ReadString());
		int num = asset.ReadInt();
		for (int index = 0; index < num; ++index)
			__227(G.Game.FindObj(asset.ReadString()));
		m_lastScene = G.Game.FindScene(asset.ReadString());
		m_lastX1K = asset.ReadInt();
		m_lastY1K = asset.ReadInt();
	}

	public void __53()
	{
	}

	public void __54()
	{
		_347 = 0;
	}

	public bool __226()
	{
		return _1 == string.Empty;
	}

	/// <summary>
	/// Ignores null and duplicates. Icons are loaded unless m_dump is set. If the asset cannot be
	/// opened, the item is still added, just without icons.
	/// </summary>
	public void __227(Obj obj)
	{
		if (obj == null || _54.IndexOf(obj) != -1)
			return;
		_54.Add(obj);
		if (m_dump)
			return;
		Asset asset = G.OpenAsset(G.GraphicsFile);
		if (asset != null)
		{
			if (obj._389 != null)
				obj._389.LoadContent(asset);
			if (obj._390 != null)
				obj._390.LoadContent(asset);
			asset.Close();
		}
	}

	/// <summary>
	/// Re-clamps the scroll offset after removal so it cannot point past the end of the list.
	/// </summary>
	public void __228(Obj obj)
	{
		int index = _54.IndexOf(obj);
		if (index == -1)
			return;
		_54.RemoveAt(index);
		__230();
		if (m_dump)
			return;
		if (obj._389 != null)
			obj._389.UnloadContent();
		if (obj._390 != null)
			obj._390.UnloadContent();
	}

	public bool __229(Obj obj)
	{
		return obj != null && _54.IndexOf(obj) != -1;
	}

	/// <summary>
	/// Keeps _347 between 0 and Count minus m_itemSlotCount (the visible slots). Example: with 6 slots and 9
	/// items the offset is at most 3. With 6 or fewer items it is always 0.
	/// </summary>
	public void __230()
	{
		if (_347 < 0)
		{
			_347 = 0;
			return;
		}
		int num = G.Game.m_itemSlotCount - _54.Count;
		if (num >= 0)
		{
			_347 = 0;
			return;
		}
		if (_347 > -num)
		{
			_347 = _54.Count - G.Game.m_itemSlotCount;
			return;
		}
	}

	/// <summary>
	/// Returns the item under a view point. Returns null if the panel is hidden, the point is
	/// outside it, or the slot is empty. Slot rectangles start at m_slotRects[1].
	/// </summary>
	public Obj __231(int xView, int yView)
	{
		if (!G.Game.m_isInventoryOpen)
			return null;
		if (!G.Game.m_viewRect.Contains(xView, yView))
			return null;
		int num = _347;
		for (int index = 0; index < G.Game.m_itemSlotCount; ++index)
		{
			if (num >= _54.Count)
				break;
			if (G.Game.m_slotRects[index + 1].Contains(xView, yView))
				return _54[num];
			++num;
		}
		return null;
	}

	/// <summary>
	/// Returns a router only when _419 is set and m_sheetIndex indexes into the sheets of _422.
	/// </summary>
	public Router __167()
	{
		if (!_419)
			return null;
		if (_422 == null)
			return null;
		if (_422.m_sheets == null)
			return null;
		if (_422.m_sheets.Length == 0 || _422.m_sheetIndex >= _422.m_sheets.Length)
			return null;
		Sheet router1 = _422.m_sheets[_422.m_sheetIndex];
		return router1 == null ? null : router1.m_secondaryRouter;
	}

	public void __232()
	{
		Router router = __167();
		if (router == null)
			return;
		router.ClearPath();
	}

	/// <summary>
	/// Fires every type-22 event and returns true if any fired.
	/// </summary>
	public bool __233()
	{
		bool flag = false;
		for (int index = 0; index < _394.Length; ++index)
		{
			if (_394[index].m_type != 22)
				continue;
			_394[index].m_script.__323();
			flag = true;
		}
		return flag;
	}

	public bool __219(int type, string param1, string param2, bool alreadyFound = false, bool twice = false)
	{
		bool flag = false;
		for (int index = 0; index < _394.Length; ++index)
		{
			if (_394[index].m_type == type && _394[index].m_param1 == param1 && _394[index].m_param2 == param2)
			{
				flag = true;
				_394[index].m_script.__323();
			}
		}
		if (twice && type == 5)
		{
			for (int index = 0; index < _394.Length; ++index)
			{
				if (_394[index].m_type == type && _394[index].m_param1 == param2 && _394[index].m_param2 == param1)
				{
					flag = true;
					_394[index].m_script.__323();
				}
			}
		}
		if (!flag && !alreadyFound)
		{
			for (int index = 0; index < _394.Length; ++index)
			{
				if (_394[index].m_type == type && _394[index].m_param1 == param1 && _394[index].m_param2 == "*")
				{
					flag = true;
					_394[index].m_script.__323();
				}
			}
			if (!flag)
			{
				for (int index = 0; index < _394.Length; ++index)
				{
					if (_394[index].m_type == type && _394[index].m_param1 == "*" && _394[index].m_param2 == "*")
					{
						flag = true;
						_394[index].m_script.__323();
					}
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// Route points in m_pathCells are flat x,y pairs in 16-pixel cells, shifted by the scroll of GetCurrentScene.
	/// Example: cell (3, 2) with scroll 10 draws at (38, 32).
	/// </summary>
	public void __29()
	{
		if (G.Game.IsUIVisible())
		{
			Router router = __167();
			if (router != null && router.m_pathCells.Count > 2)
			{
				G.FillMaterial.color = new Color(1f, 1f, 1f);
				Color color = new Color(0.0f, 0.5f, 1f);
				for (int index = 0; index < router.m_pathCells.Count - 2; index += 2)
				{
					int num1 = router.m_pathCells[index];
					int num2 = router.m_pathCells[index + 1];
					int num3 = router.m_pathCells[index + 2];
					int num4 = router.m_pathCells[index + 3];
					int x1 = num1 * 16 - G.Game.GetCurrentScene().m_scroll;
					int y1 = num2 * 16;
					int x2 = num3 * 16 - G.Game.GetCurrentScene().m_scroll;
					int y2 = num4 * 16;
					if (num3 != 0 || num4 != 0)
					{
						// Adjacent cells get no line; only jumps longer than one cell are drawn.
						if (Mathf.Abs(num1 - num3) > 1 || Mathf.Abs(num2 - num4) > 1)
						{
							int borderSize = 7;
							G.Device.DrawLine(x1 + borderSize, y1 + borderSize, x2 + borderSize, y2 + borderSize, color, 3);
						}
					}
				}
				// Starts at the second pair, so the first point gets no cell box. Pairs at (0, 0)
				// are skipped.
				for (int index = 2; index < router.m_pathCells.Count; index += 2)
				{
					int num1 = router.m_pathCells[index];
					int num2 = router.m_pathCells[index + 1];
					int num3 = num1 * 16 - G.Game.GetCurrentScene().m_scroll;
					int num4 = num2 * 16;
					if (num1 != 0 || num2 != 0)
					{
						Rectangle rectangle = new Rectangle(num3, num4, 16, 16);
						if (G.Game.m_walkMarkSprite == null)
							G.Device.Draw(G.FillMaterial, rectangle, 1f);
						else
							G.Device.Draw(G.Game.m_walkMarkSprite.m_material, rectangle, 1f);
					}
				}
				G.FillMaterial.color = new Color(0.0f, 0.0f, 0.0f);
			}
		}
		if (!G.Game.m_isInventoryOpen)
			return;
		int num5 = _347;
		for (int index = 0; index < G.Game.m_itemSlotCount; ++index)
		{
			if (num5 >= _54.Count)
				break;
			Obj obj = _54[num5];
			if (obj != null && obj._389 != null && obj._389.m_material != null)
				G.Device.Draw(obj._389.m_material, G.Game.m_slotRects[index + 1], 1f);
			++num5;
		}
		// Other players' icons follow the inventory slots after one skipped rectangle. This player
		// takes no slot, but a null entry still uses one.
		int index1 = G.Game.m_itemSlotCount + 2;
		for (int index2 = 0; index2 < G.Game.m_party.Length; index2++)
		{
			Player player = G.Game.m_party[index2];
			if (player == this)
				continue;
			if (player != null && player._389 != null && player._389.m_material != null)
				G.Device.Draw(player._389.m_material, G.Game.m_slotRects[index1], 1f);
			++index1;
		}
	}
}
