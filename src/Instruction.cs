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

	public Script _50;

	public int _604;

	public int _605;

	public COMMAND _606;

	public string _607;

	public string _608;

	public string[] _609;

	public string[] _610;

	public string[] _611;

	public string[] _612;

	public string[] _613;

	public string[] _614;

	/// <summary>
	/// Runs the command named by _608 and reports whether it succeeded. Condition commands return
	/// their test result, so a false here may mean "test not met" as well as "bad arguments". A
	/// command name not listed falls to the default branch and counts as success.
	/// </summary>
	public bool __323()
	{
		switch (_608)
		{
		case "audioLanguage":
			return __325();
		case "textLanguage":
			return __326();
		case "assign":
			return __327();
		case "set":
			return __328();
		case "var":
			return __329();
		case "varEqual":
			return __330();
		case "varLess":
			return __331();
		case "varLessEqual":
			return __332();
		case "varGreater":
			return __333();
		case "varGreaterEqual":
			return __334();
		case "random":
			return __335();
		case "add":
			return __336();
		case "sub":
			return __337();
		case "mul":
			return __338();
		case "div":
			return __339();
		case "mod":
			return __340();
		case "cat":
			return __341();
		case "success":
			return __342();
		case "destiny":
			return __343();
		case "isResolved":
			return __344();
		case "isResolving":
			return __345();
		case "isScene":
			return __346();
		case "isOldScene":
			return __347();
		case "jump":
			return __348();
		case "delay":
			return __349();
		case "fade":
			return __350();
		case "shake":
			return __351();
		case "trackingShot":
			return __352();
		case "setActiveField":
			return __353();
		case "showBackground":
			return __354();
		case "hideBackground":
			return __355();
		case "showSceneMask":
			return __356();
		case "hideSceneMask":
			return __357();
		case "setSceneMaskOpacity":
			return __358();
		case "setSceneShader_post":
			return __359();
		case "setSceneShader_back":
			return __360();
		case "setSceneShader_mask":
			return __361();
		case "setSceneShader_far":
			return __362();
		case "setDoorTitle":
			return __363();
		case "setLabelTitle":
			return __364();
		case "startGoal":
			return __365();
		case "stopGoal":
			return __366();
		case "isGoal":
			return __367();
		case "toState":
			return __368();
		case "firstState":
			return __369();
		case "lastState":
			return __370();
		case "nextState":
			return __371();
		case "prevState":
			return __372();
		case "isState":
			return __373();
		case "resetObjects":
			return __374();
		case "revive":
			return __375();
		case "reviveNow":
			return __376();
		case "kill":
			return __377();
		case "killNow":
			return __378();
		case "setFlag":
			return __379();
		case "hasFlag":
			return __380();
		case "setDefaultAnims":
			return __381();
		case "setDefaultStop":
			return __382();
		case "setDefaultWalk":
			return __383();
		case "setDefaultTalk":
			return __384();
		case "show":
			return __385();
		case "hide":
			return __386();
		case "isVisible":
			return __387();
		case "setPath":
			return __388();
		case "startPath":
			return __389();
		case "stopPath":
			return __390();
		case "pausePath":
			return __391();
		case "setSheet":
			return __392();
		case "setHeight":
			return __393();
		case "isCell":
			return __394();
		case "isCurCellFlag":
			return __395();
		case "isSameCell":
			return __396();
		case "stop":
			return __397();
		case "chase":
			return __398();
		case "walk":
			return __399();
		case "move":
			return __400();
		case "moveInCells":
			return __401();
		case "moveInPixels":
			return __402();
		case "push":
			return __403();
		case "anim":
			return __404(withLock: false);
		case "animWithLock":
			return __404(withLock: true);
		case "lookAt":
			return __405();
		case "left":
			return __406();
		case "right":
			return __407();
		case "front":
			return __408();
		case "back":
			return __409();
		case "isLookingAt":
			return __410();
		case "isAnim":
			return __411();
		case "isDir":
			return __412();
		case "isFrame":
			return __413();
		case "post":
			return __414();
		case "setColor":
			return __415();
		case "setTitle":
			return __416();
		case "isSubObj":
			return __417();
		case "said":
			return __418();
		case "hasChoice":
			return __419();
		case "showChoice":
			return __420();
		case "hideChoice":
			return __421();
		case "talk":
			return __422();
		case "shutup":
			return __423();
		case "isSubChoice":
			return __424();
		case "isTalking":
			return __425();
		case "setPlayerList":
			return __426();
		case "isPlayer":
			return __427();
		case "control":
			return __428();
		case "switch":
			return __429();
		case "setPlayerScene":
			return __430();
		case "take":
			return __431(withFx: false);
		case "takeWithFx":
			return __431(withFx: true);
		case "dump":
			return __432();
		case "has":
			return __433();
		case "selectEx":
			return __434();
		case "enableScrolling":
			return __435();
		case "disableScrolling":
			return __436();
		case "showMenu":
			return __437();
		case "load":
			return __438();
		case "save":
			return __439();
		case "lock":
			return __440();
		case "unlock":
			return __441();
		case "isLocked":
			return __442();
		case "lockInventory":
			return __443();
		case "unlockInventory":
			return __444();
		case "lockSaveMenu":
			return __445();
		case "unlockSaveMenu":
			return __446();
		case "showInventoryIcon":
			return __447();
		case "hideInventoryIcon":
			return __448();
		case "showCursor":
			return __449();
		case "hideCursor":
			return __450();
		case "isKey":
			return __451();
		case "isEarlyAccess":
			return __452();
		case "isWindows":
			return __453();
		case "isMac":
			return __454();
		case "isLinux":
			return __455();
		case "isIOS":
			return __456();
		case "isAndroid":
			return __457();
		case "isWSA":
			return __458();
		case "isWebGL":
			return __459();
		case "isMobile":
			return __460();
		case "playSound":
			return __461();
		case "stopSound":
			return __462();
		case "playSong":
			return __463();
		case "stopSong":
			return __464();
		case "setSongVolume":
			return __465();
		case "resetAchievements":
			return __466();
		case "lockAchievement":
			return __467();
		case "unlockAchievement":
			return __468();
		case "hasAchievement":
			return __469();
		case "alert":
			return __470();
		case "isDebug":
			return __471();
		case "callback":
			return __472();
		// Unknown command names succeed silently, so a misspelt command in a script does nothing
		// and does not stop the script.
		default:
			return true;
		}
	}

	/// <summary>
	/// True when any listed language matches the current audio language. The comparison ignores
	/// case, so "en" and "EN" are equal. An empty list is always false.
	/// </summary>
	public bool __325()
	{
		if (_614.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			if (_614[i].ToUpper() == G.Game.GetAudioLanguage().ToUpper())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same rule as the audio check, but against the text language.
	/// </summary>
	public bool __326()
	{
		if (_614.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			if (_614[i].ToUpper() == G.Game.GetTextLanguage().ToUpper())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Copies the value of the variable named second into the variable named first, creating the
	/// target if needed. A missing source fails and leaves the target untouched.
	/// </summary>
	public bool __327()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		Variable variable2 = G.Game.FindVariable(_614[1]);
		if (variable2 == null)
		{
			return false;
		}
		if (variable == null)
		{
			Variable variable3 = new Variable();
			variable3.m_name = _614[0];
			variable3.m_value = variable2.m_value;
			G.Game.m_variableByName.Add(variable3.m_name, variable3);
		}
		else
		{
			variable.m_value = variable2.m_value;
		}
		return true;
	}

	/// <summary>
	/// Stores the literal second argument as the variable's value, creating the variable on first
	/// use.
	/// </summary>
	public bool __328()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = _614[1];
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			variable.m_value = _614[1];
		}
		return true;
	}

	/// <summary>
	/// True when the variable's value equals any of the listed values.
	/// </summary>
	public bool __329()
	{
		if (_614.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		// An unset variable counts as holding the empty string, so it matches only when an empty
		// value is listed.
		if (variable == null)
		{
			for (int i = 1; i < _614.Length; i++)
			{
				if (_614[i] == string.Empty)
				{
					return true;
				}
			}
			return false;
		}
		for (int j = 1; j < _614.Length; j++)
		{
			if (_614[j] == variable.m_value)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the first variable's value equals the value of any listed variable.
	/// </summary>
	public bool __330()
	{
		if (_614.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < _614.Length; i++)
		{
			Variable variable2 = G.Game.FindVariable(_614[i]);
			// The first listed name that does not exist ends the whole test as false, even if a
			// later variable would have matched.
			if (variable2 == null)
			{
				return false;
			}
			if (variable.m_value == variable2.m_value)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The ordered comparisons below share one rule: true when the first variable compares as
	/// required against any listed variable. Values are parsed as int, so non-numeric text makes
	/// int.Parse throw a FormatException instead of returning false.
	/// </summary>
	public bool __331()
	{
		if (_614.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < _614.Length; i++)
		{
			Variable variable2 = G.Game.FindVariable(_614[i]);
			if (variable2 == null)
			{
				return false;
			}
			if (int.Parse(variable.m_value) < int.Parse(variable2.m_value))
			{
				return true;
			}
		}
		return false;
	}

	public bool __332()
	{
		if (_614.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < _614.Length; i++)
		{
			Variable variable2 = G.Game.FindVariable(_614[i]);
			if (variable2 == null)
			{
				return false;
			}
			if (int.Parse(variable.m_value) <= int.Parse(variable2.m_value))
			{
				return true;
			}
		}
		return false;
	}

	public bool __333()
	{
		if (_614.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < _614.Length; i++)
		{
			Variable variable2 = G.Game.FindVariable(_614[i]);
			if (variable2 == null)
			{
				return false;
			}
			if (int.Parse(variable.m_value) > int.Parse(variable2.m_value))
			{
				return true;
			}
		}
		return false;
	}

	public bool __334()
	{
		if (_614.Length < 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			return false;
		}
		for (int i = 1; i < _614.Length; i++)
		{
			Variable variable2 = G.Game.FindVariable(_614[i]);
			if (variable2 == null)
			{
				return false;
			}
			if (int.Parse(variable.m_value) >= int.Parse(variable2.m_value))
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
	public bool __335()
	{
		if (_614.Length != 3)
		{
			return false;
		}
		string text = G.Random(int.Parse(_614[1]), int.Parse(_614[2])).ToString();
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = text;
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			variable.m_value = text;
		}
		return true;
	}

	/// <summary>
	/// The arithmetic commands follow one pattern. An existing variable is parsed as int, combined
	/// with the operand and written back as text. A missing variable is created holding the operand
	/// unchanged, so "add x 5" and "sub x 5" on an unset x both leave "5".
	/// </summary>
	public bool __336()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = _614[1];
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			// For example, a value of "7" with operand "3" becomes "10".
			variable.m_value = (int.Parse(variable.m_value) + int.Parse(_614[1])).ToString();
		}
		return true;
	}

	public bool __337()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = _614[1];
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			variable.m_value = (int.Parse(variable.m_value) - int.Parse(_614[1])).ToString();
		}
		return true;
	}

	public bool __338()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = _614[1];
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			variable.m_value = (int.Parse(variable.m_value) * int.Parse(_614[1])).ToString();
		}
		return true;
	}

	public bool __339()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = _614[1];
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			// Integer division truncates toward zero, so "7" / "2" gives "3". An operand of "0"
			// throws DivideByZeroException.
			variable.m_value = (int.Parse(variable.m_value) / int.Parse(_614[1])).ToString();
		}
		return true;
	}

	public bool __340()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = _614[1];
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			// The remainder takes the sign of the dividend, so "-7" % "3" gives "-1".
			variable.m_value = (int.Parse(variable.m_value) % int.Parse(_614[1])).ToString();
		}
		return true;
	}

	/// <summary>
	/// Appends text. "ab" cat "cd" gives "abcd". No number parsing is done.
	/// </summary>
	public bool __341()
	{
		if (_614.Length != 2)
		{
			return false;
		}
		Variable variable = G.Game.FindVariable(_614[0]);
		if (variable == null)
		{
			Variable variable2 = new Variable();
			variable2.m_name = _614[0];
			variable2.m_value = _614[1];
			G.Game.m_variableByName.Add(variable2.m_name, variable2);
		}
		else
		{
			variable.m_value += _614[1];
		}
		return true;
	}

	/// <summary>
	/// Passes every listed box id to the box store's Resolve. Each id must parse as int. Always true
	/// once at least one id is given.
	/// </summary>
	public bool __342()
	{
		if (_614.Length < 1)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			G.Game.m_scenario.Resolve(int.Parse(_614[i]));
		}
		return true;
	}

	/// <summary>
	/// Settles a destiny box. The box must exist, be of type DESTINY and be started (m_isStarted). On
	/// success it is resolved and its outcome list m_nextBoxes is reduced to exactly one box.
	/// </summary>
	public bool __343()
	{
		if (_614.Length < 1 || _614.Length > 2)
		{
			return false;
		}
		Box box = G.Game.m_scenario.FindBox(int.Parse(_614[0]));
		if (box == null || box.m_type != Box.TYPE.DESTINY)
		{
			return false;
		}
		if (!box.m_isStarted)
		{
			// Builds a comma-separated list of the ids of prerequisite boxes that are not
			// resolved. The list is written to both logs so a failing script shows what blocks the
			// box.
			string text = string.Empty;
			for (int i = 0; i < box.m_waitsOn.Length; i++)
			{
				if (!box.m_waitsOn[i].m_isResolved)
				{
					text = text + box.m_waitsOn[i].m_id + ",";
				}
			}
			string text2 = "destiny failed (box not started) #" + box.m_id + "/" + text;
			G.Log(text2);
			G.Game.Log(text2);
			return false;
		}
		G.Game.Log("destiny ok #" + box.m_id);
		Box box2 = null;
		if (_614.Length > 1)
		{
			box2 = G.Game.m_scenario.FindBox(int.Parse(_614[1]));
		}
		// With no explicit outcome id, or one that does not exist, an outcome is picked at random
		// from the box's current candidates. An empty candidate list would make the index out of
		// range.
		if (box2 == null)
		{
			box2 = box.m_nextBoxes[G.Random(box.m_nextBoxes.Length)];
		}
		// Resolve is called before m_nextBoxes is replaced, so it still sees the full candidate list.
		box.Resolve();
		box.m_nextBoxes = new Box[1];
		box.m_nextBoxes[0] = box2;
		return true;
	}

	/// <summary>
	/// True when any listed box is resolved. Unknown ids are skipped.
	/// </summary>
	public bool __344()
	{
		if (_614.Length < 1)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			Box box = G.Game.m_scenario.FindBox(int.Parse(_614[i]));
			if (box != null && box.m_isResolved)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when any listed box is started but not yet resolved.
	/// </summary>
	public bool __345()
	{
		if (_614.Length < 1)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			Box box = G.Game.m_scenario.FindBox(int.Parse(_614[i]));
			if (box != null && box.m_isStarted && !box.m_isResolved)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the current scene's name matches any listed scene. An index of -1 means no current
	/// scene, so the test is false.
	/// </summary>
	public bool __346()
	{
		if (_609.Length == 0 || G.Game.m_sceneIndex == -1)
		{
			return false;
		}
		for (int i = 0; i < _609.Length; i++)
		{
			if (G.Compare(_609[i], G.Game.m_scenes[G.Game.m_sceneIndex].m_uid) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same test against the previous scene index m_previousSceneIndex.
	/// </summary>
	public bool __347()
	{
		if (_609.Length == 0 || G.Game.m_previousSceneIndex == -1)
		{
			return false;
		}
		for (int i = 0; i < _609.Length; i++)
		{
			if (G.Compare(_609[i], G.Game.m_scenes[G.Game.m_previousSceneIndex].m_uid) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Switches scene, or plays the cinematic the uid names. The third argument to ChangeScene is false here.
	/// </summary>
	public bool __348()
	{
		if (_609.Length != 1)
		{
			return false;
		}
		Cinematic cinematic = G.Game.FindCinematic(_609[0]);
		if (cinematic != null)
		{
			return G.Game.m_cinematicPlayer.Play(cinematic);
		}
		bool flag = _50.IsBoxInactive();
		// With no duration, or when IsBoxInactive reports false, the switch happens at once. Otherwise a
		// fade is started and the scene changes when it reaches its midpoint.
		if (_614.Length == 0 || !flag)
		{
			G.Game.ChangeScene(_609[0], flag, false);
		}
		else
		{
			G.Game.m_fadeSwitchesScene = true;
			G.Game.m_fadeCallsEnterExitEvents = true;
			G.Game.m_fadeCallsSwitchEvent = false;
			G.Game.m_fadeRestoresPosition = false;
			G.Game.m_fadeName = _609[0];
			// The duration is given in milliseconds. For example, 1000 gives a 1 s fade with the
			// switch at 0.5 s.
			G.Game.m_fadeDarkenDuration = (float)int.Parse(_614[0]) / 1000f;
			G.Game.m_fadeBlackDuration = 0f;
			G.Game.m_fadeClearDuration = G.Game.m_fadeDarkenDuration / 2f;
			G.Game.m_fadeElapsed = 0f;
			G.Game.m_fade = 1;
		}
		return true;
	}

	/// <summary>
	/// Queues a named delay on the current scene. The first argument is the name and the optional
	/// second is milliseconds. For example, "delay t 1500" fires after 1.5 s, and a lone name fires
	/// on the next update.
	/// </summary>
	public bool __349()
	{
		if (_614.Length < 1 || _614.Length > 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		int num = ((_614.Length != 1) ? int.Parse(_614[1]) : 0);
		Delay delay = new Delay(1, (float)num / 1000f, _614[0]);
		scene.m_delays.Add(delay);
		return true;
	}

	/// <summary>
	/// Starts a fade that does not change scene (m_fadeSwitchesScene false). The duration defaults to 2 s, or is
	/// given in milliseconds, and its midpoint is half of it. With no arguments at all, reading
	/// _614[0] throws.
	/// </summary>
	public bool __350()
	{
		if (_614.Length > 2)
		{
			return false;
		}
		G.Game.m_fadeSwitchesScene = false;
		G.Game.m_fadeName = (string)_614[0].Clone();
		G.Game.m_fadeDarkenDuration = ((_614.Length != 1) ? ((float)int.Parse(_614[1]) / 1000f) : 2f);
		G.Game.m_fadeBlackDuration = G.Game.m_fadeDarkenDuration / 2f;
		G.Game.m_fadeClearDuration = G.Game.m_fadeDarkenDuration / 2f;
		G.Game.m_fadeElapsed = 0f;
		G.Game.m_fade = 1;
		return true;
	}

	/// <summary>
	/// Shake. All arguments are optional and positional: name, count (default 1), time in
	/// milliseconds (default 1 s), and two raw numbers that default to 1000 and 0. Elapsed time
	/// restarts at 0.
	/// </summary>
	public bool __351()
	{
		if (_614.Length > 5)
		{
			return false;
		}
		G.Game.m_shakeName = ((_614.Length == 0) ? string.Empty : ((string)_614[0].Clone()));
		G.Game.m_shake = ((_614.Length <= 1) ? 1 : int.Parse(_614[1]));
		G.Game.m_shakeDuration = ((_614.Length <= 2) ? 1f : ((float)int.Parse(_614[2]) / 1000f));
		G.Game.m_shakeStartAmplitude = ((_614.Length <= 3) ? 1000f : ((float)int.Parse(_614[3])));
		G.Game.m_shakeEndAmplitude = ((_614.Length <= 4) ? 0f : ((float)int.Parse(_614[4])));
		G.Game.m_shakeElapsed = 0f;
		return true;
	}

	/// <summary>
	/// Moves the camera toward an object of the current scene. Argument order: name, duration in
	/// milliseconds (default 0), zoom in percent.
	/// </summary>
	public bool __352()
	{
		if (_610.Length != 1 || _614.Length < 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		// Zoom is a percentage, so 200 gives 2.0. Anything outside 100 to 400, or no zoom given,
		// keeps the current zoom.
		float num = ((_614.Length < 3) ? 0f : ((float)int.Parse(_614[2]) / 100f));
		if (num < 1f || num > 4f)
		{
			num = scene.m_zoom;
		}
		scene.m_isTrackingShot = true;
		scene.m_trackingScrollFrom = scene.m_scroll;
		// The start position is captured from the camera's current value before the target is
		// stored, so the shot blends from wherever the view is now.
		scene.m_trackingScrollTo = scene.CentreScrollOn(sceneObj.GetPixelX(), false);
		scene.m_trackingZoomFrom = scene.m_zoom;
		scene.m_trackingZoomTo = num;
		scene.m_trackingShotName = (string)_614[0].Clone();
		scene.m_trackingShotDuration = ((_614.Length < 2) ? 0f : ((float)int.Parse(_614[1]) / 1000f));
		scene.m_trackingShotElapsed = 0f;
		scene.m_trackingShotTarget = sceneObj;
		scene.UpdateTrackingShot();
		return true;
	}

	/// <summary>
	/// Sets the active field index, where -1 means none when no argument is given. The second value
	/// is made positive with Abs and defaults to 16.
	/// </summary>
	public bool __353()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		scene.m_activeFieldIndex = ((_614.Length > 0) ? int.Parse(_614[0]) : (-1));
		scene.m_activeFieldSize = ((_614.Length > 1) ? Mathf.Abs(int.Parse(_614[1])) : 16);
		return true;
	}

	/// <summary>
	/// Shows or hides the background of a named scene. The scene need not be the current one.
	/// </summary>
	public bool __354()
	{
		if (_609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		scene.m_background.SetVisible(true);
		return true;
	}

	public bool __355()
	{
		if (_609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		scene.m_background.SetVisible(false);
		return true;
	}

	/// <summary>
	/// Mask slots are named A to D and map to indexes 0 to 3. Any other letter fails. A slot with
	/// no mask also fails.
	/// </summary>
	public bool __356()
	{
		if (_614.Length < 1 || _614.Length > 2 || _609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		int num = -1;
		switch (_614[0])
		{
		case "A":
			num = 0;
			break;
		case "B":
			num = 1;
			break;
		case "C":
			num = 2;
			break;
		case "D":
			num = 3;
			break;
		default:
			return false;
		}
		if (scene.m_maskLayers[num] == null)
		{
			return false;
		}
		// The fade time is in milliseconds. A zero time, or a scene that is not on screen, applies
		// the change at once so no fade is left pending on an inactive scene.
		float num2 = ((_614.Length != 1) ? ((float)int.Parse(_614[1]) / 1000f) : 0f);
		if (num2 == 0f || scene != G.Game.GetCurrentScene())
		{
			scene.m_maskLayers[num].SetVisible(true);
			scene.m_maskFadeDirections[num] = 0f;
		}
		else
		{
			scene.m_maskLayers[num].SetVisible(true);
			// m_maskFadeDirections holds the fade direction: 1 fades in, -1 fades out, 0 means no fade. m_maskFadeElapsed is
			// the elapsed time and m_maskFadeDurations the total time.
			scene.m_maskFadeDirections[num] = 1f;
			scene.m_maskFadeElapsed[num] = 0f;
			scene.m_maskFadeDurations[num] = num2;
		}
		return true;
	}

	public bool __357()
	{
		if (_614.Length < 1 || _614.Length > 2 || _609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		int num = -1;
		switch (_614[0])
		{
		case "A":
			num = 0;
			break;
		case "B":
			num = 1;
			break;
		case "C":
			num = 2;
			break;
		case "D":
			num = 3;
			break;
		default:
			return false;
		}
		if (scene.m_maskLayers[num] == null)
		{
			return false;
		}
		float num2 = ((_614.Length != 1) ? ((float)int.Parse(_614[1]) / 1000f) : 0f);
		if (num2 == 0f || scene != G.Game.GetCurrentScene())
		{
			scene.m_maskLayers[num].SetVisible(false);
			scene.m_maskFadeDirections[num] = 0f;
		}
		else
		{
			// When fading out, the mask stays shown. Only the direction is set, so it remains
			// visible until the fade completes.
			scene.m_maskFadeDirections[num] = -1f;
			scene.m_maskFadeElapsed[num] = 0f;
			scene.m_maskFadeDurations[num] = num2;
		}
		return true;
	}

	public bool __358()
	{
		if (_614.Length < 1 || _614.Length > 2 || _609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		int num = -1;
		switch (_614[0])
		{
		case "A":
			num = 0;
			break;
		case "B":
			num = 1;
			break;
		case "C":
			num = 2;
			break;
		case "D":
			num = 3;
			break;
		default:
			return false;
		}
		if (scene.m_maskLayers[num] == null)
		{
			return false;
		}
		// Opacity is a percentage clamped by G.Clamp. With no value the opacity is full (1). For
		// example, 50 gives 0.5.
		float num2 = ((_614.Length != 1) ? G.Clamp((float)int.Parse(_614[1]) / 100f) : 1f);
		scene.m_maskOpacities[num] = num2;
		return true;
	}

	/// <summary>
	/// The shader commands release the shader in use (__54) before replacing it and acquire the new
	/// one (__53) after. This keeps acquire and release paired. With no shader argument, the
	/// scene's own default is restored.
	/// </summary>
	public bool __359()
	{
		if (_613.Length > 1 || _609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		if (scene.m_postEffect != null)
		{
			scene.m_postEffect.UnloadContent();
		}
		scene.m_postEffect = ((_613.Length != 0) ? G.Game.FindEffect(_613[0]) : scene.m_defaultPostEffect);
		if (scene.m_postEffect != null)
		{
			scene.m_postEffect.LoadContent();
		}
		return true;
	}

	public bool __360()
	{
		if (_613.Length > 1 || _609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		if (scene.m_backgroundEffect != null)
		{
			scene.m_backgroundEffect.UnloadContent();
		}
		scene.m_backgroundEffect = ((_613.Length != 0) ? G.Game.FindEffect(_613[0]) : scene.m_defaultBackgroundEffect);
		if (scene.m_backgroundEffect != null)
		{
			scene.m_backgroundEffect.LoadContent();
		}
		return true;
	}

	public bool __361()
	{
		if (_613.Length > 1 || _614.Length != 1 || _609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		int num = -1;
		switch (_614[0])
		{
		case "A":
			num = 0;
			break;
		case "B":
			num = 1;
			break;
		case "C":
			num = 2;
			break;
		case "D":
			num = 3;
			break;
		default:
			return false;
		}
		if (scene.m_maskEffects[num] != null)
		{
			scene.m_maskEffects[num].UnloadContent();
		}
		scene.m_maskEffects[num] = ((_613.Length != 0) ? G.Game.FindEffect(_613[0]) : scene.m_defaultMaskEffects[num]);
		if (scene.m_maskEffects[num] != null)
		{
			scene.m_maskEffects[num].LoadContent();
		}
		return true;
	}

	/// <summary>
	/// Far layers exist only for slots A and B, so C and D fail here, unlike for the mask layers.
	/// </summary>
	public bool __362()
	{
		if (_613.Length > 1 || _614.Length != 1 || _609.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		int num = -1;
		switch (_614[0])
		{
		case "A":
			num = 0;
			break;
		case "B":
			num = 1;
			break;
		default:
			return false;
		}
		if (scene.m_farEffects[num] != null)
		{
			scene.m_farEffects[num].UnloadContent();
		}
		scene.m_farEffects[num] = ((_613.Length != 0) ? G.Game.FindEffect(_613[0]) : scene.m_defaultFarEffects[num]);
		if (scene.m_farEffects[num] != null)
		{
			scene.m_farEffects[num].LoadContent();
		}
		return true;
	}

	/// <summary>
	/// Sets which title variant a door shows. 0 is used when no index is given.
	/// </summary>
	public bool __363()
	{
		if (_609.Length != 1 || _614.Length < 1 || _614.Length > 2)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		SceneDoor sceneDoor = scene.FindDoor(_614[0]);
		if (sceneDoor == null)
		{
			return false;
		}
		sceneDoor.m_title.m_sub = ((_614.Length == 1) ? 0 : int.Parse(_614[1]));
		return true;
	}

	public bool __364()
	{
		if (_609.Length != 1 || _614.Length < 1 || _614.Length > 2)
		{
			return false;
		}
		Scene scene = G.Game.FindScene(_609[0]);
		if (scene == null)
		{
			return false;
		}
		SceneLabel sceneLabel = scene.FindLabel(_614[0]);
		if (sceneLabel == null)
		{
			return false;
		}
		sceneLabel.m_title.m_sub = ((_614.Length == 1) ? 0 : int.Parse(_614[1]));
		return true;
	}

	/// <summary>
	/// Starts a goal in the current scene. The optional second argument is passed to Start, or the
	/// empty string when absent.
	/// </summary>
	public bool __365()
	{
		if (_614.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = scene.FindGoal(_614[0]);
		if (goal == null)
		{
			return false;
		}
		goal.Start(_614.Length == 1 ? string.Empty : _614[1]);
		return true;
	}

	public bool __366()
	{
		if (_614.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = scene.FindGoal(_614[0]);
		if (goal == null)
		{
			return false;
		}
		goal.Stop();
		return true;
	}

	/// <summary>
	/// True when any listed goal is active, meaning its state index _292 is not -1.
	/// </summary>
	public bool __367()
	{
		if (_614.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			Goal goal = scene.FindGoal(_614[i]);
			if (goal != null && goal.StateIndex != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The state commands act on the named goal, or on the script's own goal _369 when no name is
	/// given or the name is unknown. An inactive goal fails.
	/// </summary>
	public bool __368()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((_614.Length == 0) ? null : scene.FindGoal(_614[0]));
		if (goal == null)
		{
			goal = _50.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		string text = ((_614.Length < 2) ? string.Empty : _614[1]);
		// An empty state name means the goal's first state.
		if (text == string.Empty && goal.States.Length != 0)
		{
			text = goal.States[0].Name;
		}
		int num = goal.FindState(text);
		if (num == -1)
		{
			return false;
		}
		// The optional delay is in milliseconds. Zero changes state now. Otherwise a type-2 Delay
		// records the state the goal was in and the target state, for the scene to apply later.
		int num2 = ((_614.Length < 3) ? 0 : int.Parse(_614[2]));
		if (num2 == 0)
		{
			goal.SetState(num);
		}
		else
		{
			Delay delay = new Delay(2, (float)num2 / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			delay.m_toState = num;
			scene.m_delays.Add(delay);
		}
		return true;
	}

	public bool __369()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((_614.Length == 0) ? null : scene.FindGoal(_614[0]));
		if (goal == null)
		{
			goal = _50.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int num = ((_614.Length < 2) ? 0 : int.Parse(_614[1]));
		if (num == 0)
		{
			goal.SetState(0);
		}
		else
		{
			Delay delay = new Delay(2, (float)num / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			delay.m_toState = 0;
			scene.m_delays.Add(delay);
		}
		return true;
	}

	public bool __370()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((_614.Length == 0) ? null : scene.FindGoal(_614[0]));
		if (goal == null)
		{
			goal = _50.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int num = ((_614.Length < 2) ? 0 : int.Parse(_614[1]));
		if (num == 0)
		{
			// The last state index is the count from Count minus 1.
			goal.SetState(goal.Count() - 1);
		}
		else
		{
			Delay delay = new Delay(2, (float)num / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			delay.m_toState = goal.Count() - 1;
			scene.m_delays.Add(delay);
		}
		return true;
	}

	public bool __371()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((_614.Length == 0) ? null : scene.FindGoal(_614[0]));
		if (goal == null)
		{
			goal = _50.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int num = ((_614.Length < 2) ? 0 : int.Parse(_614[1]));
		if (num == 0)
		{
			goal.Next();
		}
		else
		{
			Delay delay = new Delay(2, (float)num / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			// A delayed "next" past the last state stores -1 as its target instead of an index
			// past the end. A delayed "prev" before the first state does the same.
			delay.m_toState = ((goal.StateIndex + 1 >= goal.Count()) ? (-1) : (goal.StateIndex + 1));
			scene.m_delays.Add(delay);
		}
		return true;
	}

	public bool __372()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((_614.Length == 0) ? null : scene.FindGoal(_614[0]));
		if (goal == null)
		{
			goal = _50.goal;
		}
		if (goal == null || goal.StateIndex == -1)
		{
			return false;
		}
		int num = ((_614.Length < 2) ? 0 : int.Parse(_614[1]));
		if (num == 0)
		{
			goal.Previous();
		}
		else
		{
			Delay delay = new Delay(2, (float)num / 1000f, goal.Name);
			delay.m_fromState = goal.StateIndex;
			delay.m_toState = ((goal.StateIndex - 1 < 0) ? (-1) : (goal.StateIndex - 1));
			scene.m_delays.Add(delay);
		}
		return true;
	}

	public bool __373()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Goal goal = ((_614.Length == 0 || _614[0].Length == 0) ? null : scene.FindGoal(_614[0]));
		if (goal == null)
		{
			goal = _50.goal;
		}
		if (goal == null)
		{
			return false;
		}
		for (int i = 1; i < _614.Length; i++)
		{
			int num = goal.FindState(_614[i]);
			if (goal.StateIndex == num)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resets every global object's title variant to 0. Then, for each object in the current scene,
	/// it clears the flag, the sheet and the path, restores the default STOP/TALK/WALK animations,
	/// faces direction 1, stops it and makes it visible again.
	/// </summary>
	public bool __374()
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
				sceneObj.SetDir(1);
				sceneObj.CancelWalk(false);
				G.Game.SetObjVisible(scene.m_uid, sceneObj.m_obj.m_uid, true);
			}
		}
		return true;
	}

	/// <summary>
	/// Clears the killed flag (m_isKilled) on the listed objects. Unknown names are skipped. Nothing is
	/// reloaded here, unlike reviveNow.
	/// </summary>
	public bool __375()
	{
		if (_610.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _610.Length; i++)
		{
			string text = _610[i];
			Obj obj = G.Game.FindObj(text);
			if (obj != null && obj.m_isKilled)
			{
				obj.m_isKilled = false;
			}
		}
		return true;
	}

	public bool __376()
	{
		if (_610.Length == 0)
		{
			return false;
		}
		// One asset is opened for the whole list and closed after the loop, so each revived object
		// reloads from it in the current scene. If the asset cannot be opened, nothing is revived.
		Asset asset = G.OpenAsset(G.GraphicsFile);
		if (asset == null)
		{
			return false;
		}
		for (int i = 0; i < _610.Length; i++)
		{
			string text = _610[i];
			Obj obj = G.Game.FindObj(text);
			if (obj != null && obj.m_isKilled)
			{
				obj.m_isKilled = false;
				obj.LoadContent(asset, G.Game.GetCurrentScene());
			}
		}
		asset.Close();
		return true;
	}

	public bool __377()
	{
		if (_610.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _610.Length; i++)
		{
			string text = _610[i];
			Obj obj = G.Game.FindObj(text);
			if (obj != null && !obj.m_isKilled)
			{
				obj.m_isKilled = true;
			}
		}
		return true;
	}

	/// <summary>
	/// Hides each object everywhere (empty scene name) before marking it killed and releasing it
	/// with __54.
	/// </summary>
	public bool __378()
	{
		if (_610.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _610.Length; i++)
		{
			string text = _610[i];
			G.Game.SetObjVisible(string.Empty, text, false);
			Obj obj = G.Game.FindObj(text);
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
	public bool __379()
	{
		if (_610.Length < 1 || _614.Length > 1)
		{
			return false;
		}
		string flag = ((_614.Length != 0) ? _614[0] : string.Empty);
		string text = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref text, ref objName);
			SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
			if (sceneObj != null)
			{
				sceneObj.m_flag = flag;
			}
		}
		return true;
	}

	/// <summary>
	/// True when any listed object that exists carries one of the listed flags.
	/// </summary>
	public bool __380()
	{
		if (_610.Length < 1 || _614.Length == 0)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref text, ref objName);
			SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
			if (sceneObj == null)
			{
				continue;
			}
			for (int j = 0; j < _614.Length; j++)
			{
				if (sceneObj.m_flag == _614[j])
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Empty or missing arguments fall back to STOP, TALK and WALK.
	/// </summary>
	public bool __381()
	{
		if (_610.Length < 1)
		{
			return false;
		}
		string text = ((_614.Length >= 1 && !(_614[0] == string.Empty)) ? _614[0] : "STOP");
		string text2 = ((_614.Length >= 2 && !(_614[1] == string.Empty)) ? _614[1] : "TALK");
		string text3 = ((_614.Length >= 3 && !(_614[2] == string.Empty)) ? _614[2] : "WALK");
		string scene = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref scene, ref objName);
			Scene scene2 = ((scene == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(scene));
			if (scene2 == null)
			{
				continue;
			}
			SceneObj sceneObj = scene2.FindSceneObj(objName);
			if (sceneObj != null)
			{
				string oldStop = sceneObj.m_stopAnim;
				string oldTalk = sceneObj.m_talkAnim;
				string oldWalk = sceneObj.m_walkAnim;
				sceneObj.m_stopAnim = text;
				sceneObj.m_talkAnim = text2;
				sceneObj.m_walkAnim = text3;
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

	public bool __382()
	{
		if (_610.Length < 1)
		{
			return false;
		}
		string text = ((_614.Length >= 1 && !(_614[0] == string.Empty)) ? _614[0] : "STOP");
		string scene = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref scene, ref objName);
			Scene scene2 = ((scene == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(scene));
			if (scene2 == null)
			{
				continue;
			}
			SceneObj sceneObj = scene2.FindSceneObj(objName);
			if (sceneObj != null)
			{
				string oldStop = sceneObj.m_stopAnim;
				sceneObj.m_stopAnim = text;
				if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldStop && sceneObj.m_stopAnim != oldStop)
				{
					sceneObj.SetAnim(sceneObj.m_stopAnim);
				}
			}
		}
		return true;
	}

	public bool __383()
	{
		if (_610.Length < 1)
		{
			return false;
		}
		string text = ((_614.Length >= 1 && !(_614[0] == string.Empty)) ? _614[0] : "WALK");
		string scene = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref scene, ref objName);
			Scene scene2 = ((scene == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(scene));
			if (scene2 == null)
			{
				continue;
			}
			SceneObj sceneObj = scene2.FindSceneObj(objName);
			if (sceneObj != null)
			{
				string oldWalk = sceneObj.m_walkAnim;
				sceneObj.m_walkAnim = text;
				if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldWalk && sceneObj.m_walkAnim != oldWalk)
				{
					sceneObj.SetAnim(sceneObj.m_walkAnim);
				}
			}
		}
		return true;
	}

	public bool __384()
	{
		if (_610.Length < 1)
		{
			return false;
		}
		string text = ((_614.Length >= 1 && !(_614[0] == string.Empty)) ? _614[0] : "TALK");
		string scene = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref scene, ref objName);
			Scene scene2 = ((scene == string.Empty) ? G.Game.GetCurrentScene() : G.Game.FindScene(scene));
			if (scene2 == null)
			{
				continue;
			}
			SceneObj sceneObj = scene2.FindSceneObj(objName);
			if (sceneObj != null)
			{
				string oldTalk = sceneObj.m_talkAnim;
				sceneObj.m_talkAnim = text;
				if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldTalk && sceneObj.m_talkAnim != oldTalk)
				{
					sceneObj.SetAnim(sceneObj.m_talkAnim);
				}
			}
		}
		return true;
	}

	public bool __385()
	{
		if (_610.Length < 1)
		{
			return false;
		}
		string scene = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref scene, ref objName);
			G.Game.SetObjVisible(scene, objName, true);
		}
		return true;
	}

	public bool __386()
	{
		if (_610.Length < 1)
		{
			return false;
		}
		string scene = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref scene, ref objName);
			G.Game.SetObjVisible(scene, objName, false);
		}
		return true;
	}

	/// <summary>
	/// True when any listed object exists and its visibility state _545 is 1. An empty list is
	/// false.
	/// </summary>
	public bool __387()
	{
		string scene = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref scene, ref objName);
			SceneObj sceneObj = G.Game.FindSceneObj(scene, objName);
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
	public bool __388()
	{
		if (_610.Length != 1 || _614.Length > 1)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(_610[0], ref text, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
		if (sceneObj == null || sceneObj.m_paths == null)
		{
			return false;
		}
		int num = ((_614.Length != 0) ? int.Parse(_614[0]) : 0);
		if (num < 0 || num >= 8)
		{
			return false;
		}
		if (sceneObj.m_paths[num] == null)
		{
			return false;
		}
		sceneObj.m_pathIndex = num;
		sceneObj.m_pathPlaying = false;
		return true;
	}

	public bool __389()
	{
		if (_610.Length != 1)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(_610[0], ref text, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
		if (sceneObj == null || sceneObj.m_paths == null || sceneObj.m_paths[sceneObj.m_pathIndex] == null)
		{
			return false;
		}
		SpotPath spotPath = sceneObj.m_paths[sceneObj.m_pathIndex];
		spotPath.Restart();
		// Positions are kept in thousandths of a pixel, so the object's target is set to the
		// path's current point times 1000.
		sceneObj.m_x1K = spotPath.spots[spotPath.currentIndex].x * 1000;
		sceneObj.m_y1K = spotPath.spots[spotPath.currentIndex].y * 1000;
		sceneObj.m_pathPlaying = true;
		return true;
	}

	public bool __390()
	{
		if (_610.Length != 1)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(_610[0], ref text, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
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

	public bool __391()
	{
		if (_610.Length != 1)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(_610[0], ref text, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
		if (sceneObj == null || sceneObj.m_paths == null || sceneObj.m_paths[sceneObj.m_pathIndex] == null)
		{
			return false;
		}
		SpotPath spotPath = sceneObj.m_paths[sceneObj.m_pathIndex];
		spotPath.TogglePause();
		return true;
	}

	public bool __392()
	{
		if (_610.Length != 1 || _614.Length > 1)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(_610[0], ref text, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
		if (sceneObj == null)
		{
			return false;
		}
		int num = ((_614.Length != 0) ? int.Parse(_614[0]) : 0);
		if (num < 0 || num >= 8)
		{
			return false;
		}
		sceneObj.m_sheetIndex = num;
		return true;
	}

	/// <summary>
	/// A negative height is ignored, but the command still succeeds.
	/// </summary>
	public bool __393()
	{
		if (_610.Length != 1 || _614.Length > 1)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		G.SplitSceneObject(_610[0], ref text, ref objName);
		SceneObj sceneObj = G.Game.FindSceneObj(text, objName);
		if (sceneObj == null)
		{
			return false;
		}
		int num = ((_614.Length != 0) ? int.Parse(_614[0]) : 0);
		if (num >= 0)
		{
			sceneObj.m_depthOffset = num;
		}
		return true;
	}

	/// <summary>
	/// True when a visible object stands on any listed cell, with both coordinates equal.
	/// </summary>
	public bool __394()
	{
		if (_610.Length != 1 || _614.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			SceneCell sceneCell = sceneObj.FindCell(_614[i]);
			if (sceneCell != null && sceneObj.GetColumn() == sceneCell.m_column && sceneObj.GetRow() == sceneCell.m_row)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the flag of the cell under the object equals any listed value.
	/// </summary>
	public bool __395()
	{
		if (_610.Length != 1 || _614.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		SceneCell sceneCell = sceneObj.FindCellAtPixel(sceneObj.GetPixelX(), sceneObj.GetPixelY());
		if (sceneCell == null)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			if (sceneCell.m_flag == _614[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when two visible objects are within the given number of cells on both axes. The default
	/// is 0, meaning the same cell. With 1, diagonal neighbours also count.
	/// </summary>
	public bool __396()
	{
		if (_610.Length != 2)
		{
			return false;
		}
		int num = ((_614.Length != 0) ? int.Parse(_614[0]) : 0);
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		SceneObj sceneObj2 = scene.FindSceneObj(_610[1]);
		if (sceneObj2 == null || sceneObj2.m_visibility != 1)
		{
			return false;
		}
		if (Mathf.Abs(sceneObj.GetColumn() - sceneObj2.GetColumn()) > num)
		{
			return false;
		}
		if (Mathf.Abs(sceneObj.GetRow() - sceneObj2.GetRow()) > num)
		{
			return false;
		}
		return true;
	}

	public bool __397()
	{
		if (_610.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		for (int i = 0; i < _610.Length; i++)
		{
			SceneObj sceneObj = scene.FindSceneObj(_610[i]);
			if (sceneObj != null)
			{
				sceneObj.CancelWalk(false);
			}
		}
		return true;
	}

	/// <summary>
	/// Sets or clears (when no second name is given) the object to chase, plus two numeric
	/// parameters that default to 0. An existing chase is stopped first, so the old one does not
	/// continue with the new settings.
	/// </summary>
	public bool __398()
	{
		if (_610.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		SceneObj prey = ((_610.Length <= 1) ? null : scene.FindSceneObj(_610[1]));
		if (sceneObj == null)
		{
			return false;
		}
		if (sceneObj.m_leader != null)
		{
			sceneObj.Stop();
		}
		sceneObj.m_leader = prey;
		sceneObj.m_followColumnOffset = ((_614.Length > 0) ? int.Parse(_614[0]) : 0);
		sceneObj.m_followRowOffset = ((_614.Length > 1) ? int.Parse(_614[1]) : 0);
		return true;
	}

	/// <summary>
	/// Walks an object to a named cell. A message is attached only when something must happen on
	/// arrival: an active goal, a dialog, a target to face, or a direction.
	/// </summary>
	public bool __399()
	{
		if (_610.Length == 0 || _614.Length == 0 || _611.Length > 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		SceneCell sceneCell = sceneObj.FindCell(_614[0]);
		if (sceneCell == null)
		{
			return false;
		}
		int num = -1;
		SceneObj target = ((_610.Length < 2) ? null : scene.FindSceneObj(_610[1]));
		if (target == null && _614.Length >= 3)
		{
			// A direction is read from the third argument only when there is no target object,
			// since a target decides the facing itself.
			num = G.ParseDirection(_614[2]);
		}
		Goal goal = ((_614.Length < 2) ? null : scene.FindGoal(_614[1]));
		Dialog dialog = ((_611.Length == 1) ? G.Game.FindDialog(_611[0]) : null);
		Message message = null;
		if ((goal != null && goal.StateIndex != -1) || dialog != null || target != null || num != -1)
		{
			message = new Message();
			message.m_command = 8;
			message.m_sceneObj = target;
			message.m_direction = num;
			if (goal != null && goal.StateIndex != -1)
			{
				message.m_goal = goal;
				message.m_goalStateIndex = goal.StateIndex;
			}
			if (dialog != null)
			{
				message.m_dialogUid = dialog.m_uid;
				// The sentence index is in the third argument when a target object is given, and
				// in the fourth otherwise, where the third is the direction.
				message.m_sentenceId = ((_610.Length >= 2) ? ((_614.Length >= 3) ? int.Parse(_614[2]) : 0) : ((_614.Length < 4) ? 0 : int.Parse(_614[3])));
			}
			message.m_stage = 1;
		}
		sceneObj.WalkTo(sceneCell.GetPixelX(), sceneCell.GetPixelY(), message, false);
		return true;
	}

	public bool __400()
	{
		if (_610.Length != 1 || _614.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		SceneCell sceneCell = sceneObj.FindCell(_614[0]);
		if (sceneCell == null)
		{
			return false;
		}
		// Teleports to the cell. Cell coordinates are in pixels and are scaled by 1000 to the
		// stored units.
		sceneObj.m_x1K = sceneCell.GetPixelX() * 1000;
		sceneObj.m_y1K = sceneCell.GetPixelY() * 1000;
		sceneObj.TryEnterArea();
		return true;
	}

	public bool __401()
	{
		if (_610.Length != 1 || _614.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		// Cells are 16 pixels, held as 16000 units. Adding 8000 puts the object at the cell
		// centre. For example, cell 3 gives 56000.
		sceneObj.m_x1K = int.Parse(_614[0]) * 16000 + 8000;
		sceneObj.m_y1K = int.Parse(_614[1]) * 16000 + 8000;
		sceneObj.TryEnterArea();
		return true;
	}

	public bool __402()
	{
		if (_610.Length != 1 || _614.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		sceneObj.m_x1K = int.Parse(_614[0]) * 1000;
		sceneObj.m_y1K = int.Parse(_614[1]) * 1000;
		sceneObj.TryEnterArea();
		return true;
	}

	public bool __403()
	{
		if (_610.Length != 1 || _614.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		// Pushes by whole cells, adding 16000 units per cell to the value from G.CentreInCell.
		sceneObj.m_x1K = G.CentreInCell(sceneObj.m_x1K) + int.Parse(_614[0]) * 16000;
		sceneObj.m_y1K = G.CentreInCell(sceneObj.m_y1K) + int.Parse(_614[1]) * 16000;
		sceneObj.TryEnterArea();
		return true;
	}

	/// <summary>
	/// Plays an animation unless a pending message holds the object. The optional arguments are
	/// direction, a goal to notify and a sentence of the dialog.
	/// </summary>
	public bool __404(bool withLock)
	{
		if (_610.Length != 1 || _614.Length < 1 || _614.Length > 4)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		Anim anim = sceneObj.m_obj.FindAnim(_614[0]);
		if (anim != null)
		{
			sceneObj.SetAnim(anim);
			if (_614.Length >= 3)
			{
				// The lock flag m_isAnimationLocked is raised only when there is a goal or dialog to wait for, so
				// withLock with a bare animation locks nothing.
				if (withLock)
				{
					G.Game.m_isAnimationLocked = true;
				}
				sceneObj.m_animGoal = scene.FindGoal(_614[2]);
			}
			if (_611.Length == 1)
			{
				if (withLock)
				{
					G.Game.m_isAnimationLocked = true;
				}
				sceneObj.m_animDialog = _611[0];
				if (_614.Length >= 4)
				{
					sceneObj.m_animSentence = int.Parse(_614[3]);
				}
			}
		}
		// An unknown animation name still lets the direction change below.
		if (_614.Length == 1 || _614[1] == string.Empty)
		{
			return true;
		}
		sceneObj.SetDir(G.ParseDirection(_614[1]));
		return true;
	}

	public bool __405()
	{
		if (_610.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		SceneObj sceneObj2 = scene.FindSceneObj(_610[1]);
		if (sceneObj2 == null)
		{
			return false;
		}
		sceneObj.FaceTowards(sceneObj2);
		return true;
	}

	/// <summary>
	/// The facing commands set direction indexes: left 0, right 1, front 2, back 3. They are
	/// refused while a message holds the object.
	/// </summary>
	public bool __406()
	{
		if (_610.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(0);
		return true;
	}

	public bool __407()
	{
		if (_610.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(1);
		return true;
	}

	public bool __408()
	{
		if (_610.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(2);
		return true;
	}

	public bool __409()
	{
		if (_610.Length != 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_message != null)
		{
			return false;
		}
		sceneObj.SetDir(3);
		return true;
	}

	public bool __410()
	{
		if (_610.Length != 2)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		SceneObj target = scene.FindSceneObj(_610[1]);
		if (target == null)
		{
			return false;
		}
		// The side argument LEFT maps to 0 and RIGHT to 1. Anything else or no argument passes -1
		// to IsFacing.
		int which = -1;
		if (_614.Length != 0)
		{
			if (_614[0] == "LEFT")
			{
				which = 0;
			}
			else if (_614[0] == "RIGHT")
			{
				which = 1;
			}
		}
		return sceneObj.IsFacing(target, which);
	}

	public bool __411()
	{
		if (_610.Length != 1 || _614.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		Anim anim = sceneObj.GetAnim();
		if (anim == null)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			if (anim.m_name == _614[i])
			{
				return true;
			}
		}
		return false;
	}

	public bool __412()
	{
		if (_610.Length != 1 || _614.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		AnimDir animDir = sceneObj.GetAnimDir();
		if (animDir == null)
		{
			return false;
		}
		string text = animDir.GetName();
		for (int i = 0; i < _614.Length; i++)
		{
			if (text == _614[i])
			{
				return true;
			}
		}
		return false;
	}

	public bool __413()
	{
		if (_610.Length != 1 || _614.Length == 0)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null)
		{
			return false;
		}
		Frame frame = sceneObj.GetFrame();
		if (frame == null)
		{
			return false;
		}
		string text = frame.m_index.ToString();
		for (int i = 0; i < _614.Length; i++)
		{
			if (text == _614[i])
			{
				return true;
			}
		}
		return false;
	}

	public bool __414()
	{
		if (_610.Length != 1 || _614.Length < 1 || _614.Length > 5)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		SceneObj sceneObj = scene.FindSceneObj(_610[0]);
		if (sceneObj == null || sceneObj.m_visibility != 1)
		{
			return false;
		}
		SceneCell sceneCell = ((_614.Length > 1) ? sceneObj.FindCell(_614[1]) : null);
		bool flag = false;
		bool flag2 = false;
		Anim anim = null;
		if (_614.Length > 2)
		{
			anim = sceneObj.m_obj.FindAnim(_614[2]);
			if (anim != null)
			{
				flag = true;
			}
		}
		if (anim == null)
		{
			anim = sceneObj.GetAnim();
		}
		else
		{
			flag2 = true;
		}
		// Argument order: post name, cell, animation, direction, frame. A frame index of -2 means
		// no frame was given. A given frame below 0 or above m_maxFrameCount is clamped to m_maxFrameCount.
		int num = ((_614.Length <= 3) ? (-1) : G.ParseDirection(_614[3]));
		int frameIndex = -2;
		if (anim != null && _614.Length > 4 && _614[4] != string.Empty)
		{
			frameIndex = int.Parse(_614[4]);
			if (frameIndex < 0 || frameIndex > anim.m_maxFrameCount)
			{
				frameIndex = anim.m_maxFrameCount;
			}
		}
		if (sceneCell == null && anim == null)
		{
			return false;
		}
		Message message = new Message();
		message.m_command = 7;
		message.m_sceneObj = sceneObj;
		message.m_post = (string)_614[0].Clone();
		message.m_anim = anim;
		message.m_direction = num;
		message.m_triggerFrame = frameIndex;
		// With no cell, the post happens in place. An explicitly named animation starts now, and
		// the message is parked on the object as m_message, which blocks facing and anim commands until
		// it is handled.
		if (sceneCell == null)
		{
			message.m_stage = 2;
			if (flag2)
			{
				sceneObj.SetAnim(anim);
			}
			if (num != -1)
			{
				sceneObj.SetDir(num);
			}
			sceneObj.m_message = message;
		}
		else
		{
			message.m_stage = 1;
			// When walking to a cell, an animation not named by the script is dropped, so the
			// object does not play its current animation on arrival.
			if (!flag)
			{
				message.m_anim = null;
				message.m_direction = -1;
				message.m_triggerFrame = -2;
			}
			sceneObj.WalkTo(sceneCell.GetPixelX(), sceneCell.GetPixelY(), message, false);
		}
		return true;
	}

	public bool __415()
	{
		if (_610.Length != 1 || _614.Length > 1)
		{
			return false;
		}
		Obj obj = G.Game.FindObj(_610[0]);
		if (obj == null)
		{
			return false;
		}
		// Colour is parsed from the upper-cased text by G.ParseColor. 255, 255, 255 is passed alongside
		// it, and no argument passes the empty string.
		obj.m_textColor = G.ParseColor((_614.Length == 0) ? string.Empty : _614[0].ToUpper(), 255, 255, 255);
		return true;
	}

	public bool __416()
	{
		if (_610.Length != 1 || _614.Length > 1)
		{
			return false;
		}
		Obj obj = G.Game.FindObj(_610[0]);
		if (obj == null)
		{
			return false;
		}
		obj.m_title.m_sub = ((_614.Length == 0) ? 0 : int.Parse(_614[0]));
		return true;
	}

	public bool __417()
	{
		if (_614.Length == 0 || G.Game.m_eventSubObj == null)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			if (G.Compare(_614[i], G.Game.m_eventSubObj.m_name) == 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool __418()
	{
		if (_611.Length != 1 || _614.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(_611[0]);
		if (dialog == null)
		{
			return false;
		}
		// True when the numbered sentence has been said. A missing dialog or sentence is false.
		Sentence sentence = dialog.m_root.FindSentence(int.Parse(_614[0]));
		if (sentence == null)
		{
			return false;
		}
		return sentence.m_wasSaid;
	}

	public bool __419()
	{
		if (_611.Length != 1 || _614.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(_611[0]);
		if (dialog == null)
		{
			return false;
		}
		// Only sentences marked as choices (m_isChoice) report whether they are shown.
		Sentence sentence = dialog.m_root.FindSentence(int.Parse(_614[0]));
		if (sentence == null || !sentence.m_isChoice)
		{
			return false;
		}
		return sentence.m_isShown;
	}

	public bool __420()
	{
		if (_611.Length != 1 || _614.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(_611[0]);
		if (dialog != null)
		{
			Sentence sentence = dialog.m_root.FindSentence(int.Parse(_614[0]));
			if (sentence != null && sentence.m_isChoice)
			{
				sentence.m_isShown = true;
				Box box = G.Game.m_scenario.FindBox(sentence.m_onShow);
				// Showing a choice may resolve its linked puzzle box. An unstarted box fails the
				// command and logs which prerequisites are still open. The choice stays shown
				// anyway.
				if (box != null && box.m_type == Box.TYPE.PUZZLE)
				{
					if (box.m_isStarted)
					{
						box.Resolve();
						G.Game.Log("success ok from ShowChoice #" + box.m_id);
					}
					else
					{
						string text = string.Empty;
						for (int i = 0; i < box.m_waitsOn.Length; i++)
						{
							if (!box.m_waitsOn[i].m_isResolved)
							{
								text = text + box.m_waitsOn[i].m_id + ",";
							}
						}
						string text2 = "success failed from ShowChoice (box not started) #" + box.m_id + "/" + text;
						G.Log(text2);
						G.Game.Log(text2);
						return false;
					}
				}
			}
		}
		return true;
	}

	public bool __421()
	{
		if (_611.Length != 1 || _614.Length != 1)
		{
			return false;
		}
		Dialog dialog = G.Game.FindDialog(_611[0]);
		if (dialog != null)
		{
			Sentence sentence = dialog.m_root.FindSentence(int.Parse(_614[0]));
			if (sentence != null && sentence.m_isChoice)
			{
				sentence.m_isShown = false;
			}
		}
		return true;
	}

	public bool __422()
	{
		if (_611.Length != 1 || _614.Length > 1)
		{
			return false;
		}
		// Starts the dialog at sentence 0 unless an index is given.
		int i = ((_614.Length == 0) ? 0 : int.Parse(_614[0]));
		G.Game.StartDialog(_611[0], i);
		return true;
	}

	public bool __423()
	{
		G.Game.QuitDialog();
		return true;
	}

	public bool __424()
	{
		if (_614.Length == 0)
		{
			return false;
		}
		// True when the current sub-choice number, compared as text, matches any argument.
		string text = G.Game.m_menuDialog.m_subChoice.ToString();
		for (int i = 0; i < _614.Length; i++)
		{
			if (_614[i] == text)
			{
				return true;
			}
		}
		return false;
	}

	public bool __425()
	{
		return G.Game.m_menuDialog.IsOpen();
	}

	public bool __426()
	{
		if (_612.Length == 0)
		{
			G.Game.LayoutInventory(new string[0]);
		}
		else
		{
			// A new array is passed, so the player list does not share the instruction's array.
			string[] array = new string[_612.Length];
			for (int i = 0; i < _612.Length; i++)
			{
				array[i] = _612[i];
			}
			G.Game.LayoutInventory(array);
		}
		return true;
	}

	public bool __427()
	{
		if (G.Game.m_playerIndex == -1)
		{
			return false;
		}
		for (int i = 0; i < _612.Length; i++)
		{
			if (_612[i] == G.Game.m_players[G.Game.m_playerIndex].m_uid)
			{
				return true;
			}
		}
		return false;
	}

	public bool __428()
	{
		if (_612.Length != 1 || _610.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(_612[0]);
		if (player == null)
		{
			return false;
		}
		player.m_obj = G.Game.FindObj(_610[0]);
		player.m_sceneObj = null;
		Scene scene = G.Game.GetCurrentScene();
		// Only the active player in a loaded scene gets its scene object rebound and the scene
		// refreshed. Others update when they become active.
		if (scene != null && player == G.Game.GetCurrentPlayer() && player.m_obj != null)
		{
			player.m_sceneObj = scene.FindSceneObj(player.m_obj);
			scene.CentreOnPlayer();
		}
		return true;
	}

	public bool __429()
	{
		if (_612.Length != 1)
		{
			return false;
		}
		G.Game.SwitchPlayer(_612[0]);
		return true;
	}

	public bool __430()
	{
		if (_612.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(_612[0]);
		if (player == null)
		{
			return false;
		}
		// The last position is reset to -1 so the player does not return to an old spot. With no
		// scene, it is set to null.
		player.m_lastScene = ((_609.Length == 0) ? null : G.Game.FindScene(_609[0]));
		player.m_lastX1K = -1;
		player.m_lastY1K = -1;
		return true;
	}

	public bool __431(bool withFx)
	{
		if (_612.Length != 1 || _610.Length == 0)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(_612[0]);
		if (player == null)
		{
			return false;
		}
		// The pickup effect only plays when IsBoxInactive reports true.
		if (!_50.IsBoxInactive())
		{
			withFx = false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref text, ref objName);
			// Each object is hidden, taken from its current owner, then given to the player. This
			// order keeps an item from being held by two players.
			G.Game.SetObjVisible(text, objName, false);
			Obj obj = G.Game.FindObj(objName);
			Player player2 = obj.FindOwner();
			if (player2 != null)
			{
				player2.RemoveItem(obj);
			}
			player.AddItem(obj);
			if (withFx && obj.m_icon != null)
			{
				G.Game.AddTaker(obj);
			}
		}
		return true;
	}

	public bool __432()
	{
		if (_610.Length == 0)
		{
			return false;
		}
		string text = string.Empty;
		string objName = string.Empty;
		for (int i = 0; i < _610.Length; i++)
		{
			G.SplitSceneObject(_610[i], ref text, ref objName);
			G.Game.SetObjVisible(text, objName, false);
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

	public bool __433()
	{
		if (_612.Length != 1 || _610.Length < 1 || _610.Length == 0)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(_612[0]);
		if (player == null)
		{
			return false;
		}
		for (int i = 0; i < _610.Length; i++)
		{
			if (player.HasItem(G.Game.FindObj(_610[i])))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Makes a player act on a scene object in the current scene, optionally on a named sub-object.
	/// The player's own object and objects from other scenes are refused.
	/// </summary>
	public bool __434()
	{
		if (_612.Length != 1 || _610.Length != 1 || _614.Length > 1)
		{
			return false;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(_612[0]);
		if (player == null)
		{
			return false;
		}
		string text = string.Empty;
		string text2 = string.Empty;
		G.SplitSceneObject(_610[0], ref text, ref text2);
		SceneObj sceneObj = G.Game.FindSceneObj(text, text2);
		if (sceneObj == null || sceneObj == player.m_sceneObj || sceneObj.m_scene != scene)
		{
			return false;
		}
		SubObj subObj = ((_614.Length == 0) ? null : sceneObj.m_obj.FindSubObj(_614[0]));
		SceneCell sceneCell = player.m_sceneObj.FindApproachCell(sceneObj.m_obj);
		// With no approach cell, the player stops and acts at once. Otherwise it walks there and
		// acts on arrival, using the cell's animation and direction.
		if (sceneCell == null)
		{
			player.m_sceneObj.Stop();
			G.Game.FireUseEvent(sceneObj.m_obj, subObj);
		}
		else
		{
			Message message = new Message();
			message.m_command = 2;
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

	public bool __435()
	{
		if (_612.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(_612[0]);
		if (player == null)
		{
			return false;
		}
		// Enabling scrolling refreshes the scene so the view applies it straight away.
		player.m_scrollingEnabled = true;
		Scene scene = G.Game.GetCurrentScene();
		if (scene != null)
		{
			scene.CentreOnPlayer();
		}
		return true;
	}

	public bool __436()
	{
		if (_612.Length != 1)
		{
			return false;
		}
		Player player = G.Game.FindPlayer(_612[0]);
		if (player == null)
		{
			return false;
		}
		player.m_scrollingEnabled = false;
		return true;
	}

	public bool __437()
	{
		G.Game.m_heldItem = null;
		G.Game.m_isInventoryOpen = false;
		G.Game.m_menuGame.Show(1, false, G.Game.m_isSaveMenuLocked, false);
		return true;
	}

	public bool __438()
	{
		if (!G.SaveExists(0))
		{
			return false;
		}
		return G.Game.Restore(0, false);
	}

	public bool __439()
	{
		return G.Game.Save(0);
	}

	/// <summary>
	/// Locking controls, and likewise the inventory, clears m_isInventoryOpen and m_heldItem so nothing left open
	/// stays active under the lock.
	/// </summary>
	public bool __440()
	{
		G.Game.m_isLocked = true;
		G.Game.m_isInventoryOpen = false;
		G.Game.m_heldItem = null;
		return true;
	}

	public bool __441()
	{
		G.Game.m_isLocked = false;
		G.Game.m_isInventoryOpen = false;
		return true;
	}

	public bool __442()
	{
		return G.Game.IsLocked();
	}

	public bool __443()
	{
		G.Game.m_isInventoryLocked = true;
		G.Game.m_isInventoryOpen = false;
		G.Game.m_heldItem = null;
		return true;
	}

	public bool __444()
	{
		G.Game.m_isInventoryLocked = false;
		G.Game.m_isInventoryOpen = false;
		return true;
	}

	public bool __445()
	{
		G.Game.m_isSaveMenuLocked = true;
		return true;
	}

	public bool __446()
	{
		G.Game.m_isSaveMenuLocked = false;
		return true;
	}

	public bool __447()
	{
		G.Game.m_isInventoryIconVisible = true;
		return true;
	}

	public bool __448()
	{
		G.Game.m_isInventoryIconVisible = false;
		return true;
	}

	public bool __449()
	{
		G.Game.m_isCursorVisible = true;
		return true;
	}

	public bool __450()
	{
		G.Game.m_isCursorVisible = false;
		return true;
	}

	/// <summary>
	/// Always false on mobile. Otherwise true when any listed key is held, with names as accepted
	/// by Input.GetKey.
	/// </summary>
	public bool __451()
	{
		if (G.IsMobile())
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			if (Input.GetKey(_614[i]))
			{
				return true;
			}
		}
		return false;
	}

	public bool __452()
	{
		return G.Game.m_isEarlyAccess;
	}

	public bool __453()
	{
		return false;
	}

	public bool __454()
	{
		return false;
	}

	public bool __455()
	{
		return false;
	}

	public bool __456()
	{
		return false;
	}

	public bool __457()
	{
		return true;
	}

	public bool __458()
	{
		return false;
	}

	public bool __459()
	{
		return false;
	}

	public bool __460()
	{
		return G.IsMobile();
	}

	/// <summary>
	/// Does nothing and fails when IsBoxInactive reports false. Unknown sound names are skipped.
	/// </summary>
	public bool __461()
	{
		if (!_50.IsBoxInactive())
		{
			return false;
		}
		if (_614.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			Sound sound = G.Game.FindSound(_614[i]);
			if (sound != null)
			{
				sound.Play(1f);
			}
		}
		return true;
	}

	public bool __462()
	{
		if (!_50.IsBoxInactive())
		{
			return false;
		}
		if (_614.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
			// An empty name stops all sounds and ends the command. Names after it are ignored.
			if (_614[i] == string.Empty)
			{
				G.Game.StopAllSounds();
				return true;
			}
			Sound sound = G.Game.FindSound(_614[i]);
			if (sound != null)
			{
				sound.Stop();
			}
		}
		return true;
	}

	public bool __463()
	{
		if (_614.Length < 1 || _614.Length > 2)
		{
			return false;
		}
		// Volume is a percentage clamped by G.Clamp. The default is full.
		float volume = ((_614.Length == 1) ? 1f : G.Clamp((float)int.Parse(_614[1]) / 100f));
		return G.Game.PlayMusic(_614[0], volume);
	}

	public bool __464()
	{
		// The fade-out time is in milliseconds. The default is 0.
		float duration = ((_614.Length == 0) ? 0f : ((float)int.Parse(_614[0]) / 1000f));
		G.Game.StopMusic(duration);
		return true;
	}

	public bool __465()
	{
		if (_614.Length < 1 || _614.Length > 2)
		{
			return false;
		}
		float volume = G.Clamp((float)int.Parse(_614[0]) / 100f);
		float duration = ((_614.Length == 1) ? 0f : ((float)int.Parse(_614[1]) / 1000f));
		G.Game.SetMusicVolume(volume, duration);
		return true;
	}

	public bool __466()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		return false;
	}

	public bool __467()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		if (_614.Length == 0)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < _614.Length; i++)
		{
		}
		return result;
	}

	public bool __468()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		if (_614.Length == 0)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < _614.Length; i++)
		{
		}
		return result;
	}

	public bool __469()
	{
		if (!G.Game.m_hasAchievements)
		{
			return false;
		}
		if (_614.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < _614.Length; i++)
		{
		}
		return false;
	}

	/// <summary>
	/// Writes the message to the game's log and to the Unity console.
	/// </summary>
	public bool __470()
	{
		if (_614.Length != 1)
		{
			return false;
		}
		G.Log(_614[0]);
		Debug.Log(_614[0]);
		return true;
	}

	public bool __471()
	{
		return G.Game.m_isDebug;
	}

	public bool __472()
	{
		if (_614.Length != 1)
		{
			return false;
		}
		return AgePlugin.Callback(_614[0]);
	}
}
