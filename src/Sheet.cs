/*
 * Holds scene cells with lookups by int and by name, extra cells and two routers; nothing here
 * fills them.
 */
using System.Collections.Generic;

public class Sheet
{
  public SceneCell[] m_cells;
  public Dictionary<int, SceneCell> m_mapCellByIndex;
  public Dictionary<string, SceneCell> m_mapCellByName;
  public SceneCell[] m_extraCells;
  public Router m_primaryRouter;
  public Router m_secondaryRouter;

  public Sheet()
  {
  }
}
