using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A character with an inventory (m_inventory), a scroll offset into it (m_inventoryScroll), and scripted events.
/// </summary>
public class Player
{
	public string m_uid = string.Empty;
	public bool m_scrollingEnabledDefault = true;
	public bool m_unusedFlagDefault = true;
	public bool m_dump;
	public bool m_usesRouter;
	public bool m_scrollingEnabled;
	public bool m_unusedFlag;
	public List<Obj> m_inventory = new List<Obj>();
	public UserEvent[] m_events;
	public Sprite m_icon;
	public Obj m_obj;
	public SceneObj m_sceneObj;
	public int m_inventoryScroll;
	public Scene m_lastScene;
	public int m_lastX1K = -1;
	public int m_lastY1K = -1;

	/// <summary>
	/// Unloads inventory icons before clearing the list. Restores m_scrollingEnabled and m_unusedFlag from their defaults
	/// m_scrollingEnabledDefault and m_unusedFlagDefault.
	/// </summary>
	public void Reset()
	{
		UnloadContent();
		m_sceneObj = null;
		for (int index = 0; index < m_inventory.Count; index++) {
			if (m_inventory[index].m_icon != null)
				m_inventory[index].m_icon.UnloadContent();
			if (m_inventory[index].m_hoverIcon != null)
				m_inventory[index].m_hoverIcon.UnloadContent();
		}
		m_inventory.Clear();
		m_obj = null;
		m_scrollingEnabled = m_scrollingEnabledDefault;
		m_unusedFlag = m_unusedFlagDefault;
		m_lastScene = null;
		m_lastX1K = -1;
		m_lastY1K = -1;
	}

	/// <summary>
	/// The field order must match Restore. Items are stored by name, and an empty string stands for
	/// none.
	/// </summary>
	public void Save(Stream stream)
	{
		G.WriteBool(stream, m_scrollingEnabled);
		G.WriteBool(stream, m_unusedFlag);
		G.WriteString(stream, m_obj == null ? string.Empty : m_obj.m_uid);
		G.WriteInt(stream, m_inventory.Count);
		for (int index = 0; index < m_inventory.Count; index++)
			G.WriteString(stream, m_inventory[index].m_uid);
		G.WriteString(stream, m_lastScene == null ? string.Empty : m_lastScene.m_uid);
		G.WriteInt(stream, m_lastX1K);
		G.WriteInt(stream, m_lastY1K);
	}

	public void Restore(Asset asset)
	{
		m_scrollingEnabled = asset.ReadBool();
		m_unusedFlag = asset.ReadBool();
		// If a stored name resolves to null, AddItem skips it and that item drops out of the
		// inventory.
		m_obj = G.Game.FindObj(asset.ReadString());
		int count = asset.ReadInt();
		for (int index = 0; index < count; ++index)
			AddItem(G.Game.FindObj(asset.ReadString()));
		m_lastScene = G.Game.FindScene(asset.ReadString());
		m_lastX1K = asset.ReadInt();
		m_lastY1K = asset.ReadInt();
	}

	public void LoadContent()
	{
	}

	public void UnloadContent()
	{
		m_inventoryScroll = 0;
	}

	public bool IsBuiltIn()
	{
		return m_uid == string.Empty;
	}

	/// <summary>
	/// Ignores null and duplicates. Icons are loaded unless m_dump is set. If the asset cannot be
	/// opened, the item is still added, just without icons.
	/// </summary>
	public void AddItem(Obj obj)
	{
		if (obj == null || m_inventory.IndexOf(obj) != -1)
			return;
		m_inventory.Add(obj);
		if (m_dump)
			return;
		Asset asset = G.OpenAsset(G.GraphicsFile);
		if (asset != null)
		{
			if (obj.m_icon != null)
				obj.m_icon.LoadContent(asset);
			if (obj.m_hoverIcon != null)
				obj.m_hoverIcon.LoadContent(asset);
			asset.Close();
		}
	}

	/// <summary>
	/// Re-clamps the scroll offset after removal so it cannot point past the end of the list.
	/// </summary>
	public void RemoveItem(Obj obj)
	{
		int index = m_inventory.IndexOf(obj);
		if (index == -1)
			return;
		m_inventory.RemoveAt(index);
		ClampInventoryScroll();
		if (m_dump)
			return;
		if (obj.m_icon != null)
			obj.m_icon.UnloadContent();
		if (obj.m_hoverIcon != null)
			obj.m_hoverIcon.UnloadContent();
	}

	public bool HasItem(Obj obj)
	{
		return obj != null && m_inventory.IndexOf(obj) != -1;
	}

	/// <summary>
	/// Keeps m_inventoryScroll between 0 and Count minus m_itemSlotCount (the visible slots). Example: with 6 slots and 9
	/// items the offset is at most 3. With 6 or fewer items it is always 0.
	/// </summary>
	public void ClampInventoryScroll()
	{
		if (m_inventoryScroll < 0)
		{
			m_inventoryScroll = 0;
			return;
		}
		int spareSlots = G.Game.m_itemSlotCount - m_inventory.Count;
		if (spareSlots >= 0)
		{
			m_inventoryScroll = 0;
			return;
		}
		if (m_inventoryScroll > -spareSlots)
		{
			m_inventoryScroll = m_inventory.Count - G.Game.m_itemSlotCount;
			return;
		}
	}

	/// <summary>
	/// Returns the item under a view point. Returns null if the panel is hidden, the point is
	/// outside it, or the slot is empty. Slot rectangles start at m_slotRects[1].
	/// </summary>
	public Obj FindItemAt(int xView, int yView)
	{
		if (!G.Game.m_isInventoryOpen)
			return null;
		if (!G.Game.m_viewRect.Contains(xView, yView))
			return null;
		int itemIndex = m_inventoryScroll;
		for (int index = 0; index < G.Game.m_itemSlotCount; ++index)
		{
			if (itemIndex >= m_inventory.Count)
				break;
			if (G.Game.m_slotRects[index + 1].Contains(xView, yView))
				return m_inventory[itemIndex];
			++itemIndex;
		}
		return null;
	}

	/// <summary>
	/// Returns a router only when m_usesRouter is set and m_sheetIndex indexes into the sheets of m_sceneObj.
	/// </summary>
	public Router GetRouter()
	{
		if (!m_usesRouter)
			return null;
		if (m_sceneObj == null)
			return null;
		if (m_sceneObj.m_sheets == null)
			return null;
		if (m_sceneObj.m_sheets.Length == 0 || m_sceneObj.m_sheetIndex >= m_sceneObj.m_sheets.Length)
			return null;
		Sheet sheet = m_sceneObj.m_sheets[m_sceneObj.m_sheetIndex];
		return sheet == null ? null : sheet.m_secondaryRouter;
	}

	public void ClearRoute()
	{
		Router router = GetRouter();
		if (router == null)
			return;
		router.ClearPath();
	}

	/// <summary>
	/// Fires every type-22 event and returns true if any fired.
	/// </summary>
	public bool FireClickEvents()
	{
		bool fired = false;
		for (int index = 0; index < m_events.Length; ++index)
		{
			if (m_events[index].m_type != 22)
				continue;
			m_events[index].m_script.Run();
			fired = true;
		}
		return fired;
	}

	public bool FireEvent(int type, string param1, string param2, bool alreadyFound = false, bool twice = false)
	{
		bool found = false;
		for (int index = 0; index < m_events.Length; ++index)
		{
			if (m_events[index].m_type == type && m_events[index].m_param1 == param1 && m_events[index].m_param2 == param2)
			{
				found = true;
				m_events[index].m_script.Run();
			}
		}
		if (twice && type == 5)
		{
			for (int index = 0; index < m_events.Length; ++index)
			{
				if (m_events[index].m_type == type && m_events[index].m_param1 == param2 && m_events[index].m_param2 == param1)
				{
					found = true;
					m_events[index].m_script.Run();
				}
			}
		}
		if (!found && !alreadyFound)
		{
			for (int index = 0; index < m_events.Length; ++index)
			{
				if (m_events[index].m_type == type && m_events[index].m_param1 == param1 && m_events[index].m_param2 == "*")
				{
					found = true;
					m_events[index].m_script.Run();
				}
			}
			if (!found)
			{
				for (int index = 0; index < m_events.Length; ++index)
				{
					if (m_events[index].m_type == type && m_events[index].m_param1 == "*" && m_events[index].m_param2 == "*")
					{
						found = true;
						m_events[index].m_script.Run();
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Route points in m_pathCells are flat x,y pairs in 16-pixel cells, shifted by the scroll of GetCurrentScene.
	/// Example: cell (3, 2) with scroll 10 draws at (38, 32).
	/// </summary>
	public void Draw()
	{
		if (G.Game.IsUIVisible())
		{
			Router router = GetRouter();
			if (router != null && router.m_pathCells.Count > 2)
			{
				G.FillMaterial.color = new Color(1f, 1f, 1f);
				Color color = new Color(0.0f, 0.5f, 1f);
				for (int index = 0; index < router.m_pathCells.Count - 2; index += 2)
				{
					int cellX1 = router.m_pathCells[index];
					int cellY1 = router.m_pathCells[index + 1];
					int cellX2 = router.m_pathCells[index + 2];
					int cellY2 = router.m_pathCells[index + 3];
					int x1 = cellX1 * 16 - G.Game.GetCurrentScene().m_scroll;
					int y1 = cellY1 * 16;
					int x2 = cellX2 * 16 - G.Game.GetCurrentScene().m_scroll;
					int y2 = cellY2 * 16;
					if (cellX2 != 0 || cellY2 != 0)
					{
						// Adjacent cells get no line; only jumps longer than one cell are drawn.
						if (Mathf.Abs(cellX1 - cellX2) > 1 || Mathf.Abs(cellY1 - cellY2) > 1)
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
					int cellX = router.m_pathCells[index];
					int cellY = router.m_pathCells[index + 1];
					int x = cellX * 16 - G.Game.GetCurrentScene().m_scroll;
					int y = cellY * 16;
					if (cellX != 0 || cellY != 0)
					{
						Rectangle rectangle = new Rectangle(x, y, 16, 16);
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
		int itemIndex = m_inventoryScroll;
		for (int index = 0; index < G.Game.m_itemSlotCount; ++index)
		{
			if (itemIndex >= m_inventory.Count)
				break;
			Obj obj = m_inventory[itemIndex];
			if (obj != null && obj.m_icon != null && obj.m_icon.m_material != null)
				G.Device.Draw(obj.m_icon.m_material, G.Game.m_slotRects[index + 1], 1f);
			++itemIndex;
		}
		// Other players' icons follow the inventory slots after one skipped rectangle. This player
		// takes no slot, but a null entry still uses one.
		int slotIndex = G.Game.m_itemSlotCount + 2;
		for (int partyIndex = 0; partyIndex < G.Game.m_party.Length; partyIndex++)
		{
			Player player = G.Game.m_party[partyIndex];
			if (player == this)
				continue;
			if (player != null && player.m_icon != null && player.m_icon.m_material != null)
				G.Device.Draw(player.m_icon.m_material, G.Game.m_slotRects[slotIndex], 1f);
			++slotIndex;
		}
	}
}
