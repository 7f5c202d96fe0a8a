/*
 * Carries out one scripted command and reports success as a bool. Run picks a handler by the exact
 * text of m_commandName, and each handler reads its inputs from the uid arrays and m_arguments,
 * which are already filled in, then reads or changes objects reached through G.Game: variables,
 * scenario boxes, scenes, goals, scene objects, players, dialogs, fades and audio. Handlers return
 * false on a wrong count of inputs or a failed lookup, and condition handlers return their test
 * result, so a caller sees only one bool. Numbers stay strings until a handler calls int.Parse;
 * times arrive in milliseconds and are divided by 1000, and percentages are divided by 100. Some
 * handlers also ask m_script, the owning Script, through IsBoxInactive or use its goal as a
 * fallback.
 */
using UnityEngine;

public class Instruction
{
	public enum COMMAND
	{
		ELSE,
		ELSEIF,
		ELSEIFNOT,
		END,
		IF,
		IFNOT,
		RETURN,
		GOTO
	}

	/// <summary>
	/// Owning script. Jump, take and the sound commands ask its IsBoxInactive whether to fade, play
	/// an effect or act at all, and the goal-state commands fall back to its goal when no goal name
	/// resolves.
	/// </summary>
	public Script m_script;

	public int m_trueIndex;

	public int m_falseIndex;

	public COMMAND m_flowCommand;

	public string m_result;

	public string m_commandName;

	/// <summary>
	/// Scene uids for scene-level commands. Most handlers require exactly one, while isScene and
	/// isOldScene accept any number and match any of them.
	/// </summary>
	public string[] m_sceneUids;

	/// <summary>
	/// Object references. Many handlers pass each entry to G.SplitSceneObject, which fills
	/// sceneName and objName by ref. Others hand the entry straight to a scene's FindSceneObj or to
	/// G.Game.FindObj.
	/// </summary>
	public string[] m_objUids;

	/// <summary>
	/// Dialog uids. The handlers that use this array accept at most one entry, and most require
	/// exactly one.
	/// </summary>
	public string[] m_dialogUids;

	/// <summary>
	/// Player uids. isPlayer and setPlayerList accept any count, and every other handler that reads
	/// this array requires exactly one.
	/// </summary>
	public string[] m_playerUids;

	/// <summary>
	/// Effect uids for the shader commands. There can be zero or one; zero restores the scene's
	/// default effect for that slot.
	/// </summary>
	public string[] m_effectUids;

	/// <summary>
	/// Remaining operands as text. Numbers are parsed where they are used with int.Parse, so a
	/// non-numeric operand throws FormatException out of Run instead of making the handler return
	/// false.
	/// </summary>
	public string[] m_arguments;

	/// <summary>
	/// Runs the command named by m_commandName and reports whether it succeeded. Condition commands return
	/// their test result, so a false here may mean "test not met" as well as "bad arguments". A
	/// command name not listed falls to the default branch and counts as success.
	/// </summary>
	public bool Run()
	{
		// Matching is exact and case-sensitive, so "Set" does not reach RunSet. anim and
		// animWithLock share one handler, as do take and takeWithFx; the case chosen only sets a
		// flag.
		switch (m_commandName)
		{
		case "audioLanguage":
			return RunAudioLanguage();
		case "textLanguage":
			return RunTextLanguage();
		case "assign":
			return RunAssign();
		case "set":
			return RunSet();
		case "var":
			return RunVar();
		case "varEqual":
			return RunVarEqual();
		case "varLess":
			return RunVarLess();
		case "varLessEqual":
			return RunVarLessEqual();
		case "varGreater":
			return RunVarGreater();
		case "varGreaterEqual":
			return RunVarGreaterEqual();
		case "random":
			return RunRandom();
		case "add":
			return RunAdd();
		case "sub":
			return RunSub();
		case "mul":
			return RunMul();
		case "div":
			return RunDiv();
		case "mod":
			return RunMod();
		case "cat":
			return RunCat();
		case "success":
			return RunSuccess();
		case "destiny":
			return RunDestiny();
		case "isResolved":
			return RunIsResolved();
		case "isResolving":
			return RunIsResolving();
		case "isScene":
			return RunIsScene();
		case "isOldScene":
			return RunIsOldScene();
		case "jump":
			return RunJump();
		case "delay":
			return RunDelay();
		case "fade":
			return RunFade();
		case "shake":
			return RunShake();
		case "trackingShot":
			return RunTrackingShot();
		case "setActiveField":
			return RunSetActiveField();
		case "showBackground":
			return RunShowBackground();
		case "hideBackground":
			return RunHideBackground();
		case "showSceneMask":
			return RunShowSceneMask();
		case "hideSceneMask":
			return RunHideSceneMask();
		case "setSceneMaskOpacity":
			return RunSetSceneMaskOpacity();
		case "setSceneShader_post":
			return RunSetSceneShaderPost();
		case "setSceneShader_back":
			return RunSetSceneShaderBack();
		case "setSceneShader_mask":
			return RunSetSceneShaderMask();
		case "setSceneShader_far":
			return RunSetSceneShaderFar();
		case "setDoorTitle":
			return RunSetDoorTitle();
		case "setLabelTitle":
			return RunSetLabelTitle();
		case "startGoal":
			return RunStartGoal();
		case "stopGoal":
			return RunStopGoal();
		case "isGoal":
			return RunIsGoal();
		case "toState":
			return RunToState();
		case "firstState":
			return RunFirstState();
		case "lastState":
			return RunLastState();
		case "nextState":
			return RunNextState();
		case "prevState":
			return RunPrevState();
		case "isState":
			return RunIsState();
		case "resetObjects":
			return RunResetObjects();
		case "revive":
			return RunRevive();
		case "reviveNow":
			return RunReviveNow();
		case "kill":
			return RunKill();
		case "killNow":
			return RunKillNow();
		case "setFlag":
			return RunSetFlag();
		case "hasFlag":
			return RunHasFlag();
		case "setDefaultAnims":
			return RunSetDefaultAnims();
		case "setDefaultStop":
			return RunSetDefaultStop();
		case "setDefaultWalk":
			return RunSetDefaultWalk();
		case "setDefaultTalk":
			return RunSetDefaultTalk();
		case "show":
			return RunShow();
		case "hide":
			return RunHide();
		case "isVisible":
			return RunIsVisible();
		case "setPath":
			return RunSetPath();
		case "startPath":
			return RunStartPath();
		case "stopPath":
			return RunStopPath();
		case "pausePath":
			return RunPausePath();
		case "setSheet":
			return RunSetSheet();
		case "setHeight":
			return RunSetHeight();
		case "isCell":
			return RunIsCell();
		case "isCurCellFlag":
			return RunIsCurCellFlag();
		case "isSameCell":
			return RunIsSameCell();
		case "stop":
			return RunStop();
		case "chase":
			return RunChase();
		case "walk":
			return RunWalk();
		case "move":
			return RunMove();
		case "moveInCells":
			return RunMoveInCells();
		case "moveInPixels":
			return RunMoveInPixels();
		case "push":
			return RunPush();
		case "anim":
			return RunAnim(withLock: false);
		case "animWithLock":
			return RunAnim(withLock: true);
		case "lookAt":
			return RunLookAt();
		case "left":
			return RunLeft();
		case "right":
			return RunRight();
		case "front":
			return RunFront();
		case "back":
			return RunBack();
		case "isLookingAt":
			return RunIsLookingAt();
		case "isAnim":
			return RunIsAnim();
		case "isDir":
			return RunIsDir();
		case "isFrame":
			return RunIsFrame();
		case "post":
			return RunPost();
		case "setColor":
			return RunSetColor();
		case "setTitle":
			return RunSetTitle();
		case "isSubObj":
			return RunIsSubObj();
		case "said":
			return RunSaid();
		case "hasChoice":
			return RunHasChoice();
		case "showChoice":
			return RunShowChoice();
		case "hideChoice":
			return RunHideChoice();
		case "talk":
			return RunTalk();
		case "shutup":
			return RunShutup();
		case "isSubChoice":
			return RunIsSubChoice();
		case "isTalking":
			return RunIsTalking();
		case "setPlayerList":
			return RunSetPlayerList();
		case "isPlayer":
			return RunIsPlayer();
		case "control":
			return RunControl();
		case "switch":
			return RunSwitch();
		case "setPlayerScene":
			return RunSetPlayerScene();
		case "take":
			return RunTake(withFx: false);
		case "takeWithFx":
			return RunTake(withFx: true);
		case "dump":
			return RunDump();
		case "has":
			return RunHas();
		case "selectEx":
			return RunSelectEx();
		case "enableScrolling":
			return RunEnableScrolling();
		case "disableScrolling":
			return RunDisableScrolling();
		case "showMenu":
			return RunShowMenu();
		case "load":
			return RunLoad();
		case "save":
			return RunSave();
		case "lock":
			return RunLock();
		case "unlock":
			return RunUnlock();
		case "isLocked":
			return RunIsLocked();
		case "lockInventory":
			return RunLockInventory();
		case "unlockInventory":
			return RunUnlockInventory();
		case "lockSaveMenu":
			return RunLockSaveMenu();
		case "unlockSaveMenu":
			return RunUnlockSaveMenu();
		case "showInventoryIcon":
			return RunShowInventoryIcon();
		case "hideInventoryIcon":
			return RunHideInventoryIcon();
		case "showCursor":
			return RunShowCursor();
		case "hideCursor":
			return RunHideCursor();
		case "isKey":
			return RunIsKey();
		case "isEarlyAccess":
			return RunIsEarlyAccess();
		case "isWindows":
			return RunIsWindows();
		case "isMac":
			return RunIsMac();
		case "isLinux":
			return RunIsLinux();
		case "isIOS":
			return RunIsIOS();
		case "isAndroid":
			return RunIsAndroid();
		case "isWSA":
			return RunIsWSA();
		case "isWebGL":
			return RunIsWebGL();
		case "isMobile":
			return RunIsMobile();
		case "playSound":
			return RunPlaySound();
		case "stopSound":
			return RunStopSound();
		case "playSong":
			return RunPlaySong();
		case "stopSong":
			return RunStopSong();
		case "setSongVolume":
			return RunSetSongVolume();
		case "resetAchievements":
			return RunResetAchievements();
		case "lockAchievement":
			return RunLockAchievement();
		case "unlockAchievement":
			return RunUnlockAchievement();
		case "hasAchievement":
			return RunHasAchievement();
		case "alert":
			return RunAlert();
		case "isDebug":
			return RunIsDebug();
		case "callback":
			return RunCallback();
		default:
			return true;
		}
	}

	/// <summary>
	/// True when any argument names the current audio language. Both sides are upper-cased before
	/// comparing, so "en" matches "EN". With no arguments the result is false.
	/// </summary>
	public bool RunAudioLanguage()
	{
		if (m_arguments.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			// GetAudioLanguage is called again on every pass through the loop, not once before it.
			if (m_arguments[i].ToUpper() == G.Game.GetAudioLanguage().ToUpper())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Text-language version of the same test. It compares each upper-cased argument with the
	/// upper-cased result of GetTextLanguage.
	/// </summary>
	public bool RunTextLanguage()
	{
		if (m_arguments.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (m_arguments[i].ToUpper() == G.Game.GetTextLanguage().ToUpper())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Copies the value of the variable named by the second argument into the variable named by the
	/// first. A missing target is created in m_variableByName. A missing source fails without
	/// creating the target, so assign a b with no b leaves a unchanged or absent.
	/// </summary>
	public bool RunAssign()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable target = G.Game.FindVariable(m_arguments[0]);
		Variable source = G.Game.FindVariable(m_arguments[1]);
		if (source == null)
		{
			return false;
		}
		if (target == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = source.m_value;
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			// Values are strings, which cannot change once made, so after the copy a later change
			// to either variable leaves the other as it is.
			target.m_value = source.m_value;
		}
		return true;
	}

	/// <summary>
	/// Stores the second argument as the first variable's value, exactly as written, with no number
	/// check. For example, set score 10 stores the text "10", creating score if needed.
	/// </summary>
	public bool RunSet()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = m_arguments[1];
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			variable.m_value = m_arguments[1];
		}
		return true;
	}

	/// <summary>
	/// Tests the variable named by the first argument against each later argument as literal text.
	/// For example, with door = "open", var door closed open is true on the second candidate. A
	/// variable that does not exist matches only an empty-string candidate.
	/// </summary>
	public bool RunVar()
	{
		if (m_arguments.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		// The missing-variable branch returns at once, so the literal comparisons below are never
		// reached with a null variable.
		if (variable == null)
		{
			for (int i = 1; i < m_arguments.Length; i++)
			{
				if (m_arguments[i] == string.Empty)
				{
					return true;
				}
			}
			return false;
		}
		for (int j = 1; j < m_arguments.Length; j++)
		{
			if (m_arguments[j] == variable.m_value)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares variables, not literals: each later argument is itself a variable name, and the
	/// test is true when the first variable's value equals any of theirs as text. A missing first
	/// variable fails at once.
	/// </summary>
	public bool RunVarEqual()
	{
		if (m_arguments.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < m_arguments.Length; i++)
		{
			Variable other = G.Game.FindVariable(m_arguments[i]);
			// Candidates are checked in order, so for varEqual a b c with b missing the result is
			// false before c is ever looked up, even if c would match.
			if (other == null)
			{
				return false;
			}
			if (variable.m_value == other.m_value)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Like varEqual, but both values are parsed as integers and the test is first &lt; other for
	/// any candidate. For example, a = 3, b = 2, c = 5 gives false for b and then true for c.
	/// </summary>
	public bool RunVarLess()
	{
		if (m_arguments.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < m_arguments.Length; i++)
		{
			Variable other = G.Game.FindVariable(m_arguments[i]);
			if (other == null)
			{
				return false;
			}
			// The comparison is numeric, so "10" counts as greater than "9" here, whereas plain
			// text order would put "10" first.
			if (int.Parse(variable.m_value) < int.Parse(other.m_value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Integer test first &lt;= other, true on the first candidate that passes. For example, a = 4
	/// and b = 4 gives true.
	/// </summary>
	public bool RunVarLessEqual()
	{
		if (m_arguments.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < m_arguments.Length; i++)
		{
			Variable other = G.Game.FindVariable(m_arguments[i]);
			if (other == null)
			{
				return false;
			}
			if (int.Parse(variable.m_value) <= int.Parse(other.m_value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Integer test first &gt; other for any listed variable. A missing candidate stops the scan
	/// with false, as in the other comparisons.
	/// </summary>
	public bool RunVarGreater()
	{
		if (m_arguments.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < m_arguments.Length; i++)
		{
			Variable other = G.Game.FindVariable(m_arguments[i]);
			if (other == null)
			{
				return false;
			}
			if (int.Parse(variable.m_value) > int.Parse(other.m_value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Integer test first &gt;= other for any listed variable. A non-numeric value in either
	/// variable throws from int.Parse.
	/// </summary>
	public bool RunVarGreaterEqual()
	{
		if (m_arguments.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < m_arguments.Length; i++)
		{
			Variable other = G.Game.FindVariable(m_arguments[i]);
			if (other == null)
			{
				return false;
			}
			if (int.Parse(variable.m_value) >= int.Parse(other.m_value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stores a random integer drawn by G.Random between the second and third arguments into the
	/// first variable. Both bounds must parse as int.
	/// </summary>
	public bool RunRandom()
	{
		if (m_arguments.Length != 3)
		{
			return false;
		}
		// The number is drawn before the variable is looked up, so if a bound fails to parse,
		// nothing is created or changed.
		string value = G.Random(int.Parse(m_arguments[1]), int.Parse(m_arguments[2])).ToString();
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = value;
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			variable.m_value = value;
		}
		return true;
	}

	/// <summary>
	/// Adds the integer second argument to the variable's integer value and stores the sum back as
	/// text. A missing variable is created holding the operand, as if it had started at 0: add gold
	/// 5 gives "5", and repeating it gives "10".
	/// </summary>
	public bool RunAdd()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = m_arguments[1];
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			variable.m_value = (int.Parse(variable.m_value) + int.Parse(m_arguments[1])).ToString();
		}
		return true;
	}

	/// <summary>
	/// Subtracts the operand from the variable's integer value. A missing variable starts as the
	/// operand itself, not its negation: sub hp 3 on no hp gives "3", and a second sub hp 3 gives
	/// "0".
	/// </summary>
	public bool RunSub()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = m_arguments[1];
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			variable.m_value = (int.Parse(variable.m_value) - int.Parse(m_arguments[1])).ToString();
		}
		return true;
	}

	/// <summary>
	/// Multiplies the integer value by the operand. A missing variable takes the operand as its
	/// value, so mul x 4 on no x gives "4" rather than "0".
	/// </summary>
	public bool RunMul()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = m_arguments[1];
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			variable.m_value = (int.Parse(variable.m_value) * int.Parse(m_arguments[1])).ToString();
		}
		return true;
	}

	/// <summary>
	/// Integer division of the variable by the operand, stored back as text. A missing variable is
	/// created holding the operand.
	/// </summary>
	public bool RunDiv()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = m_arguments[1];
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			// C# integer division truncates toward zero: "7" div 2 gives "3" and "-7" div 2 gives
			// "-3". A zero divisor throws DivideByZeroException.
			variable.m_value = (int.Parse(variable.m_value) / int.Parse(m_arguments[1])).ToString();
		}
		return true;
	}

	/// <summary>
	/// Remainder of the variable's value by the operand. A missing variable is created holding the
	/// operand.
	/// </summary>
	public bool RunMod()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = m_arguments[1];
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			// The C# remainder takes the sign of the dividend: "-7" mod 3 gives "-1" and "7" mod
			// -3 gives "1". A zero operand throws DivideByZeroException.
			variable.m_value = (int.Parse(variable.m_value) % int.Parse(m_arguments[1])).ToString();
		}
		return true;
	}

	/// <summary>
	/// Appends text with no parsing: cat greet "Bob" on "Hi " gives "Hi Bob". A missing variable is
	/// created holding just the argument.
	/// </summary>
	public bool RunCat()
	{
		if (m_arguments.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(m_arguments[0]);
		if (variable == null)
		{
			Variable newVariable = new Variable();
			newVariable.m_name = m_arguments[0];
			newVariable.m_value = m_arguments[1];
			G.Game.m_variableByName.Add(newVariable.m_name, newVariable);
		}
		else
		{
			variable.m_value += m_arguments[1];
		}
		return true;
	}

	/// <summary>
	/// Passes every listed box id to the box store's Resolve. Each id must parse as int. Always true
	/// once at least one id is given.
	/// </summary>
	public bool RunSuccess()
	{
		if (m_arguments.Length < 1)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			// Ids are parsed one at a time inside the loop, so a bad id in the middle throws after
			// the earlier ids have already been passed to Resolve.
			G.Game.m_scenario.Resolve(int.Parse(m_arguments[i]));
		}
		return true;
	}

	/// <summary>
	/// Settles a destiny box. The box must exist, be of type DESTINY and be started (m_isStarted). On
	/// success it is resolved and its outcome list m_nextBoxes is reduced to exactly one box.
	/// </summary>
	public bool RunDestiny()
	{
		// Takes the destiny box id and an optional id for the outcome box. Any other count of
		// arguments fails before a lookup.
		if (m_arguments.Length < 1 || m_arguments.Length > 2)
		{
			return false;
		}
		Box box = G.Game.m_scenario.FindBox(int.Parse(m_arguments[0]));
		if (box == null || box.m_type != Box.TYPE.DESTINY)
		{
			return false;
		}
		if (!box.m_isStarted)
		{
			// For a box that has not started, the ids of still-unresolved boxes in m_waitsOn are
			// joined, each followed by a comma. For example, waiting on 4 and 7 gives "4,7,". The
			// line goes to both G.Log and the game log before the method fails.
			string openIds = string.Empty;
			for (int i = 0; i < box.m_waitsOn.Length; i++)
			{
				if (!box.m_waitsOn[i].m_isResolved)
				{
					openIds = openIds + box.m_waitsOn[i].m_id + ",";
				}
			}
			string logLine = "destiny failed (box not started) #" + box.m_id + "/" + openIds;
			G.Log(logLine);
			G.Game.Log(logLine);
			return false;
		}
		G.Game.Log("destiny ok #" + box.m_id);
		Box outcome = null;
		// An outcome id that is given but not found leaves outcome null. The code then picks at
		// random, exactly as when no id is given.
		if (m_arguments.Length > 1)
		{
			outcome = G.Game.m_scenario.FindBox(int.Parse(m_arguments[1]));
		}
		if (outcome == null)
		{
			// The result of G.Random with the count of m_nextBoxes is used as an index into that
			// array.
			outcome = box.m_nextBoxes[G.Random(box.m_nextBoxes.Length)];
		}
		// Resolve is called before m_nextBoxes is replaced, so it still sees the full candidate list.
		box.Resolve();
		box.m_nextBoxes = new Box[1];
		box.m_nextBoxes[0] = outcome;
		return true;
	}

	/// <summary>
	/// True when any listed box exists and has m_isResolved set. Unknown ids are skipped and do not
	/// fail the test.
	/// </summary>
	public bool RunIsResolved()
	{
		if (m_arguments.Length < 1)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			Box box = G.Game.m_scenario.FindBox(int.Parse(m_arguments[i]));
			if (box != null && box.m_isResolved)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when any listed box has started but is not yet resolved, meaning m_isStarted is set and
	/// m_isResolved is not.
	/// </summary>
	public bool RunIsResolving()
	{
		if (m_arguments.Length < 1)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			Box box = G.Game.m_scenario.FindBox(int.Parse(m_arguments[i]));
			if (box != null && box.m_isStarted && !box.m_isResolved)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when any listed uid matches the uid of G.Game.m_scenes[m_sceneIndex], where G.Compare
	/// returning 0 counts as a match. The -1 check comes first because -1 cannot index m_scenes.
	/// </summary>
	public bool RunIsScene()
	{
		if (m_sceneUids.Length == 0 || G.Game.m_sceneIndex == -1)
		{
			return false;
		}
		for (int i = 0; i < m_sceneUids.Length; i++)
		{
			if (G.Compare(m_sceneUids[i], G.Game.m_scenes[G.Game.m_sceneIndex].m_uid) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same test against the previous scene index m_previousSceneIndex.
	/// </summary>
	public bool RunIsOldScene()
	{
		if (m_sceneUids.Length == 0 || G.Game.m_previousSceneIndex == -1)
		{
			return false;
		}
		for (int i = 0; i < m_sceneUids.Length; i++)
		{
			if (G.Compare(m_sceneUids[i], G.Game.m_scenes[G.Game.m_previousSceneIndex].m_uid) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Switches scene, or plays the cinematic the uid names. The third argument to ChangeScene is false here.
	/// </summary>
	public bool RunJump()
	{
		if (m_sceneUids.Length != 1)
		{
			return false;
		}
		// A cinematic with the uid takes priority over a scene, and the result of its Play becomes
		// the command's result.
		Cinematic cinematic = G.Game.FindCinematic(m_sceneUids[0]);
		if (cinematic != null)
		{
			return G.Game.m_cinematicPlayer.Play(cinematic);
		}
		bool isBoxInactive = m_script.IsBoxInactive();
		// With no duration, or when IsBoxInactive reports false, the switch happens at once. Otherwise a
		// fade is started and the scene changes when it reaches its midpoint.
		if (m_arguments.Length == 0 || !isBoxInactive)
		{
			G.Game.ChangeScene(m_sceneUids[0], isBoxInactive, false);
		}
		else
		{
			// This sets up the shared fade fields so that the fade switches scene, fires enter and
			// exit events but not the switch event, and does not restore position.
			G.Game.m_fadeSwitchesScene = true;
			G.Game.m_fadeCallsEnterExitEvents = true;
			G.Game.m_fadeCallsSwitchEvent = false;
			G.Game.m_fadeRestoresPosition = false;
			G.Game.m_fadeName = m_sceneUids[0];
			// Example: an argument of 800 gives 0.8 s of darkening, no black hold (unlike fade's
			// hold of half the darkening), and a clear of 0.4 s.
			G.Game.m_fadeDarkenDuration = int.Parse(m_arguments[0]) / 1000f;
			G.Game.m_fadeBlackDuration = 0f;
			G.Game.m_fadeClearDuration = G.Game.m_fadeDarkenDuration / 2f;
			G.Game.m_fadeElapsed = 0f;
			G.Game.m_fade = 1;
		}
		return true;
	}

	/// <summary>
	/// Queues a Delay on the current scene, named by the first argument, with an optional wait in
	/// milliseconds. For example, delay wake 1500 adds a delay of 1.5 s named wake. With no current
	/// scene, nothing is queued and the command fails.
	/// </summary>
	public bool RunDelay()
	{
		if (m_arguments.Length < 1 || m_arguments.Length > 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		// With only a name, the wait is 0 milliseconds.
		int milliseconds = ((m_arguments.Length != 1) ? int.Parse(m_arguments[1]) : 0);
		Delay delay = new Delay(1, milliseconds / 1000f, m_arguments[0]);
		scene.m_delays.Add(delay);
		return true;
	}

	/// <summary>
	/// Starts a fade that does not change scene (m_fadeSwitchesScene false). The duration defaults to 2 s, or is
	/// given in milliseconds, and its midpoint is half of it. With no arguments at all, reading
	/// m_arguments[0] throws.
	/// </summary>
	public bool RunFade()
	{
		if (m_arguments.Length > 2)
		{
			return false;
		}
		G.Game.m_fadeSwitchesScene = false;
		G.Game.m_fadeName = (string)m_arguments[0].Clone();
		// Example: fade out 600 gives 0.6 s of darkening, 0.3 s of black and 0.3 s of clear. fade
		// out on its own gives 2 s, 1 s and 1 s.
		G.Game.m_fadeDarkenDuration = ((m_arguments.Length != 1) ? (int.Parse(m_arguments[1]) / 1000f) : 2f);
		G.Game.m_fadeBlackDuration = G.Game.m_fadeDarkenDuration / 2f;
		G.Game.m_fadeClearDuration = G.Game.m_fadeDarkenDuration / 2f;
		G.Game.m_fadeElapsed = 0f;
		G.Game.m_fade = 1;
		return true;
	}

	/// <summary>
	/// Takes up to five optional arguments, each replacing one default in order: name (empty),
	/// m_shake (1), duration in ms (1 s), start amplitude (1000) and end amplitude (0). For
	/// example, shake hit 2 500 gives m_shake 2 and 0.5 s with the default amplitudes.
	/// </summary>
	public bool RunShake()
	{
		if (m_arguments.Length > 5)
		{
			return false;
		}
		G.Game.m_shakeName = ((m_arguments.Length == 0) ? string.Empty : ((string)m_arguments[0].Clone()));
		G.Game.m_shake = ((m_arguments.Length <= 1) ? 1 : int.Parse(m_arguments[1]));
		G.Game.m_shakeDuration = ((m_arguments.Length <= 2) ? 1f : (int.Parse(m_arguments[2]) / 1000f));
		// The amplitudes are used as given, with no division, unlike the duration.
		G.Game.m_shakeStartAmplitude = ((m_arguments.Length <= 3) ? 1000f : int.Parse(m_arguments[3]));
		G.Game.m_shakeEndAmplitude = ((m_arguments.Length <= 4) ? 0f : int.Parse(m_arguments[4]));
		G.Game.m_shakeElapsed = 0f;
		return true;
	}

	/// <summary>
	/// Starts a tracking shot in the current scene. It runs from the present scroll to the value
	/// CentreScrollOn gives for the object's x pixel, and from the present zoom to the target zoom.
	/// The arguments are name, duration in ms and zoom in percent.
	/// </summary>
	public bool RunTrackingShot()
	{
		if (m_objUids.Length != 1 || m_arguments.Length < 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		// Zoom is given in percent. Anything outside 100 to 400, including no argument at all,
		// keeps the scene's current zoom. For example, 250 gives 2.5, while 50 gives 0.5 and so
		// falls back.
		float zoom = ((m_arguments.Length < 3) ? 0f : (int.Parse(m_arguments[2]) / 100f));
		if (zoom < 1f || zoom > 4f)
		{
			zoom = scene.m_zoom;
		}
		scene.m_isTrackingShot = true;
		scene.m_trackingScrollFrom = scene.m_scroll;
		scene.m_trackingScrollTo = scene.CentreScrollOn(sceneObj.GetPixelX(), false);
		scene.m_trackingZoomFrom = scene.m_zoom;
		scene.m_trackingZoomTo = zoom;
		scene.m_trackingShotName = (string)m_arguments[0].Clone();
		scene.m_trackingShotDuration = ((m_arguments.Length < 2) ? 0f : (int.Parse(m_arguments[1]) / 1000f));
		scene.m_trackingShotElapsed = 0f;
		scene.m_trackingShotTarget = sceneObj;
		// UpdateTrackingShot is called once straight away, after every tracking field above has
		// been set.
		scene.UpdateTrackingShot();
		return true;
	}

	/// <summary>
	/// Needs no arguments. With none, the index becomes -1 and the size becomes 16.
	/// </summary>
	public bool RunSetActiveField()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		scene.m_activeFieldIndex = ((m_arguments.Length > 0) ? int.Parse(m_arguments[0]) : (-1));
		// A negative size is made positive, so -24 becomes 24.
		scene.m_activeFieldSize = ((m_arguments.Length > 1) ? Mathf.Abs(int.Parse(m_arguments[1])) : 16);
		return true;
	}

	/// <summary>
	/// Acts on any named scene, not only the current one, and fails when the uid finds no scene.
	/// </summary>
	public bool RunShowBackground()
	{
		if (m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		scene.m_background.SetVisible(true);
		return true;
	}

	/// <summary>
	/// Hides the background of any named scene. An unknown uid fails.
	/// </summary>
	public bool RunHideBackground()
	{
		if (m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		scene.m_background.SetVisible(false);
		return true;
	}

	/// <summary>
	/// Shows one of four mask layers, A to D, which map to slots 0 to 3. Any other text, including
	/// lower-case letters, fails. The optional second argument is a fade-in time in ms.
	/// </summary>
	public bool RunShowSceneMask()
	{
		if (m_arguments.Length < 1 || m_arguments.Length > 2 || m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		int slot;
		switch (m_arguments[0])
		{
		case "A":
			slot = 0;
			break;
		case "B":
			slot = 1;
			break;
		case "C":
			slot = 2;
			break;
		case "D":
			slot = 3;
			break;
		default:
			return false;
		}
		// A slot with no layer fails before any field is touched.
		if (scene.m_maskLayers[slot] == null)
		{
			return false;
		}
		float duration = ((m_arguments.Length != 1) ? (int.Parse(m_arguments[1]) / 1000f) : 0f);
		// Scenes other than the current one never fade here. For example, showing scene B's mask
		// while in scene A is instant even with a duration.
		if (duration == 0f || scene != G.Game.GetCurrentScene())
		{
			scene.m_maskLayers[slot].SetVisible(true);
			scene.m_maskFadeDirections[slot] = 0f;
		}
		else
		{
			scene.m_maskLayers[slot].SetVisible(true);
			// m_maskFadeDirections holds the fade direction: 1 fades in, -1 fades out, 0 means no fade. m_maskFadeElapsed is
			// the elapsed time and m_maskFadeDurations the total time.
			scene.m_maskFadeDirections[slot] = 1f;
			scene.m_maskFadeElapsed[slot] = 0f;
			scene.m_maskFadeDurations[slot] = duration;
		}
		return true;
	}

	/// <summary>
	/// Mirror of showSceneMask. On the fade path the layer is not hidden here; only the direction,
	/// elapsed time and duration are set. The instant path hides it right away.
	/// </summary>
	public bool RunHideSceneMask()
	{
		if (m_arguments.Length < 1 || m_arguments.Length > 2 || m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		int slot;
		switch (m_arguments[0])
		{
		case "A":
			slot = 0;
			break;
		case "B":
			slot = 1;
			break;
		case "C":
			slot = 2;
			break;
		case "D":
			slot = 3;
			break;
		default:
			return false;
		}
		if (scene.m_maskLayers[slot] == null)
		{
			return false;
		}
		float duration = ((m_arguments.Length != 1) ? (int.Parse(m_arguments[1]) / 1000f) : 0f);
		if (duration == 0f || scene != G.Game.GetCurrentScene())
		{
			scene.m_maskLayers[slot].SetVisible(false);
			scene.m_maskFadeDirections[slot] = 0f;
		}
		else
		{
			// SetVisible(false) is not called in this branch, so the layer stays visible when this
			// method returns.
			scene.m_maskFadeDirections[slot] = -1f;
			scene.m_maskFadeElapsed[slot] = 0f;
			scene.m_maskFadeDurations[slot] = duration;
		}
		return true;
	}

	/// <summary>
	/// Sets a mask slot's opacity without touching its visibility or fade state.
	/// </summary>
	public bool RunSetSceneMaskOpacity()
	{
		if (m_arguments.Length < 1 || m_arguments.Length > 2 || m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		int slot;
		switch (m_arguments[0])
		{
		case "A":
			slot = 0;
			break;
		case "B":
			slot = 1;
			break;
		case "C":
			slot = 2;
			break;
		case "D":
			slot = 3;
			break;
		default:
			return false;
		}
		if (scene.m_maskLayers[slot] == null)
		{
			return false;
		}
		// The percent is divided by 100 and passed through G.Clamp, so 40 becomes 0.4. With no
		// value the opacity is 1.
		float opacity = ((m_arguments.Length != 1) ? G.Clamp(int.Parse(m_arguments[1]) / 100f) : 1f);
		scene.m_maskOpacities[slot] = opacity;
		return true;
	}

	/// <summary>
	/// The shader commands release the shader in use (UnloadContent) before replacing it and acquire the new
	/// one (LoadContent) after. This keeps acquire and release paired. With no shader argument, the
	/// scene's own default is restored.
	/// </summary>
	public bool RunSetSceneShaderPost()
	{
		if (m_effectUids.Length > 1 || m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		if (scene.m_postEffect != null)
		{
			scene.m_postEffect.UnloadContent();
		}
		// When a uid is given, FindEffect's result is stored even if it is null; only an absent
		// uid restores m_defaultPostEffect.
		scene.m_postEffect = ((m_effectUids.Length != 0) ? G.Game.FindEffect(m_effectUids[0]) : scene.m_defaultPostEffect);
		if (scene.m_postEffect != null)
		{
			scene.m_postEffect.LoadContent();
		}
		return true;
	}

	/// <summary>
	/// Same release, replace and load pattern as the post shader, applied to m_backgroundEffect,
	/// with m_defaultBackgroundEffect as the default.
	/// </summary>
	public bool RunSetSceneShaderBack()
	{
		if (m_effectUids.Length > 1 || m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		if (scene.m_backgroundEffect != null)
		{
			scene.m_backgroundEffect.UnloadContent();
		}
		scene.m_backgroundEffect = ((m_effectUids.Length != 0) ? G.Game.FindEffect(m_effectUids[0]) : scene.m_defaultBackgroundEffect);
		if (scene.m_backgroundEffect != null)
		{
			scene.m_backgroundEffect.LoadContent();
		}
		return true;
	}

	/// <summary>
	/// Requires a slot letter, A to D, as its only argument. The effect uid is optional, and
	/// without it the slot's own entry in m_defaultMaskEffects is restored.
	/// </summary>
	public bool RunSetSceneShaderMask()
	{
		if (m_effectUids.Length > 1 || m_arguments.Length != 1 || m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		int slot;
		switch (m_arguments[0])
		{
		case "A":
			slot = 0;
			break;
		case "B":
			slot = 1;
			break;
		case "C":
			slot = 2;
			break;
		case "D":
			slot = 3;
			break;
		default:
			return false;
		}
		if (scene.m_maskEffects[slot] != null)
		{
			scene.m_maskEffects[slot].UnloadContent();
		}
		scene.m_maskEffects[slot] = ((m_effectUids.Length != 0) ? G.Game.FindEffect(m_effectUids[0]) : scene.m_defaultMaskEffects[slot]);
		if (scene.m_maskEffects[slot] != null)
		{
			scene.m_maskEffects[slot].LoadContent();
		}
		return true;
	}

	/// <summary>
	/// Only two far slots exist here, A and B. C and D fail, although they are valid for the mask
	/// commands.
	/// </summary>
	public bool RunSetSceneShaderFar()
	{
		if (m_effectUids.Length > 1 || m_arguments.Length != 1 || m_sceneUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		int slot;
		switch (m_arguments[0])
		{
		case "A":
			slot = 0;
			break;
		case "B":
			slot = 1;
			break;
		default:
			return false;
		}
		if (scene.m_farEffects[slot] != null)
		{
			scene.m_farEffects[slot].UnloadContent();
		}
		scene.m_farEffects[slot] = ((m_effectUids.Length != 0) ? G.Game.FindEffect(m_effectUids[0]) : scene.m_defaultFarEffects[slot]);
		if (scene.m_farEffects[slot] != null)
		{
			scene.m_farEffects[slot].LoadContent();
		}
		return true;
	}

	/// <summary>
	/// Finds a door by the first argument in the named scene and sets its m_title.m_sub to the
	/// second argument, or to 0 when the second is absent.
	/// </summary>
	public bool RunSetDoorTitle()
	{
		if (m_sceneUids.Length != 1 || m_arguments.Length < 1 || m_arguments.Length > 2)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		SceneDoor sceneDoor = scene.FindDoor(m_arguments[0]);
		if (sceneDoor == null)
		{
			return false;
		}
		sceneDoor.m_title.m_sub = ((m_arguments.Length == 1) ? 0 : int.Parse(m_arguments[1]));
		return true;
	}

	/// <summary>
	/// Label version of setDoorTitle. It sets m_title.m_sub on the label named by the first
	/// argument, and the value defaults to 0.
	/// </summary>
	public bool RunSetLabelTitle()
	{
		if (m_sceneUids.Length != 1 || m_arguments.Length < 1 || m_arguments.Length > 2)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(m_sceneUids[0]);
		if (scene == null)
		{
			return false;
		}
		SceneLabel sceneLabel = scene.FindLabel(m_arguments[0]);
		if (sceneLabel == null)
		{
			return false;
		}
		sceneLabel.m_title.m_sub = ((m_arguments.Length == 1) ? 0 : int.Parse(m_arguments[1]));
		return true;
	}

	/// <summary>
	/// Starts a goal in the current scene. The optional second argument is passed to Start, or the
	/// empty string when absent.
	/// </summary>
	public bool RunStartGoal()
	{
		if (m_arguments.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = scene.FindGoal(m_arguments[0]);
		if (goal == null)
		{
			return false;
		}
		goal.Start(m_arguments.Length == 1 ? string.Empty : m_arguments[1]);
		return true;
	}

	/// <summary>
	/// Requires exactly one goal name, looked up only in the current scene.
	/// </summary>
	public bool RunStopGoal()
	{
		if (m_arguments.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = scene.FindGoal(m_arguments[0]);
		if (goal == null)
		{
			return false;
		}
		goal.Stop();
		return true;
	}

	/// <summary>
	/// True when any listed goal is active, meaning its StateIndex is not -1.
	/// </summary>
	public bool RunIsGoal()
	{
		if (m_arguments.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			Goal goal = scene.FindGoal(m_arguments[i]);
			if (goal != null && goal.StateIndex != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The state commands act on the named goal, or on the script's own goal when no name is
	/// given or the name is unknown. An inactive goal fails.
	/// </summary>
	public bool RunToState()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((m_arguments.Length == 0) ? null : scene.FindGoal(m_arguments[0]));
		if (goal == null)
		{
			goal = m_script.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		// An empty or missing state name means the goal's first state. For example, toState door
		// on a goal with states OPEN and SHUT goes to OPEN. With no states, the empty name goes to
		// FindState unchanged.
		string stateName = ((m_arguments.Length < 2) ? string.Empty : m_arguments[1]);
		if (stateName == string.Empty && goal.States.Length != 0)
		{
			stateName = goal.States[0].Name;
		}
		int stateIndex = goal.FindState(stateName);
		if (stateIndex == -1)
		{
			return false;
		}
		// A non-zero time queues a Delay instead of switching now. The Delay carries the goal
		// name, the state index at queue time and the target index.
		int milliseconds = ((m_arguments.Length < 3) ? 0 : int.Parse(m_arguments[2]));
		if (milliseconds == 0)
		{
			goal.SetState(stateIndex);
		}
		else
		{
			Delay delay = new Delay(2, milliseconds / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			delay.m_toState = stateIndex;
			scene.m_delays.Add(delay);
		}
		return true;
	}

	/// <summary>
	/// Goes to state 0, either now or after the milliseconds given in the second argument.
	/// </summary>
	public bool RunFirstState()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((m_arguments.Length == 0) ? null : scene.FindGoal(m_arguments[0]));
		if (goal == null)
		{
			goal = m_script.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int milliseconds = ((m_arguments.Length < 2) ? 0 : int.Parse(m_arguments[1]));
		if (milliseconds == 0)
		{
			goal.SetState(0);
		}
		else
		{
			Delay delay = new Delay(2, milliseconds / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			delay.m_toState = 0;
			scene.m_delays.Add(delay);
		}
		return true;
	}

	/// <summary>
	/// Goes to the last state. For example, a goal with 4 states is sent to index 3.
	/// </summary>
	public bool RunLastState()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((m_arguments.Length == 0) ? null : scene.FindGoal(m_arguments[0]));
		if (goal == null)
		{
			goal = m_script.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int milliseconds = ((m_arguments.Length < 2) ? 0 : int.Parse(m_arguments[1]));
		if (milliseconds == 0)
		{
			// The last state index is the count from Count minus 1.
			goal.SetState(goal.Count() - 1);
		}
		else
		{
			Delay delay = new Delay(2, milliseconds / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			delay.m_toState = goal.Count() - 1;
			scene.m_delays.Add(delay);
		}
		return true;
	}

	/// <summary>
	/// The immediate path calls goal.Next. The delayed path works out the target itself.
	/// </summary>
	public bool RunNextState()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((m_arguments.Length == 0) ? null : scene.FindGoal(m_arguments[0]));
		if (goal == null)
		{
			goal = m_script.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int milliseconds = ((m_arguments.Length < 2) ? 0 : int.Parse(m_arguments[1]));
		if (milliseconds == 0)
		{
			goal.Next();
		}
		else
		{
			Delay delay = new Delay(2, milliseconds / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			// Past the last state the queued target is -1. For example, at index 2 of 3 states the
			// target is -1, and at index 0 it is 1.
			delay.m_toState = ((goal.StateIndex + 1 >= goal.Count()) ? (-1) : (goal.StateIndex + 1));
			scene.m_delays.Add(delay);
		}
		return true;
	}

	/// <summary>
	/// The immediate path calls goal.Previous. The delayed path computes index - 1 itself.
	/// </summary>
	public bool RunPrevState()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((m_arguments.Length == 0) ? null : scene.FindGoal(m_arguments[0]));
		if (goal == null)
		{
			goal = m_script.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int milliseconds = ((m_arguments.Length < 2) ? 0 : int.Parse(m_arguments[1]));
		if (milliseconds == 0)
		{
			goal.Previous();
		}
		else
		{
			Delay delay = new Delay(2, milliseconds / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			// At index 0 the queued target is -1, and at index 3 it is 2.
			delay.m_toState = ((goal.StateIndex - 1 < 0) ? (-1) : (goal.StateIndex - 1));
			scene.m_delays.Add(delay);
		}
		return true;
	}

	/// <summary>
	/// Unlike the other state commands, this one does not require the goal to be active.
	/// </summary>
	public bool RunIsState()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		// An empty first argument also selects the script's own goal, so isState "" OPEN tests
		// m_script.goal.
		Goal goal = ((m_arguments.Length == 0 || m_arguments[0].Length == 0) ? null : scene.FindGoal(m_arguments[0]));
		if (goal == null)
		{
			goal = m_script.goal;
		}
		if (goal == null)
		{
			return false;
		}
		// State names start at the second argument. Each is turned into an index by FindState and
		// compared with StateIndex, so equality of indices decides.
		for (int i = 1; i < m_arguments.Length; i++)
		{
			int stateIndex = goal.FindState(m_arguments[i]);
			if (goal.StateIndex == stateIndex)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resets every global object's title index to 0. Each object of the current scene then goes
	/// back to defaults: no flag, sheet and path 0 with the path stopped, animations STOP, TALK and
	/// WALK, facing right, walk cancelled and visible. Objects in other scenes keep their scene
	/// state.
	/// </summary>
	public bool RunResetObjects()
	{
		for (int i = 0; i < G.Game.m_objs.Length; i++)
		{
			Obj obj = G.Game.m_objs[i];
			obj.m_title.m_sub = 0;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene != null)
		{
			for (int j = 0; j < scene.m_objs.Length; j++)
			{
				SceneObj sceneObj = scene.m_objs[j];
				sceneObj.m_flag = string.Empty;
				sceneObj.m_sheetIndex = 0;
				sceneObj.m_pathIndex = 0;
				sceneObj.m_pathPlaying = false;
				sceneObj.m_stopAnim = "STOP";
				sceneObj.m_talkAnim = "TALK";
				sceneObj.m_walkAnim = "WALK";
				sceneObj.SetDir(AnimDir.RIGHT);
				sceneObj.CancelWalk(false);
				// Visibility is set through SetObjVisible with the scene uid and the object's uid,
				// not by writing a field.
				G.Game.SetObjVisible(scene.m_uid, sceneObj.m_obj.m_uid, true);
			}
		}
		return true;
	}

	/// <summary>
	/// Clears the killed flag (m_isKilled) on the listed objects. Unknown names are skipped. Nothing is
	/// reloaded here, unlike reviveNow.
	/// </summary>
	public bool RunRevive()
	{
		if (m_objUids.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_objUids.Length; i++)
		{
			string objUid = m_objUids[i];
			Obj obj = G.Game.FindObj(objUid);
			if (obj != null && obj.m_isKilled)
			{
				obj.m_isKilled = false;
			}
		}
		return true;
	}

	/// <summary>
	/// Like revive, but also reloads each revived object through LoadContent, using the graphics
	/// asset and the current scene.
	/// </summary>
	public bool RunReviveNow()
	{
		if (m_objUids.Length == 0)
		{
			return false;
		}
		// The asset is opened once, before the loop, and closed after it. If it cannot be opened,
		// no object is revived.
		Asset asset = G.OpenAsset(G.GraphicsFile);
		if (asset == null)
		{
			return false;
		}
		for (int i = 0; i < m_objUids.Length; i++)
		{
			string objUid = m_objUids[i];
			Obj obj = G.Game.FindObj(objUid);
			if (obj != null && obj.m_isKilled)
			{
				obj.m_isKilled = false;
				obj.LoadContent(asset, G.Game.GetCurrentScene());
			}
		}
		asset.Close();
		return true;
	}

	/// <summary>
	/// Only sets m_isKilled. Unlike killNow, it neither hides nor unloads the object, and unknown
	/// names are skipped.
	/// </summary>
	public bool RunKill()
	{
		if (m_objUids.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_objUids.Length; i++)
		{
			string objUid = m_objUids[i];
			Obj obj = G.Game.FindObj(objUid);
			if (obj != null && !obj.m_isKilled)
			{
				obj.m_isKilled = true;
			}
		}
		return true;
	}

	/// <summary>
	/// Hides each object everywhere (empty scene name) before marking it killed and releasing it
	/// with UnloadContent.
	/// </summary>
	public bool RunKillNow()
	{
		if (m_objUids.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_objUids.Length; i++)
		{
			string objUid = m_objUids[i];
			// Hiding comes before the lookup, so it is attempted even for names that FindObj does
			// not resolve.
			G.Game.SetObjVisible(string.Empty, objUid, false);
			Obj obj = G.Game.FindObj(objUid);
			if (obj != null && !obj.m_isKilled)
			{
				obj.m_isKilled = true;
				obj.UnloadContent(null, null);
			}
		}
		return true;
	}

	/// <summary>
	/// Sets the same flag text on every listed object, where names are split by G.SplitSceneObject into scene
	/// and object. With no flag given, the flag is cleared to the empty string.
	/// </summary>
	public bool RunSetFlag()
	{
		if (m_objUids.Length < 1 || m_arguments.Length > 1)
		{
			return false;
		}
		string flag = ((m_arguments.Length != 0) ? m_arguments[0] : string.Empty);
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
			if (sceneObj != null)
			{
				sceneObj.m_flag = flag;
			}
		}
		return true;
	}

	/// <summary>
	/// True when any listed object that exists has a flag equal to any argument as exact text.
	/// Missing objects are skipped.
	/// </summary>
	public bool RunHasFlag()
	{
		if (m_objUids.Length < 1 || m_arguments.Length == 0)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
			if (sceneObj == null)
			{
				continue;
			}
			for (int j = 0; j < m_arguments.Length; j++)
			{
				if (sceneObj.m_flag == m_arguments[j])
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the stop, talk and walk animation names on the listed objects. An empty or missing
	/// argument restores STOP, TALK or WALK, so setDefaultAnims hero SIT "" gives SIT, TALK and
	/// WALK. A name with no scene part is looked up in the current scene.
	/// </summary>
	public bool RunSetDefaultAnims()
	{
		if (m_objUids.Length < 1)
		{
			return false;
		}
		string stopAnim = ((m_arguments.Length >= 1 && !(m_arguments[0] == string.Empty)) ? m_arguments[0] : "STOP");
		string talkAnim = ((m_arguments.Length >= 2 && !(m_arguments[1] == string.Empty)) ? m_arguments[1] : "TALK");
		string walkAnim = ((m_arguments.Length >= 3 && !(m_arguments[2] == string.Empty)) ? m_arguments[2] : "WALK");
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			Scene scene = ((sceneName == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(sceneName));
			if (scene == null)
			{
				continue;
			}
			SceneObj sceneObj = scene.FindSceneObj(objName);
			if (sceneObj != null)
			{
				// The old names are kept so the checks below can tell whether the playing
				// animation was one of the defaults being replaced.
				string oldStop = sceneObj.m_stopAnim;
				string oldTalk = sceneObj.m_talkAnim;
				string oldWalk = sceneObj.m_walkAnim;
				sceneObj.m_stopAnim = stopAnim;
				sceneObj.m_talkAnim = talkAnim;
				sceneObj.m_walkAnim = walkAnim;
				// The animation is replaced only if the object is not held by a pending message
				// (m_message) and is currently playing the default that just changed. Otherwise the new
				// default takes effect the next time the object falls back to it.
				if (sceneObj.m_message == null && sceneObj.m_anim != null)
				{
					if (sceneObj.m_anim.m_name == oldStop && sceneObj.m_stopAnim != oldStop)
					{
						sceneObj.SetAnim(sceneObj.m_stopAnim);
					}
					if (sceneObj.m_anim.m_name == oldTalk && sceneObj.m_talkAnim != oldTalk)
					{
						sceneObj.SetAnim(sceneObj.m_talkAnim);
					}
					if (sceneObj.m_anim.m_name == oldWalk && sceneObj.m_walkAnim != oldWalk)
					{
						sceneObj.SetAnim(sceneObj.m_walkAnim);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Stop-only form of setDefaultAnims. An empty or missing name restores STOP, and the playing
	/// animation is swapped only if it was the old stop animation.
	/// </summary>
	public bool RunSetDefaultStop()
	{
		if (m_objUids.Length < 1)
		{
			return false;
		}
		string stopAnim = ((m_arguments.Length >= 1 && !(m_arguments[0] == string.Empty)) ? m_arguments[0] : "STOP");
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			Scene scene = ((sceneName == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(sceneName));
			if (scene == null)
			{
				continue;
			}
			SceneObj sceneObj = scene.FindSceneObj(objName);
			if (sceneObj != null)
			{
				string oldStop = sceneObj.m_stopAnim;
				sceneObj.m_stopAnim = stopAnim;
				if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldStop && sceneObj.m_stopAnim != oldStop)
				{
					sceneObj.SetAnim(sceneObj.m_stopAnim);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Walk-only form of setDefaultAnims, with the same rule for replacing the animation that is
	/// playing.
	/// </summary>
	public bool RunSetDefaultWalk()
	{
		if (m_objUids.Length < 1)
		{
			return false;
		}
		string walkAnim = ((m_arguments.Length >= 1 && !(m_arguments[0] == string.Empty)) ? m_arguments[0] : "WALK");
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			Scene scene = ((sceneName == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(sceneName));
			if (scene == null)
			{
				continue;
			}
			SceneObj sceneObj = scene.FindSceneObj(objName);
			if (sceneObj != null)
			{
				string oldWalk = sceneObj.m_walkAnim;
				sceneObj.m_walkAnim = walkAnim;
				if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldWalk && sceneObj.m_walkAnim != oldWalk)
				{
					sceneObj.SetAnim(sceneObj.m_walkAnim);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Talk-only form of setDefaultAnims, with the same rule for replacing the animation that is
	/// playing.
	/// </summary>
	public bool RunSetDefaultTalk()
	{
		if (m_objUids.Length < 1)
		{
			return false;
		}
		string talkAnim = ((m_arguments.Length >= 1 && !(m_arguments[0] == string.Empty)) ? m_arguments[0] : "TALK");
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			Scene scene = ((sceneName == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(sceneName));
			if (scene == null)
			{
				continue;
			}
			SceneObj sceneObj = scene.FindSceneObj(objName);
			if (sceneObj != null)
			{
				string oldTalk = sceneObj.m_talkAnim;
				sceneObj.m_talkAnim = talkAnim;
				if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldTalk && sceneObj.m_talkAnim != oldTalk)
				{
					sceneObj.SetAnim(sceneObj.m_talkAnim);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Each entry goes straight to SetObjVisible after the split, so this method does no existence
	/// check and succeeds for unknown names.
	/// </summary>
	public bool RunShow()
	{
		if (m_objUids.Length < 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			G.Game.SetObjVisible(sceneName, objName, true);
		}
		return true;
	}

	/// <summary>
	/// Hide counterpart of show. Each entry is passed to SetObjVisible with false, with no
	/// existence check.
	/// </summary>
	public bool RunHide()
	{
		if (m_objUids.Length < 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			G.Game.SetObjVisible(sceneName, objName, false);
		}
		return true;
	}

	/// <summary>
	/// True when any listed object exists and its m_visibility is 1. An empty list is
	/// false.
	/// </summary>
	public bool RunIsVisible()
	{
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
			if (sceneObj != null && sceneObj.m_visibility == 1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Path slots run from 0 to 7. Selecting one does not start it, because m_pathPlaying is cleared.
	/// </summary>
	public bool RunSetPath()
	{
		if (m_objUids.Length != 1 || m_arguments.Length > 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(m_objUids[0], ref sceneName, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
		if (sceneObj == null || sceneObj.m_paths == null)
		{
			return false;
		}
		int pathIndex = ((m_arguments.Length != 0) ? int.Parse(m_arguments[0]) : 0);
		// The range is checked before m_paths is indexed, so setPath npc 8 fails.
		if (pathIndex < 0 || pathIndex >= 8)
		{
			return false;
		}
		if (sceneObj.m_paths[pathIndex] == null)
		{
			return false;
		}
		sceneObj.m_pathIndex = pathIndex;
		sceneObj.m_pathPlaying = false;
		return true;
	}

	/// <summary>
	/// Restarts the selected path, places the object on the path's current spot and marks it
	/// playing. It fails when the object has no path in its selected slot.
	/// </summary>
	public bool RunStartPath()
	{
		if (m_objUids.Length != 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(m_objUids[0], ref sceneName, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
		if (sceneObj == null || sceneObj.m_paths == null || sceneObj.m_paths[sceneObj.m_pathIndex] == null)
		{
			return false;
		}
		SpotPath spotPath = sceneObj.m_paths[sceneObj.m_pathIndex];
		spotPath.Restart();
		// Positions are kept in thousandths of a pixel, so the object's position is set to the
		// path's current point times 1000.
		sceneObj.m_x1K = spotPath.spots[spotPath.currentIndex].x * 1000;
		// Example: a spot at (12, 40) puts the object at m_x1K 12000 and m_y1K 40000.
		sceneObj.m_y1K = spotPath.spots[spotPath.currentIndex].y * 1000;
		sceneObj.m_pathPlaying = true;
		return true;
	}

	/// <summary>
	/// Calls Stop on the selected path, snaps the object to the spot at the path's currentIndex as
	/// it is after Stop, and clears m_pathPlaying.
	/// </summary>
	public bool RunStopPath()
	{
		if (m_objUids.Length != 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(m_objUids[0], ref sceneName, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
		if (sceneObj == null || sceneObj.m_paths == null || sceneObj.m_paths[sceneObj.m_pathIndex] == null)
		{
			return false;
		}
		SpotPath spotPath = sceneObj.m_paths[sceneObj.m_pathIndex];
		spotPath.Stop();
		sceneObj.m_x1K = spotPath.spots[spotPath.currentIndex].x * 1000;
		sceneObj.m_y1K = spotPath.spots[spotPath.currentIndex].y * 1000;
		sceneObj.m_pathPlaying = false;
		return true;
	}

	/// <summary>
	/// Calls TogglePause on the selected path and leaves m_pathPlaying and the object's position
	/// untouched.
	/// </summary>
	public bool RunPausePath()
	{
		if (m_objUids.Length != 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(m_objUids[0], ref sceneName, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
		if (sceneObj == null || sceneObj.m_paths == null || sceneObj.m_paths[sceneObj.m_pathIndex] == null)
		{
			return false;
		}
		SpotPath spotPath = sceneObj.m_paths[sceneObj.m_pathIndex];
		spotPath.TogglePause();
		return true;
	}

	/// <summary>
	/// Sheet index runs from 0 to 7, and defaults to 0 with no argument. A value out of range fails
	/// with no change.
	/// </summary>
	public bool RunSetSheet()
	{
		if (m_objUids.Length != 1 || m_arguments.Length > 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(m_objUids[0], ref sceneName, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
		if (sceneObj == null)
		{
			return false;
		}
		int sheetIndex = ((m_arguments.Length != 0) ? int.Parse(m_arguments[0]) : 0);
		if (sheetIndex < 0 || sheetIndex >= 8)
		{
			return false;
		}
		sceneObj.m_sheetIndex = sheetIndex;
		return true;
	}

	/// <summary>
	/// Sets m_depthOffset, which becomes 0 with no argument.
	/// </summary>
	public bool RunSetHeight()
	{
		if (m_objUids.Length != 1 || m_arguments.Length > 1)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(m_objUids[0], ref sceneName, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
		if (sceneObj == null)
		{
			return false;
		}
		int height = ((m_arguments.Length != 0) ? int.Parse(m_arguments[0]) : 0);
		// A negative height is ignored, but the command still reports success.
		if (height >= 0)
		{
			sceneObj.m_depthOffset = height;
		}
		return true;
	}

	/// <summary>
	/// True when the object is visible (m_visibility 1) and its column and row both equal those of
	/// any named cell that FindCell finds.
	/// </summary>
	public bool RunIsCell()
	{
		if (m_objUids.Length != 1 || m_arguments.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			SceneCell sceneCell = sceneObj.FindCell(m_arguments[i]);
			if (sceneCell != null && sceneObj.GetColumn() == sceneCell.m_column && sceneObj.GetRow() == sceneCell.m_row)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tests the flag of the cell under the object's current pixel position against each argument.
	/// A hidden object fails, as does one with no cell under it.
	/// </summary>
	public bool RunIsCurCellFlag()
	{
		if (m_objUids.Length != 1 || m_arguments.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		// The cell is found from the object's present pixel position, not from its column and row.
		SceneCell sceneCell = sceneObj.FindCellAtPixel(sceneObj.GetPixelX(), sceneObj.GetPixelY());
		if (sceneCell == null)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (sceneCell.m_flag == m_arguments[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks that two visible objects are within maxDistance cells in both column and row, which
	/// makes a square neighbourhood. With no argument, the cells must be equal.
	/// </summary>
	public bool RunIsSameCell()
	{
		if (m_objUids.Length != 2)
		{
			return false;
		}
		int maxDistance = ((m_arguments.Length != 0) ? int.Parse(m_arguments[0]) : 0);
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		SceneObj other = scene.FindSceneObj(m_objUids[1]);
		if (other == null || other.m_visibility != 1)
		{
			return false;
		}
		// Example: with maxDistance 1, cells (5, 5) and (6, 4) pass, but (5, 7) fails on the row
		// test.
		if (Mathf.Abs(sceneObj.GetColumn() - other.GetColumn()) > maxDistance)
		{
			return false;
		}
		if (Mathf.Abs(sceneObj.GetRow() - other.GetRow()) > maxDistance)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Calls CancelWalk for each listed object in the current scene. Unknown names are skipped.
	/// </summary>
	public bool RunStop()
	{
		if (m_objUids.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		for (int i = 0; i < m_objUids.Length; i++)
		{
			SceneObj sceneObj = scene.FindSceneObj(m_objUids[i]);
			if (sceneObj != null)
			{
				sceneObj.CancelWalk(false);
			}
		}
		return true;
	}

	/// <summary>
	/// Sets the first object's m_leader to the second object, with column and row offsets from the
	/// arguments that default to 0. With no second object, or one that is not found, m_leader
	/// becomes null.
	/// </summary>
	public bool RunChase()
	{
		if (m_objUids.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		SceneObj prey = ((m_objUids.Length <= 1) ? null : scene.FindSceneObj(m_objUids[1]));
		if (sceneObj == null)
		{
			return false;
		}
		// An existing leader is dropped with Stop before the new leader is assigned.
		if (sceneObj.m_leader != null)
		{
			sceneObj.Stop();
		}
		sceneObj.m_leader = prey;
		sceneObj.m_followColumnOffset = ((m_arguments.Length > 0) ? int.Parse(m_arguments[0]) : 0);
		sceneObj.m_followRowOffset = ((m_arguments.Length > 1) ? int.Parse(m_arguments[1]) : 0);
		return true;
	}

	/// <summary>
	/// Walks the first object to a named cell. The arguments are cell, goal, then either a
	/// direction or a sentence id, and an optional second object serves as the target.
	/// </summary>
	public bool RunWalk()
	{
		if (m_objUids.Length == 0 || m_arguments.Length == 0 || m_dialogUids.Length > 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		SceneCell sceneCell = sceneObj.FindCell(m_arguments[0]);
		if (sceneCell == null)
		{
			return false;
		}
		int direction = -1;
		SceneObj target = ((m_objUids.Length < 2) ? null : scene.FindSceneObj(m_objUids[1]));
		// A direction is read from the third argument only when no target object was found. With a
		// target, the third argument is a sentence id instead.
		if (target == null && m_arguments.Length >= 3)
		{
			direction = G.ParseDirection(m_arguments[2]);
		}
		Goal goal = ((m_arguments.Length < 2) ? null : scene.FindGoal(m_arguments[1]));
		Dialog dialog = ((m_dialogUids.Length == 1) ? G.Game.FindDialog(m_dialogUids[0]) : null);
		Message message = null;
		// A TALK message is built only when an active goal, a dialog, a target or a direction is
		// present. Otherwise WalkTo receives null.
		if ((goal != null && goal.StateIndex != -1) || dialog != null || target != null || direction != -1)
		{
			message = new Message();
			message.m_command = (int)CMD.TALK;
			message.m_sceneObj = target;
			message.m_direction = direction;
			if (goal != null && goal.StateIndex != -1)
			{
				message.m_goal = goal;
				message.m_goalStateIndex = goal.StateIndex;
			}
			if (dialog != null)
			{
				message.m_dialogUid = dialog.m_uid;
				// Example: with objects hero and guard and arguments door, quest, 12, the sentence
				// is 12. With hero alone and arguments door, quest, LEFT, 12, the direction comes
				// from LEFT and the sentence is 12.
				message.m_sentenceId = ((m_objUids.Length >= 2) ? ((m_arguments.Length >= 3) ? int.Parse(m_arguments[2]) : 0) : ((m_arguments.Length < 4) ? 0 : int.Parse(m_arguments[3])));
			}
			message.m_stage = 1;
		}
		sceneObj.WalkTo(sceneCell.GetPixelX(), sceneCell.GetPixelY(), message, false);
		return true;
	}

	/// <summary>
	/// Places the object on the named cell at once, without walking, then calls TryEnterArea.
	/// </summary>
	public bool RunMove()
	{
		if (m_objUids.Length != 1 || m_arguments.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		SceneCell sceneCell = sceneObj.FindCell(m_arguments[0]);
		if (sceneCell == null)
		{
			return false;
		}
		sceneObj.m_x1K = sceneCell.GetPixelX() * 1000;
		sceneObj.m_y1K = sceneCell.GetPixelY() * 1000;
		sceneObj.TryEnterArea();
		return true;
	}

	/// <summary>
	/// Places the object by column and row. Each cell is 16000 units wide, and the added 8000 puts
	/// it midway across the cell.
	/// </summary>
	public bool RunMoveInCells()
	{
		if (m_objUids.Length != 1 || m_arguments.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		// Example: column 3 and row 2 give m_x1K 56000 and m_y1K 40000.
		sceneObj.m_x1K = int.Parse(m_arguments[0]) * 16000 + 8000;
		sceneObj.m_y1K = int.Parse(m_arguments[1]) * 16000 + 8000;
		sceneObj.TryEnterArea();
		return true;
	}

	/// <summary>
	/// Places the object at a pixel position. For example, 100, 50 gives m_x1K 100000 and m_y1K
	/// 50000.
	/// </summary>
	public bool RunMoveInPixels()
	{
		if (m_objUids.Length != 1 || m_arguments.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		sceneObj.m_x1K = int.Parse(m_arguments[0]) * 1000;
		sceneObj.m_y1K = int.Parse(m_arguments[1]) * 1000;
		sceneObj.TryEnterArea();
		return true;
	}

	public bool RunPush()
	{
		if (m_objUids.Length != 1 || m_arguments.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		// Pushes by whole cells, adding 16000 units per cell to the value from G.CentreInCell.
		sceneObj.m_x1K = G.CentreInCell(sceneObj.m_x1K) + int.Parse(m_arguments[0]) * 16000;
		// Example: arguments 1, 0 add 16000 to the x value from CentreInCell and leave y at its
		// CentreInCell value.
		sceneObj.m_y1K = G.CentreInCell(sceneObj.m_y1K) + int.Parse(m_arguments[1]) * 16000;
		sceneObj.TryEnterArea();
		return true;
	}

	/// <summary>
	/// Plays a named animation on an object that is not held by a message, then can set its facing
	/// from the second argument. A third argument names a goal stored as m_animGoal. A single
	/// dialog uid is stored as m_animDialog, with an optional sentence taken from the fourth
	/// argument.
	/// </summary>
	public bool RunAnim(bool withLock)
	{
		if (m_objUids.Length != 1 || m_arguments.Length < 1 || m_arguments.Length > 4)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		Anim anim = sceneObj.m_obj.FindAnim(m_arguments[0]);
		// An unknown animation name is not an error. The animation part is skipped, but the
		// direction is still applied and the result is true.
		if (anim != null)
		{
			sceneObj.SetAnim(anim);
			if (m_arguments.Length >= 3)
			{
				// The lock flag m_isAnimationLocked is raised only when there is a goal or dialog to wait for, so
				// withLock with a bare animation locks nothing.
				if (withLock)
				{
					G.Game.m_isAnimationLocked = true;
				}
				sceneObj.m_animGoal = scene.FindGoal(m_arguments[2]);
			}
			if (m_dialogUids.Length == 1)
			{
				if (withLock)
				{
					G.Game.m_isAnimationLocked = true;
				}
				sceneObj.m_animDialog = m_dialogUids[0];
				if (m_arguments.Length >= 4)
				{
					sceneObj.m_animSentence = int.Parse(m_arguments[3]);
				}
			}
		}
		// An empty second argument keeps the current facing, so anim hero WAVE "" quest sets only
		// the animation and goal.
		if (m_arguments.Length == 1 || m_arguments[1] == string.Empty)
		{
			return true;
		}
		sceneObj.SetDir(G.ParseDirection(m_arguments[1]));
		return true;
	}

	/// <summary>
	/// Turns the first object toward the second through FaceTowards. It fails if the first object
	/// is held by a pending message.
	/// </summary>
	public bool RunLookAt()
	{
		if (m_objUids.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		SceneObj target = scene.FindSceneObj(m_objUids[1]);
		if (target == null)
		{
			return false;
		}
		sceneObj.FaceTowards(target);
		return true;
	}

	/// <summary>
	/// Sets a fixed left facing. Like right, front and back, it fails while the object has a
	/// pending message.
	/// </summary>
	public bool RunLeft()
	{
		if (m_objUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(AnimDir.LEFT);
		return true;
	}

	/// <summary>
	/// Sets a fixed right facing, under the same pending-message rule as left.
	/// </summary>
	public bool RunRight()
	{
		if (m_objUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(AnimDir.RIGHT);
		return true;
	}

	/// <summary>
	/// Sets a fixed front facing, under the same pending-message rule.
	/// </summary>
	public bool RunFront()
	{
		if (m_objUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(AnimDir.FRONT);
		return true;
	}

	/// <summary>
	/// Sets a fixed back facing, under the same pending-message rule.
	/// </summary>
	public bool RunBack()
	{
		if (m_objUids.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(AnimDir.BACK);
		return true;
	}

	/// <summary>
	/// Both objects must exist in the current scene. The answer is whatever IsFacing returns.
	/// </summary>
	public bool RunIsLookingAt()
	{
		if (m_objUids.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		SceneObj target = scene.FindSceneObj(m_objUids[1]);
		if (target == null)
		{
			return false;
		}
		// The side argument LEFT maps to 0 and RIGHT to 1. Anything else or no argument passes -1
		// to IsFacing.
		int which = -1;
		if (m_arguments.Length != 0)
		{
			if (m_arguments[0] == "LEFT")
			{
				which = AnimDir.LEFT;
			}
			else if (m_arguments[0] == "RIGHT")
			{
				which = AnimDir.RIGHT;
			}
		}
		return sceneObj.IsFacing(target, which);
	}

	/// <summary>
	/// Compares the name of the animation from GetAnim with each argument as exact text.
	/// </summary>
	public bool RunIsAnim()
	{
		if (m_objUids.Length != 1 || m_arguments.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		Anim anim = sceneObj.GetAnim();
		if (anim == null)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (anim.m_name == m_arguments[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares the name from GetAnimDir().GetName() with each argument as exact text.
	/// </summary>
	public bool RunIsDir()
	{
		if (m_objUids.Length != 1 || m_arguments.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		AnimDir animDir = sceneObj.GetAnimDir();
		if (animDir == null)
		{
			return false;
		}
		string dirName = animDir.GetName();
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (dirName == m_arguments[i])
			{
				return true;
			}
		}
		return false;
	}

	public bool RunIsFrame()
	{
		if (m_objUids.Length != 1 || m_arguments.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null)
		{
			return false;
		}
		Frame frame = sceneObj.GetFrame();
		if (frame == null)
		{
			return false;
		}
		// The frame index is compared as text, so "03" does not match frame 3.
		string frameText = frame.m_index.ToString();
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (frameText == m_arguments[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a LOOK message for a visible object. With a cell, the object walks there carrying the
	/// message. Without one, the message is parked on the object at once.
	/// </summary>
	public bool RunPost()
	{
		if (m_objUids.Length != 1 || m_arguments.Length < 1 || m_arguments.Length > 5)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(m_objUids[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		// A cell is looked up only when a second argument exists. An unknown cell name leaves
		// sceneCell null, the same as having no cell.
		SceneCell sceneCell = ((m_arguments.Length > 1) ? sceneObj.FindCell(m_arguments[1]) : null);
		bool keepsAnim = false;
		bool setsAnim = false;
		Anim anim = null;
		if (m_arguments.Length > 2)
		{
			anim = sceneObj.m_obj.FindAnim(m_arguments[2]);
			if (anim != null)
			{
				keepsAnim = true;
			}
		}
		// Without a valid named animation, the current animation is used. setsAnim then stays
		// false, so the playing animation is not replaced.
		if (anim == null)
		{
			anim = sceneObj.GetAnim();
		}
		else
		{
			setsAnim = true;
		}
		// Argument order: post name, cell, animation, direction, frame. A frame index of -2 means
		// no frame was given. A given frame below 0 or above m_maxFrameCount is clamped to m_maxFrameCount.
		int direction = ((m_arguments.Length <= 3) ? (-1) : G.ParseDirection(m_arguments[3]));
		int frameIndex = -2;
		// Example: on an animation with m_maxFrameCount 6, frame 99 or -1 becomes 6. An empty
		// fifth argument leaves -2.
		if (anim != null && m_arguments.Length > 4 && m_arguments[4] != string.Empty)
		{
			frameIndex = int.Parse(m_arguments[4]);
			if (frameIndex < 0 || frameIndex > anim.m_maxFrameCount)
			{
				frameIndex = anim.m_maxFrameCount;
			}
		}
		// At least a cell or an animation is needed. An object with no current animation and no
		// cell fails here.
		if (sceneCell == null && anim == null)
		{
			return false;
		}
		Message message = new Message();
		message.m_command = (int)CMD.LOOK;
		message.m_sceneObj = sceneObj;
		message.m_post = (string)m_arguments[0].Clone();
		message.m_anim = anim;
		message.m_direction = direction;
		message.m_triggerFrame = frameIndex;
		// With no cell, the post happens in place. An explicitly named animation starts now, and
		// the message is parked on the object as m_message, which blocks facing and anim commands until
		// it is handled.
		if (sceneCell == null)
		{
			message.m_stage = 2;
			if (setsAnim)
			{
				sceneObj.SetAnim(anim);
			}
			if (direction != -1)
			{
				sceneObj.SetDir(direction);
			}
			sceneObj.m_message = message;
		}
		else
		{
			message.m_stage = 1;
			// When walking to a cell without a named animation, the message drops the animation,
			// direction and frame, so only the post is carried.
			if (!keepsAnim)
			{
				message.m_anim = null;
				message.m_direction = -1;
				message.m_triggerFrame = -2;
			}
			sceneObj.WalkTo(sceneCell.GetPixelX(), sceneCell.GetPixelY(), message, false);
		}
		return true;
	}

	public bool RunSetColor()
	{
		if (m_objUids.Length != 1 || m_arguments.Length > 1)
		{
			return false;
		}
		Obj obj = G.Game.FindObj(m_objUids[0]);
		if (obj == null)
		{
			return false;
		}
		// Colour is parsed from the upper-cased text by G.ParseColor. 255, 255, 255 is passed alongside
		// it, and no argument passes the empty string.
		obj.m_textColor = G.ParseColor((m_arguments.Length == 0) ? string.Empty : m_arguments[0].ToUpper(), 255, 255, 255);
		return true;
	}

	/// <summary>
	/// Sets m_title.m_sub on the global object, not on a scene object. The value defaults to 0.
	/// </summary>
	public bool RunSetTitle()
	{
		if (m_objUids.Length != 1 || m_arguments.Length > 1)
		{
			return false;
		}
		Obj obj = G.Game.FindObj(m_objUids[0]);
		if (obj == null)
		{
			return false;
		}
		obj.m_title.m_sub = ((m_arguments.Length == 0) ? 0 : int.Parse(m_arguments[0]));
		return true;
	}

	/// <summary>
	/// Compares each argument with the name of G.Game.m_eventSubObj, where G.Compare returning 0
	/// counts as a match. The result is false when m_eventSubObj is null.
	/// </summary>
	public bool RunIsSubObj()
	{
		if (m_arguments.Length == 0 || G.Game.m_eventSubObj == null)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (G.Compare(m_arguments[i], G.Game.m_eventSubObj.m_name) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns m_wasSaid for the numbered sentence under the dialog's root. A missing dialog or
	/// sentence gives false.
	/// </summary>
	public bool RunSaid()
	{
		if (m_dialogUids.Length != 1 || m_arguments.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(m_dialogUids[0]);
		if (dialog == null)
		{
			return false;
		}
		Sentence sentence = dialog.m_root.FindSentence(int.Parse(m_arguments[0]));
		if (sentence == null)
		{
			return false;
		}
		return sentence.m_wasSaid;
	}

	public bool RunHasChoice()
	{
		if (m_dialogUids.Length != 1 || m_arguments.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(m_dialogUids[0]);
		if (dialog == null)
		{
			return false;
		}
		// Only sentences marked as choices (m_isChoice) report whether they are shown.
		Sentence sentence = dialog.m_root.FindSentence(int.Parse(m_arguments[0]));
		if (sentence == null || !sentence.m_isChoice)
		{
			return false;
		}
		return sentence.m_isShown;
	}

	/// <summary>
	/// Marks a choice sentence as shown. If its m_onShow finds a PUZZLE box, that box is resolved
	/// too. An unknown dialog, an unknown sentence or a sentence that is not a choice still returns
	/// true.
	/// </summary>
	public bool RunShowChoice()
	{
		if (m_dialogUids.Length != 1 || m_arguments.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(m_dialogUids[0]);
		if (dialog != null)
		{
			Sentence sentence = dialog.m_root.FindSentence(int.Parse(m_arguments[0]));
			if (sentence != null && sentence.m_isChoice)
			{
				sentence.m_isShown = true;
				Box box = G.Game.m_scenario.FindBox(sentence.m_onShow);
				if (box != null && box.m_type == Box.TYPE.PUZZLE)
				{
					// The box must have started. Otherwise its unresolved m_waitsOn ids are logged
					// as in destiny and the command fails, although m_isShown has already been set
					// above.
					if (box.m_isStarted)
					{
						box.Resolve();
						G.Game.Log("success ok from ShowChoice #" + box.m_id);
					}
					else
					{
						string openIds = string.Empty;
						for (int i = 0; i < box.m_waitsOn.Length; i++)
						{
							if (!box.m_waitsOn[i].m_isResolved)
							{
								openIds = openIds + box.m_waitsOn[i].m_id + ",";
							}
						}
						string logLine = "success failed from ShowChoice (box not started) #" + box.m_id + "/" + openIds;
						G.Log(logLine);
						G.Game.Log(logLine);
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Clears m_isShown only, with no box handling. Unknown dialogs or sentences still succeed.
	/// </summary>
	public bool RunHideChoice()
	{
		if (m_dialogUids.Length != 1 || m_arguments.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(m_dialogUids[0]);
		if (dialog != null)
		{
			Sentence sentence = dialog.m_root.FindSentence(int.Parse(m_arguments[0]));
			if (sentence != null && sentence.m_isChoice)
			{
				sentence.m_isShown = false;
			}
		}
		return true;
	}

	/// <summary>
	/// Starts the dialog at the given sentence id, or at 0 when none is given. The result is true
	/// once the counts are right, whatever StartDialog does.
	/// </summary>
	public bool RunTalk()
	{
		if (m_dialogUids.Length != 1 || m_arguments.Length > 1)
		{
			return false;
		}
		int sentenceId = ((m_arguments.Length == 0) ? 0 : int.Parse(m_arguments[0]));
		G.Game.StartDialog(m_dialogUids[0], sentenceId);
		return true;
	}

	public bool RunShutup()
	{
		G.Game.QuitDialog();
		return true;
	}

	/// <summary>
	/// m_subChoice is turned into text and compared with each argument as text.
	/// </summary>
	public bool RunIsSubChoice()
	{
		if (m_arguments.Length == 0)
		{
			return false;
		}
		string subChoice = G.Game.m_menuDialog.m_subChoice.ToString();
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (m_arguments[i] == subChoice)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes no arguments and returns IsOpen of the dialog menu.
	/// </summary>
	public bool RunIsTalking()
	{
		return G.Game.m_menuDialog.IsOpen();
	}

	/// <summary>
	/// With no players, LayoutInventory receives an empty array.
	/// </summary>
	public bool RunSetPlayerList()
	{
		if (m_playerUids.Length == 0)
		{
			G.Game.LayoutInventory(new string[0]);
		}
		else
		{
			// LayoutInventory receives a fresh copy, so any change it makes to that array does not
			// reach m_playerUids.
			string[] uids = new string[m_playerUids.Length];
			for (int i = 0; i < m_playerUids.Length; i++)
			{
				uids[i] = m_playerUids[i];
			}
			G.Game.LayoutInventory(uids);
		}
		return true;
	}

	/// <summary>
	/// True when the current player's uid equals any listed uid by plain string equality, unlike
	/// the scene tests, which use G.Compare.
	/// </summary>
	public bool RunIsPlayer()
	{
		if (G.Game.m_playerIndex == -1)
		{
			return false;
		}
		for (int i = 0; i < m_playerUids.Length; i++)
		{
			if (m_playerUids[i] == G.Game.m_players[G.Game.m_playerIndex].m_uid)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Binds a player to an object. The scene object is cleared first and looked up again only when
	/// a scene is loaded, the player is the current one and the object exists; the view then
	/// centres on the player.
	/// </summary>
	public bool RunControl()
	{
		if (m_playerUids.Length != 1 || m_objUids.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(m_playerUids[0]);
		if (player == null)
		{
			return false;
		}
		player.m_obj = G.Game.FindObj(m_objUids[0]);
		// Clearing m_sceneObj first means a player that is not current, or has no object, is left
		// with no scene object.
		player.m_sceneObj = null;
		Scene scene = G.Game.GetCurrentScene();
		if (scene != null && player == G.Game.GetCurrentPlayer() && player.m_obj != null)
		{
			player.m_sceneObj = scene.FindSceneObj(player.m_obj);
			scene.CentreOnPlayer();
		}
		return true;
	}

	/// <summary>
	/// Hands the uid to SwitchPlayer and reports success whatever that call does.
	/// </summary>
	public bool RunSwitch()
	{
		if (m_playerUids.Length != 1)
		{
			return false;
		}
		G.Game.SwitchPlayer(m_playerUids[0]);
		return true;
	}

	/// <summary>
	/// Sets m_lastScene to the named scene, or to null with no scene uid, and sets both stored
	/// coordinates to -1.
	/// </summary>
	public bool RunSetPlayerScene()
	{
		if (m_playerUids.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(m_playerUids[0]);
		if (player == null)
		{
			return false;
		}
		player.m_lastScene = ((m_sceneUids.Length == 0) ? null : G.Game.FindScene(m_sceneUids[0]));
		player.m_lastX1K = -1;
		player.m_lastY1K = -1;
		return true;
	}

	/// <summary>
	/// Moves each listed object into the player's items: it is hidden, removed from any current
	/// owner and then added. With the effect allowed, objects that have an icon are also passed to
	/// AddTaker.
	/// </summary>
	public bool RunTake(bool withFx)
	{
		if (m_playerUids.Length != 1 || m_objUids.Length == 0)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(m_playerUids[0]);
		if (player == null)
		{
			return false;
		}
		// The pickup effect only plays when IsBoxInactive reports true.
		if (!m_script.IsBoxInactive())
		{
			withFx = false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			G.Game.SetObjVisible(sceneName, objName, false);
			Obj obj = G.Game.FindObj(objName);
			Player owner = obj.FindOwner();
			// Removal from the previous owner comes before AddItem, so an object taken from
			// another player ends up held by the taker alone.
			if (owner != null)
			{
				owner.RemoveItem(obj);
			}
			player.AddItem(obj);
			if (withFx && obj.m_icon != null)
			{
				G.Game.AddTaker(obj);
			}
		}
		return true;
	}

	/// <summary>
	/// Same steps as take, but the receiver is G.Game.GetDumpPlayer and there is no effect or
	/// IsBoxInactive check.
	/// </summary>
	public bool RunDump()
	{
		if (m_objUids.Length == 0)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < m_objUids.Length; i++)
		{
			G.SplitSceneObject(m_objUids[i], ref sceneName, ref objName);
			G.Game.SetObjVisible(sceneName, objName, false);
			Obj obj = G.Game.FindObj(objName);
			Player player = obj.FindOwner();
			if (player != null)
			{
				player.RemoveItem(obj);
			}
			// Dropped objects go to the player returned by GetDumpPlayer, not to a named one.
			G.Game.GetDumpPlayer().AddItem(obj);
		}
		return true;
	}

	/// <summary>
	/// True when the named player holds any listed object, checked through HasItem in order.
	/// </summary>
	public bool RunHas()
	{
		if (m_playerUids.Length != 1 || m_objUids.Length < 1 || m_objUids.Length == 0)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(m_playerUids[0]);
		if (player == null)
		{
			return false;
		}
		for (int i = 0; i < m_objUids.Length; i++)
		{
			if (player.HasItem(G.Game.FindObj(m_objUids[i])))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Makes the player use an object in the current scene, optionally a named sub-object of it.
	/// With no approach cell, the player stops and the use event fires at once. Otherwise the
	/// player walks to the cell carrying a USE message with the cell's animation and facing.
	/// </summary>
	public bool RunSelectEx()
	{
		if (m_playerUids.Length != 1 || m_objUids.Length != 1 || m_arguments.Length > 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(m_playerUids[0]);
		if (player == null)
		{
			return false;
		}
		string sceneName = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(m_objUids[0], ref sceneName, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(sceneName, objName);
		// Fails for the player's own scene object and for an object that belongs to a different
		// scene.
		if (sceneObj == null || sceneObj == player.m_sceneObj || sceneObj.m_scene != scene)
		{
			return false;
		}
		SubObj subObj = ((m_arguments.Length == 0) ? null : sceneObj.m_obj.FindSubObj(m_arguments[0]));
		// The approach cell is asked of the player's scene object, for the target object's Obj.
		SceneCell sceneCell = player.m_sceneObj.FindApproachCell(sceneObj.m_obj);
		if (sceneCell == null)
		{
			player.m_sceneObj.Stop();
			G.Game.FireUseEvent(sceneObj.m_obj, subObj);
		}
		else
		{
			Message message = new Message();
			message.m_command = (int)CMD.USE;
			message.m_player = player;
			message.m_sceneObj = sceneObj;
			message.m_subObj = subObj;
			message.m_anim = player.m_obj.FindAnim(sceneCell.m_objAnim);
			message.m_direction = sceneCell.m_objDir;
			message.m_triggerFrame = -2;
			message.m_stage = 1;
			player.m_sceneObj.WalkTo(sceneCell.GetPixelX(), sceneCell.GetPixelY(), message, false);
		}
		return true;
	}

	/// <summary>
	/// Turns scrolling on for the player and recentres the current scene on the player right away.
	/// </summary>
	public bool RunEnableScrolling()
	{
		if (m_playerUids.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(m_playerUids[0]);
		if (player == null)
		{
			return false;
		}
		player.m_scrollingEnabled = true;
		Scene scene = G.Game.GetCurrentScene();
		if (scene != null)
		{
			scene.CentreOnPlayer();
		}
		return true;
	}

	/// <summary>
	/// Turns scrolling off. The view stays where it is, with no recentring.
	/// </summary>
	public bool RunDisableScrolling()
	{
		if (m_playerUids.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(m_playerUids[0]);
		if (player == null)
		{
			return false;
		}
		player.m_scrollingEnabled = false;
		return true;
	}

	/// <summary>
	/// Drops the held item and closes the inventory before showing the game menu, and passes the
	/// save-menu lock along to it.
	/// </summary>
	public bool RunShowMenu()
	{
		G.Game.m_heldItem = null;
		G.Game.m_isInventoryOpen = false;
		G.Game.m_menuGame.Show(1, false, G.Game.m_isSaveMenuLocked, false);
		return true;
	}

	/// <summary>
	/// Checks that save slot 0 exists before restoring from it, and returns Restore's result.
	/// </summary>
	public bool RunLoad()
	{
		if (!G.SaveExists(0))
		{
			return false;
		}
		return G.Game.Restore(0, false);
	}

	/// <summary>
	/// Saves to slot 0 and returns Save's result.
	/// </summary>
	public bool RunSave()
	{
		return G.Game.Save(0);
	}

	/// <summary>
	/// Locking controls, and likewise the inventory, clears m_isInventoryOpen and m_heldItem so nothing left open
	/// stays active under the lock.
	/// </summary>
	public bool RunLock()
	{
		G.Game.m_isLocked = true;
		G.Game.m_isInventoryOpen = false;
		G.Game.m_heldItem = null;
		return true;
	}

	/// <summary>
	/// Unlocking closes the inventory as well, and gives back no held item.
	/// </summary>
	public bool RunUnlock()
	{
		G.Game.m_isLocked = false;
		G.Game.m_isInventoryOpen = false;
		return true;
	}

	/// <summary>
	/// Asks G.Game.IsLocked instead of reading m_isLocked directly.
	/// </summary>
	public bool RunIsLocked()
	{
		return G.Game.IsLocked();
	}

	public bool RunLockInventory()
	{
		G.Game.m_isInventoryLocked = true;
		G.Game.m_isInventoryOpen = false;
		G.Game.m_heldItem = null;
		return true;
	}

	public bool RunUnlockInventory()
	{
		G.Game.m_isInventoryLocked = false;
		G.Game.m_isInventoryOpen = false;
		return true;
	}

	/// <summary>
	/// showMenu reads this flag and passes it to the game menu.
	/// </summary>
	public bool RunLockSaveMenu()
	{
		G.Game.m_isSaveMenuLocked = true;
		return true;
	}

	public bool RunUnlockSaveMenu()
	{
		G.Game.m_isSaveMenuLocked = false;
		return true;
	}

	public bool RunShowInventoryIcon()
	{
		G.Game.m_isInventoryIconVisible = true;
		return true;
	}

	public bool RunHideInventoryIcon()
	{
		G.Game.m_isInventoryIconVisible = false;
		return true;
	}

	public bool RunShowCursor()
	{
		G.Game.m_isCursorVisible = true;
		return true;
	}

	public bool RunHideCursor()
	{
		G.Game.m_isCursorVisible = false;
		return true;
	}

	/// <summary>
	/// Returns false when G.IsMobile() is true. Otherwise it is true while any named key is held,
	/// according to Unity's Input.GetKey, which throws on a key name it does not recognise.
	/// </summary>
	public bool RunIsKey()
	{
		if (G.IsMobile())
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			if (Input.GetKey(m_arguments[i]))
			{
				return true;
			}
		}
		return false;
	}

	public bool RunIsEarlyAccess()
	{
		return G.Game.m_isEarlyAccess;
	}

	/// <summary>
	/// The platform tests return fixed values. Only isAndroid answers true, while isMobile asks
	/// G.IsMobile.
	/// </summary>
	public bool RunIsWindows()
	{
		return false;
	}

	public bool RunIsMac()
	{
		return false;
	}

	public bool RunIsLinux()
	{
		return false;
	}

	public bool RunIsIOS()
	{
		return false;
	}

	public bool RunIsAndroid()
	{
		return true;
	}

	public bool RunIsWSA()
	{
		return false;
	}

	public bool RunIsWebGL()
	{
		return false;
	}

	/// <summary>
	/// Can differ from the fixed platform answers, because it asks G.IsMobile.
	/// </summary>
	public bool RunIsMobile()
	{
		return G.IsMobile();
	}

	/// <summary>
	/// Does nothing and fails when IsBoxInactive reports false. Unknown sound names are skipped.
	/// </summary>
	public bool RunPlaySound()
	{
		if (!m_script.IsBoxInactive())
		{
			return false;
		}
		if (m_arguments.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			Sound sound = G.Game.FindSound(m_arguments[i]);
			if (sound != null)
			{
				sound.Play(1f);
			}
		}
		return true;
	}

	/// <summary>
	/// Fails, like playSound, when IsBoxInactive reports false. Each named sound that is found is
	/// stopped.
	/// </summary>
	public bool RunStopSound()
	{
		if (!m_script.IsBoxInactive())
		{
			return false;
		}
		if (m_arguments.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
			// An empty argument stops all sounds and ends the loop. Names before it have already
			// been stopped, and names after it are not looked at.
			if (m_arguments[i] == string.Empty)
			{
				G.Game.StopAllSounds();
				return true;
			}
			Sound sound = G.Game.FindSound(m_arguments[i]);
			if (sound != null)
			{
				sound.Stop();
			}
		}
		return true;
	}

	/// <summary>
	/// The volume is a percent divided by 100 and passed through G.Clamp, so 75 becomes 0.75, and
	/// it is 1 when absent. PlayMusic's result is the command's result.
	/// </summary>
	public bool RunPlaySong()
	{
		if (m_arguments.Length < 1 || m_arguments.Length > 2)
		{
			return false;
		}
		float volume = ((m_arguments.Length == 1) ? 1f : G.Clamp(int.Parse(m_arguments[1]) / 100f));
		return G.Game.PlayMusic(m_arguments[0], volume);
	}

	/// <summary>
	/// The fade-out time is in ms and is 0 with no argument, so 2000 gives 2 s.
	/// </summary>
	public bool RunStopSong()
	{
		float duration = ((m_arguments.Length == 0) ? 0f : (int.Parse(m_arguments[0]) / 1000f));
		G.Game.StopMusic(duration);
		return true;
	}

	/// <summary>
	/// Example: setSongVolume 50 1000 asks for a volume of 0.5 reached over 1 s. With one argument
	/// the change takes 0 s.
	/// </summary>
	public bool RunSetSongVolume()
	{
		if (m_arguments.Length < 1 || m_arguments.Length > 2)
		{
			return false;
		}
		float volume = G.Clamp(int.Parse(m_arguments[0]) / 100f);
		float duration = ((m_arguments.Length == 1) ? 0f : (int.Parse(m_arguments[1]) / 1000f));
		G.Game.SetMusicVolume(volume, duration);
		return true;
	}

	public bool RunResetAchievements()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		return false;
	}

	public bool RunLockAchievement()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		if (m_arguments.Length == 0)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < m_arguments.Length; i++)
		{
		}
		return result;
	}

	public bool RunUnlockAchievement()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		if (m_arguments.Length == 0)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < m_arguments.Length; i++)
		{
		}
		return result;
	}

	public bool RunHasAchievement()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		if (m_arguments.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < m_arguments.Length; i++)
		{
		}
		return false;
	}

	/// <summary>
	/// Writes the message to the Unity console twice: G.Log and Debug.Log both print it there.
	/// </summary>
	public bool RunAlert()
	{
		if (m_arguments.Length != 1)
		{
			return false;
		}
		G.Log(m_arguments[0]);
		Debug.Log(m_arguments[0]);
		return true;
	}

	public bool RunIsDebug()
	{
		return G.Game.m_isDebug;
	}

	/// <summary>
	/// Hands the single argument to AgePlugin.Callback and returns its answer.
	/// </summary>
	public bool RunCallback()
	{
		if (m_arguments.Length != 1)
		{
			return false;
		}
		return AgePlugin.Callback(m_arguments[0]);
	}
}
