/// <summary>
/// Holds a flat list of instructions that jump between each other by index; Run walks it from index
/// 0.
/// </summary>
public class Script
{
  public Box box;
  public Goal goal;
  public Instruction[] instructions;

  public Script()
  {
  }

  /// <summary>
  /// Reads a count, then per instruction two ints, a command, two strings and six length-prefixed
  /// string arrays, in this fixed order; a count of zero gives an empty array.
  /// </summary>
  public void Load(Asset asset)
  {
    int num2 = asset.ReadShort();
    this.instructions = new Instruction[num2];
    for (int index = 0; index < num2; ++index)
    {
      this.instructions[index] = new Instruction();
      // Each instruction keeps a reference back to its owning script.
      this.instructions[index]._50 = this;
      this.instructions[index]._604 = asset.ReadShort();
      this.instructions[index]._605 = asset.ReadShort();
      this.instructions[index]._606 = (Instruction.COMMAND) asset.ReadByte();
      this.instructions[index]._607 = asset.ReadString();
      this.instructions[index]._608 = asset.ReadString();
      int num3 = asset.ReadShort();
      this.instructions[index]._609 = new string[num3];
      for (int index1 = 0; index1 < num3; ++index1)
        this.instructions[index]._609[index1] = asset.ReadString();
      int num4 = asset.ReadShort();
      this.instructions[index]._610 = new string[num4];
      for (int index2 = 0; index2 < num4; ++index2)
        this.instructions[index]._610[index2] = asset.ReadString();
      int num5 = asset.ReadShort();
      this.instructions[index]._611 = new string[num5];
      for (int index3 = 0; index3 < num5; ++index3)
        this.instructions[index]._611[index3] = asset.ReadString();
      int num6 = asset.ReadShort();
      this.instructions[index]._612 = new string[num6];
      for (int index4 = 0; index4 < num6; ++index4)
        this.instructions[index]._612[index4] = asset.ReadString();
      int num7 = asset.ReadShort();
      this.instructions[index]._613 = new string[num7];
      for (int index5 = 0; index5 < num7; ++index5)
        this.instructions[index]._613[index5] = asset.ReadString();
      int num8 = asset.ReadShort();
      this.instructions[index]._614 = new string[num8];
      for (int index6 = 0; index6 < num8; ++index6)
        this.instructions[index]._614[index6] = asset.ReadString();
    }
  }

  /// <summary>
  /// Jump targets are used as indices unchecked; reaching or passing the array end stops the loop
  /// and returns 0.
  /// </summary>
  public int Run()
  {
    int i = 0;
    while (i < this.instructions.Length)
    {
      Instruction instruction = this.instructions[i];
      switch (instruction._606)
      {
        case Instruction.COMMAND.IF:
        case Instruction.COMMAND.ELSEIF:
          // A true test goes to _604, a false one to _605; the IFNOT forms swap these targets.
          i = instruction.__323() ? instruction._604 : instruction._605;
          continue;
        case Instruction.COMMAND.IFNOT:
        case Instruction.COMMAND.ELSEIFNOT:
          i = instruction.__323() ? instruction._605 : instruction._604;
          continue;
        case Instruction.COMMAND.ELSE:
        case Instruction.COMMAND.END:
          i = instruction._605;
          continue;
        case Instruction.COMMAND.GOTO:
          i = instruction._604;
          continue;
        case Instruction.COMMAND.RETURN:
          // An empty result string returns 0; any other must parse as an int or int.Parse throws.
          if (instruction._607 == string.Empty)
            return 0;
          return int.Parse(instruction._607);
        default:
          // Other commands run for their effect and fall through to the next index.
          instruction.__323();
          ++i;
          continue;
      }
    }
    return 0;
  }

  public bool IsBoxInactive()
  {
    // True when there is no box, its flag is off, or its check fails.
    if (this.box == null || !this.box.m_isSilent || !this.box.IsResolving())
      return true;
    return false;
  }
}
