/// <summary>
/// Builds a small jump-based program from an asset and executes it. Load must run before Run,
/// because Run walks the instructions array that Load fills. Each instruction keeps a reference to
/// its script. IsBoxInactive reads box, which this class never sets.
/// </summary>
public class Script
{
  public Box box;
  public Goal goal;
  public Instruction[] instructions;

  public Script()
  {
  }

  public void Load(Asset asset)
  {
    // Each record is read in a fixed order: true and false jump indices, a one-byte flow command,
    // result, command name, then six string lists, each prefixed by a short count. A count of zero
    // gives an empty array, and any earlier instructions are replaced.
    int count = asset.ReadShort();
    this.instructions = new Instruction[count];
    for (int index = 0; index < count; ++index)
    {
      this.instructions[index] = new Instruction();
      this.instructions[index].m_script = this;
      this.instructions[index].m_trueIndex = asset.ReadShort();
      this.instructions[index].m_falseIndex = asset.ReadShort();
      this.instructions[index].m_flowCommand = (Instruction.COMMAND) asset.ReadByte();
      this.instructions[index].m_result = asset.ReadString();
      this.instructions[index].m_commandName = asset.ReadString();
      int sceneCount = asset.ReadShort();
      this.instructions[index].m_sceneUids = new string[sceneCount];
      for (int j = 0; j < sceneCount; ++j)
        this.instructions[index].m_sceneUids[j] = asset.ReadString();
      int objCount = asset.ReadShort();
      this.instructions[index].m_objUids = new string[objCount];
      for (int j = 0; j < objCount; ++j)
        this.instructions[index].m_objUids[j] = asset.ReadString();
      int dialogCount = asset.ReadShort();
      this.instructions[index].m_dialogUids = new string[dialogCount];
      for (int j = 0; j < dialogCount; ++j)
        this.instructions[index].m_dialogUids[j] = asset.ReadString();
      int playerCount = asset.ReadShort();
      this.instructions[index].m_playerUids = new string[playerCount];
      for (int j = 0; j < playerCount; ++j)
        this.instructions[index].m_playerUids[j] = asset.ReadString();
      int effectCount = asset.ReadShort();
      this.instructions[index].m_effectUids = new string[effectCount];
      for (int j = 0; j < effectCount; ++j)
        this.instructions[index].m_effectUids[j] = asset.ReadString();
      int argumentCount = asset.ReadShort();
      this.instructions[index].m_arguments = new string[argumentCount];
      for (int j = 0; j < argumentCount; ++j)
        this.instructions[index].m_arguments[j] = asset.ReadString();
    }
  }

  public int Run()
  {
    // Execution starts at index 0 and stops with 0 once the index reaches the array length; for
    // example, a GOTO whose target equals the length ends the run.
    int i = 0;
    while (i < this.instructions.Length)
    {
      Instruction instruction = this.instructions[i];
      switch (instruction.m_flowCommand)
      {
        case Instruction.COMMAND.IF:
        case Instruction.COMMAND.ELSEIF:
          // A true test goes to m_trueIndex, a false one to m_falseIndex; the IFNOT forms swap these targets.
          i = instruction.Run() ? instruction.m_trueIndex : instruction.m_falseIndex;
          continue;
        case Instruction.COMMAND.IFNOT:
        case Instruction.COMMAND.ELSEIFNOT:
          i = instruction.Run() ? instruction.m_falseIndex : instruction.m_trueIndex;
          continue;
        case Instruction.COMMAND.ELSE:
        case Instruction.COMMAND.END:
          // ELSE and END are not evaluated; they only jump to their false target.
          i = instruction.m_falseIndex;
          continue;
        case Instruction.COMMAND.GOTO:
          i = instruction.m_trueIndex;
          continue;
        case Instruction.COMMAND.RETURN:
          // An empty result gives 0; otherwise the text must parse as an int, so "3" returns 3.
          if (instruction.m_result == string.Empty)
            return 0;
          return int.Parse(instruction.m_result);
        default:
          // Other commands run for their effect, their boolean is ignored, and execution moves to
          // the next index.
          instruction.Run();
          ++i;
          continue;
      }
    }
    return 0;
  }

  public bool IsBoxInactive()
  {
    // Inactive unless a box exists, is silent and is resolving.
    if (this.box == null || !this.box.m_isSilent || !this.box.IsResolving())
      return true;
    return false;
  }
}
