using System.Collections.Generic;

/// <summary>
/// Cells are kept as an array plus lookups by index and by name.
/// </summary>
public class Sheet
{
  public SceneCell[] _423;
  public Dictionary<int, SceneCell> m_mapCellByIndex;
  public Dictionary<string, SceneCell> _599;
  public SceneCell[] _600;
  public Router _601;
  public Router _602;

  public Sheet()
  {
  }
}
