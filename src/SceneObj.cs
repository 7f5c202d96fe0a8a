using System;
using System.IO;
using System.Collections.Generic;


using UnityEngine;

public class SceneObj
{
	public Scene _529;
	public Obj _397;

	public int _297;
	public int _298;
	public int _532;
	public bool _533;
	public int _377;
	public int _378;
	public BLENDMODE _534;
	public bool _535;

	public SpotPath[] _53;

	public Sheet[] _536;
	public int[] _537;
	public float[] _538;
	public int[] _539;
	public float[] _540;

	public bool m_dataLoaded;
	public int _541;
	public int _542;
	public int _543;
	public int _544;

	public string _504;
	public int _545;

	public int[] _555 = new int[7];
	public string _546;
	public string _547;
	public string _548;
	public int _549;
	public bool _550;
	public int _551;
	public Anim _44;
	public Goal m_animGoal;
	public string m_animDialog;
	public int m_animSentence;
	public int _41;
	public int _25;
	public float _552;
	public int _553;
	public int _554;
	public int _556;
	public Rectangle _408;
	public List<Frame> _558 = new List<Frame>();
	public Rectangle _557;
	public List<Rectangle> _559 = new List<Rectangle>();
	public float _560;
	public int _561;
	public int _562;
	public float _68;
	public int _563 = -1;
	public int _564;
	public List<string> _565 = new List<string>();
	public List<int> _566 = new List<int>();
	public List<Rectangle> _567 = new List<Rectangle>();
	public List<Point> _568 = new List<Point>();
	public Point _569;
	public float _571;
	public float _572;
	public bool _570 = true;
	public int _573;
	public bool _574;
	public bool _575;
	public SceneObj _576;
	public int _577;
	public int _578;
	public int _579 = -1;
	public int _580 = -1;
	public Message _581;
	public int _582 = -1;
	public int[] _583;
	public float _584;
	public bool _585;
	public bool _586;
	public int _587;
	public int _588;
	public int _589;
	public int _590;
	public int _591;
	public string _592;
	public float _593;

	public void __30()
	{
		__54(null);

		m_dataLoaded = false;

		_546 = "STOP";
		_547 = "WALK";
		_548 = "TALK";

		_504 = string.Empty;
		_545 = -1;

		_549 = 0;
		_550 = false;
		_551 = 0;

		_44 = null;
		m_animGoal = null;
		m_animDialog = string.Empty;
		m_animSentence = 0;
		_41 = 1;
		_25 = 0;
		_552 = 0.0f;
		_553 = 0;
		_554 = 0;

		_563 = -1;

		_576 = null;
		_577 = 0;
		_578 = 0;
		_579 = -1;
		_580 = -1;

		if (_397 == null) return;
		__293(_546);
	}

	public void __31(Stream stream)
	{
		G.WriteString(stream, _546);
		G.WriteString(stream, _547);
		G.WriteString(stream, _548);
		G.WriteString(stream, _504);
		G.WriteByte(stream, _545);
		G.WriteByte(stream, _549);
		G.WriteBool(stream, _550);
		G.WriteByte(stream, _551);

		// WALK and TALK are saved as STOP so a restored object does not resume a move or speech
		// that is gone.
		if (_44 == null)
		{
			G.WriteString(stream, _546);
		}
		else
		{
			if (_44.m_name == _547 || _44.m_name == _548)
			{
				G.WriteString(stream, _546);
			}
			else
			{
				G.WriteString(stream, _44.m_name);
			}
		}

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
		G.WriteByte(stream, _41);

		G.WriteString(stream, (_576 != null && _576._397 != null) ? _576._397._1 : string.Empty);
		G.WriteShort(stream, _577);
		G.WriteShort(stream, _578);

		// Position is written only for the current scene; other scenes restore from their
		// placement data.
		if(G.Game.GetCurrentScene() == _529)
		{
			G.WriteBool(stream, true);
			G.WriteShort(stream, __287());
			G.WriteShort(stream, __288());
			G.WriteShort(stream, _590);
			G.WriteShort(stream, _591);
		}
		else
		{
			G.WriteBool(stream, false);
		}
	}

	public void __32(Asset asset)
	{
		_546 = asset.ReadString();
		_547 = asset.ReadString();
		_548 = asset.ReadString();

		_504 = asset.ReadString();
		_545 = asset.ReadSByte();

		_549 = asset.ReadSByte();
		_550 = asset.ReadBool();
		_551 = asset.ReadSByte();

		__293(asset.ReadString());
		m_animGoal = _529.FindGoal(asset.ReadString());
		m_animDialog = asset.ReadString();
		m_animSentence = asset.ReadShort();
		__295(asset.ReadSByte());

		_576 = G.Game.FindSceneObj(_529.m_uid, asset.ReadString());
		_577 = asset.ReadShort();
		_578 = asset.ReadShort();

		m_dataLoaded = asset.ReadBool();
		if(m_dataLoaded)
		{
			_541 = asset.ReadShort();
			_542 = asset.ReadShort();
			_543 = asset.ReadShort();
			_544 = asset.ReadShort();
		}
	}

	public void __53(Asset asset)
	{
		if (_397 == null) return;

		_560 = 0.0f;
		_558.Clear();
		_559.Clear();

		// For objects with _396 set the state is forced to 0 on load.
		if (_397._396 && _545 != 0)
		{
			_545 = 0;
		}

		_397.__53(asset, _529);

		if(m_dataLoaded)
		{
			m_dataLoaded = false;
			_588 = _541 * 1000;
			_589 = _542 * 1000;
			_590 = _543;
			_591 = _544;
		}
		else
		{
			_588 = _297 * 1000;
			_589 = _298 * 1000;
			// 16000 units per cell in 1/1000 pixels, i.e. 16-pixel cells, e.g. pixel 40 gives
			// 40000 and cell 2.
			_590 = _588 / 16000;
			_591 = _589 / 16000;
		}
		_592 = __303(_297, _298);

		if (_53 != null)
		{
			_550 = false;

			// Up to 8 paths and sheets are assumed; the arrays must hold at least 8 entries.
			for (int i = 0; i < 8; i++)
			{
				if (_53[i] == null) continue;
				_53[i]._7 = 0;
				_53[i]._596 = 0.0f;
				_53[i]._597 = false;
			}

			// The object starts on the first spot of its chosen path.
			if(_53[_549] != null && _53[_549]._594.Length > 0)
			{
				_588 = _53[_549]._594[0]._297 * 1000;
				_589 = _53[_549]._594[0]._298 * 1000;

				_590 = _588 / 16000;
				_591 = _589 / 16000;
			}
		}

		if (_536 != null)
		{
			for (int i = 0; i < 8; i++)
			{
				if (_536[i] == null) continue;
				if (_536[i]._601 != null)
				{
					_536[i]._601.__53();
				}
				if (_536[i]._602 != null)
				{
					_536[i]._602.__53();
				}
			}
		}
	}

	public void __54(Scene nextScene = null)
	{
		if (_397 == null) return;

		if (_536 != null)
		{
			for (int i = 0; i < 8; i++)
			{
				if (_536[i] == null) continue;
				if (_536[i]._601 != null)
				{
					_536[i]._601.__54();
				}
				if (_536[i]._602 != null)
				{
					_536[i]._602.__54();
				}
			}
		}

		_587 = 0;
		_397.__54(_529, nextScene);

		_581 = null;
		_579 = -1;
		_580 = -1;
	}

	public int __291()
	{
		return _588 / 16000;
	}

	public int __292()
	{
		return _589 / 16000;
	}

	public int __287()
	{
		return _588 / 1000;
	}

	public int __288()
	{
		return _589 / 1000;
	}

	public void __293(string name)
	{
		__293(_397.__218(name));
	}

	public void __293(Anim anim)
	{
		bool animated = _44 == anim;

		if (_44 != null && _44.m_sprites != null && !animated)
		{
			for (int i = 0; i < _44.m_sprites.Count; i++)
			{
				_44.m_sprites[i].UnloadContent();
			}
		}

		G.Game.m_isAnimationLocked = false;

		m_animGoal = null;
		m_animDialog = string.Empty;
		m_animSentence = 0;

		_44 = anim;
		if (_44 == null)
		{
			_41 = 1;
			_25 = 0;
			_552 = 0.0f;
			_553 = 0;
			_554 = 0;
			_555[0] = -1;
			_556 = -1;
			__319();
		}
		else
		{
			bool shouldLoad = _44.m_sprites != null && _44.m_sprites.Count > 0 && _44.m_sprites[0].m_material == null;

			if (_44.m_sprites != null)
			{
				if (!animated || shouldLoad)
				{
					Asset asset = G.OpenAsset(G.GraphicsFile);
					if (asset != null)
					{
						for (int i = 0; i < _44.m_sprites.Count; i++)
						{
							_44.m_sprites[i].LoadContent(asset);
						}
					}
				}
			}

			__295(_41);
		}
	}

	public Anim __294()
	{
		return _44;
	}

	public void __295(int dir)
	{
		if (_44 == null || dir == -1) return;

		if (_44.HasDir(dir))
		{
			_41 = dir;
		}
		else if (!_44.HasDir(_41))
		{
			_41 = _44.m_defaultDir.m_direction;
		}

		_25 = 0;
		_552 = 0.0f;
		_553 = 0;
		_554 = 0;
		_555[0] = -1;
		_556 = -1;

		__319();
	}

	public AnimDir __296()
	{
		if (_44 == null) return null;
		if (_41 == -1) return null;

		return _44.m_dirs[_41];
	}

	public void __297(SceneObj sceneObj)
	{
		if (_44 == null || sceneObj == null) return;

		__295((_588 > sceneObj._588) ? 0 : 1);
	}

	public void __297(SceneLabel sceneLabel)
	{
		if (_44 == null || sceneLabel == null) return;

		__295(((__287() > sceneLabel.GetCentreX())) ? 0 : 1);
	}

	public bool __298(SceneObj sceneObj, int dir = -1)
	{
		if (_44 == null || sceneObj == null) return false;

		switch (_41)
		{
			case 0:
				if (dir == -1 || dir == 0)
				{
					if (sceneObj.__291() < __291())
					{
						return true;
					}
				}
				break;
			case 1:
				if (dir == -1 || dir == 1)
				{
					if (sceneObj.__291() > __291())
					{
						return true;
					}
				}
				break;
		}

		return false;
	}

	public Frame __299()
	{
		if (_44 == null) return null;
		if (_41 == -1 || _41 >= _44.m_dirs.Length) return null;
		if (_25 >= _44.m_dirs[_41].GetFrameCount()) return null;

		return _44.m_dirs[_41].m_frames[_25];
	}

	public SceneCell __300(int x, int y)
	{
		if (_536 == null || _536[_551] == null) return null;

		x /= 16;
		y /= 16;

		SceneCell cell;
		if (_536[_551].m_mapCellByIndex.TryGetValue(y * _529.m_gridColumns + x, out cell))
		{
			return cell;
		}
		return null;
	}

	public SceneCell __301(int col, int row)
	{
		if (_536 == null || _536[_551] == null) return null;

		SceneCell cell;
		if (_536[_551].m_mapCellByIndex.TryGetValue(row * _529.m_gridColumns + col, out cell))
		{
			return cell;
		}
		return null;
	}

	public SceneCell __302(string name)
	{
		if (_536 == null || _536[_551] == null) return null;

		SceneCell cell;
		if (_536[_551]._599.TryGetValue(name, out cell))
		{
			return cell;
		}
		return null;
	}

	public string __303(int x, int y)
	{
		if (_536 == null || _536[_551] == null) return string.Empty;

		x /= 16;
		y /= 16;

		for (int i = 0; i < _536[_551]._600.Length; i++)
		{
			if (_536[_551]._600[i]._498 == x && _536[_551]._600[i]._58 == y)
			{
				return _536[_551]._600[i]._290;
			}
		}

		return string.Empty;
	}

	public SceneCell __304(int x, int y)
	{
		if (_536 == null || _536[_551] == null) return null;

		int minDist = 268435455;
		SceneCell neareest = null;

		for (int i = 0; i < _536[_551]._423.Length; i++)
		{
			SceneCell cell = _536[_551]._423[i];
			if (!cell._500) continue;

			int _x = cell.__287();
			int _y = cell.__288();

			int dist = G.DistanceSquared(x, y, _x, _y);
			if (dist < minDist)
			{
				minDist = dist;
				neareest = cell;
			}
		}

		return neareest;
	}

	public SceneCell __305(Obj obj)
	{
		if (_536 == null || _536[_551] == null) return null;

		for (int i = 0; i < _536[_551]._423.Length; i++)
		{
			if (G.Compare(_536[_551]._423[i]._507, obj._1) == 0)
			{
				return _536[_551]._423[i];
			}
		}
		return null;
	}

	public SceneCell __305(SceneLabel label)
	{
		if (_536 == null || _536[_551] == null) return null;

		for (int i = 0; i < _536[_551]._423.Length; i++)
		{
			if (G.Compare(_536[_551]._423[i]._511, label.m_name) == 0)
			{
				return _536[_551]._423[i];
			}
		}
		return null;
	}

	public SceneCell __305(SceneDoor door)
	{
		if (_536 == null || _536[_551] == null) return null;

		for (int i = 0; i < _536[_551]._423.Length; i++)
		{
			if (G.Compare(_536[_551]._423[i]._515, door.m_name) == 0)
			{
				return _536[_551]._423[i];
			}
		}
		return null;
	}

	public SceneCell __306(Obj obj, Obj cursor)
	{
		if (_536 == null || _536[_551] == null) return null;

		for (int i = 0; i < _536[_551]._423.Length; i++)
		{
			if (G.Compare(_536[_551]._423[i]._519, cursor._1) == 0 &&
				G.Compare(_536[_551]._423[i]._520, obj._1) == 0)
			{
				return _536[_551]._423[i];
			}
		}
		return null;
	}

	public SceneCell __306(SceneLabel label, Obj cursor)
	{
		if (_536 == null || _536[_551] == null) return null;

		for (int i = 0; i < _536[_551]._423.Length; i++)
		{
			if (G.Compare(_536[_551]._423[i]._524, cursor._1) == 0 &&
				G.Compare(_536[_551]._423[i]._525, label.m_name) == 0)
			{
				return _536[_551]._423[i];
			}
		}
		return null;
	}

	public void __307(out float speedX, out float speedY)
	{
		speedX = _377;
		speedY = _378;

		SceneCell cell = __300((int)__287(), (int)__288());
		if (cell != null)
		{
			speedX = speedX * cell._505;
			speedY = speedY * cell._506;
		}
	}

	public float __308(int y)
	{
		float scale = 1.0f;

		if (_537.Length >= 2)
		{
			if (y <= _537[0])
			{
				scale = _538[0];
			}
			else if (y >= _537[_537.Length - 1])
			{
				scale = _538[_538.Length - 1];
			}
			else
			{
				for (int i = 0; i < _537.Length - 1; i++)
				{
					int y1 = _537[i];
					int y2 = _537[i + 1];
					if (y >= y1 && y <= y2)
					{
						// An 8-pixel band at each end of a span holds the scale flat, so the
						// changes between spans are softened.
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
							localSpanT = (float)(y - y1) / (float)(y2 - y1);
						}

						scale = G.Lerp(localSpanT, _538[i], _538[i + 1]);
						break;
					}
				}
			}
		}

		// Depth scale is held within (0, 1]; a tiny positive value avoids zero-size drawing.
		if (scale <= 0.0f) return 0.00001f;
		if (scale > 1.0f) return 1.0f;
		return scale;
	}

	public float __309(int y)
	{
		float scale = 1.0f;

		if (_539.Length >= 2)
		{
			if (y <= _539[0])
			{
				scale = _540[0];
			}
			else if (y >= _539[_539.Length - 1])
			{
				scale = _540[_540.Length - 1];
			}
			else
			{
				for (int i = 0; i < _539.Length - 1; i++)
				{
					int y1 = _539[i];
					int y2 = _539[i + 1];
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
							localSpanT = (float)(y - y1) / (float)(y2 - y1);
						}

						scale = G.Lerp(localSpanT, _540[i], _540[i + 1]);
						break;
					}
				}
			}
		}

		// This second scale is held within 1 to 4.
		if (scale < 1.0f) return 1.0f;
		if (scale > 4.0f) return 4.0f;
		return scale;
	}

	public void __310(int x, int y, Message msg = null, bool ignoreLock=true)
	{
		// A walk already in progress keeps its animation so re-targeting mid-walk does not restart
		// the WALK cycle.
		bool keepCurAnim = (_44 != null && _44.m_name == _547);

		__311(keepCurAnim);
		if (_536 == null || _536[_551] == null  || _536[_551]._601 == null) return;

		Sheet sheet = _536[_551];
		SceneCell cell = __304(x, y);
		if (cell == null) return;

		bool bUpdateDir = false;

		_582 = -1;
		_586 = ignoreLock;

		// Path search works in 1/1000 units for the start and in cell coordinates from the target
		// cell; a result of 1 means a path exists and movement begins.
		_587 = sheet._601.__242(_588, _589, _590, _591, cell.__287(), cell.__288());
		if (_587 == 1)
		{
			__312();

			if (!keepCurAnim)
			{
				bUpdateDir = true;
				Anim anim = _397.__218(_547);
				if(anim == null || anim.m_maxFrameCount == 0)
				{
					_585 = false;
					__293(_546);
				}
				else
				{
					_585 = true;
					__293(_547);
				}
			}

			_581 = msg;

			sheet._601.__243(_588, _589, 0);
			_593 = G.GetAngle(_588, _589, sheet._601._431, sheet._601._432);
			if (_593 == -1.0f)
			{
				_593 = 0.0f;
			}

			// Start and target are the same cell: Stop() runs at once so the WALK animation does
			// not flash for a single frame before the message fires.
			if(__291() == cell._498 && __292() == cell._58)
			{
				bUpdateDir = false;

				// NOTE: 길찾기 없이 바로 제 자리에서 캐릭터가 셀 포인터를 클릭하여 메시지 발동시 WALK 애니메이션 동작하고 곧바로 종료되어 
				// 깜박이는 버그 수정:
				// HACK: 이렇게 하면 안되지만 혹시 모르니까 ㅠ_ㅠ
				Stop();
			}

			if (bUpdateDir && _397._382)
			{
				AnimDir dir1 = __296(); // 현재 방향
				Anim anim_wait = _397.__218(_546);

				if (dir1 != null && anim_wait != null && anim_wait.m_maxFrameCount > 0)
				{
					// 움직이기 시작할 때 방향을 바꾸도록 변경!
					int dirNow = dir1.m_direction;
					int dir2 = G.GetDirectionOfAngle(_593); // 걸어갈 방향을 의미하는 360도 기준 각도로 변환하기.
					if (dir2 == -1 || !anim_wait.HasDir(dir2)) {
						dir2 = G.GetSideOfAngle(_593, dirNow);
					}

					// 두 방향으로 돌아서 이동해본 후, 짧은 경로로 둘 중 하나를 선택하자!
					List<AnimDir> animDirs1 = anim_wait.GetTurnClockwise(dirNow, dir2);
					List<AnimDir> animDirs2 = anim_wait.GetTurnCounterClockwise(dirNow, dir2);

					// Both turn directions are tried and the shorter list of intermediate facings
					// is used; on a tie, turning from 1 to 0 takes the first list, otherwise the
					// second.
					if (animDirs1.Count > 0 && animDirs2.Count > 0)
					{
						List<AnimDir> animDirs = animDirs2;
						if(animDirs1.Count < animDirs2.Count)
						{
							animDirs = animDirs1;
						}
						else if(animDirs1.Count > animDirs2.Count)
						{
							animDirs = animDirs2;
						}
						else if(dirNow == 1 && dir2 == 0)
						{
							animDirs = animDirs1;
						}
						// The list holds start and end facings; only the ones between are queued,
						// e.g. 4 entries give 2 intermediate turns.
						int nTurnCnt = animDirs.Count - 2; // 마지막에는 dir2로 변경해야 하므로
						if (nTurnCnt > 0)
						{
							this._583 = new int[nTurnCnt];
							for (int i = 0; i < nTurnCnt; i++)
							{
								_583[i] = animDirs[i+1].m_direction;
							}
							_582 = 0;
							_584 = 0.0f;
							__293(_546);
							__295(_583[0]);
						}
					}
				}
			}

			_592 = string.Empty;

			__316();

			Scene scene = G.Game.GetCurrentScene();
			// Scene event kind 7 with "BEGIN" is raised after movement is set up, so handlers see
			// the new path state.
			scene.FireEvent(7, _397._1, "BEGIN", false, false, null);
		}
		else
		{
			__311(false);
		}
	}

	public void Stop()
	{
		if (_587 == 0) return;

		_587 = 0;

		__293(_546);

		// Only a message still waiting for arrival (stage 1) is acted on here; with no action
		// animation the command runs at once, otherwise it moves to stage 2 and the animation is
		// started.
		if(_581 != null && _581.m_stage == 1)
		{
			Scene scene = G.Game.GetCurrentScene();
			if (scene == null)
			{
				_581 = null;
				return;
			}

			Message _msg = _581;

			switch (_581.m_command)
			{
				case (int)CMD.TOUCH:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_sceneObj);
							}
							else
							{
								__295(_msg.m_direction);
							}
							G.Game.FireTouchEvent(_msg.m_sceneObj._397, _msg.m_subObj);
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_sceneObj);
							}
							else
							{
								__295(_msg.m_direction);
							}
						}
					}
					break;
				case (int)CMD.USE:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_sceneObj);
							}
							else
							{
								__295(_msg.m_direction);
							}
							G.Game.FireUseEvent(_msg.m_sceneObj._397, _msg.m_subObj);
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_sceneObj);
							}
							else
							{
								__295(_msg.m_direction);
							}
						}
					}
					break;
				case (int)CMD.GIVE:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_sceneObj);
							}
							else
							{
								__295(_msg.m_direction);
							}
							G.Game.FireGiveEvent(_msg.m_objA, _msg.m_objB, _msg.m_subObj, _msg.m_twice);
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_sceneObj);
							}
							else
							{
								__295(_msg.m_direction);
							}
						}
					}
					break;
				case (int)CMD.USE_ON:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_label);
							}
							else
							{
								__295(_msg.m_direction);
							}
							scene.FireLabelUseEvent(_msg.m_objA, _msg.m_label);
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_label);
							}
							else
							{
								__295(_msg.m_direction);
							}
						}
					}
					break;
				case (int)CMD.SAY:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_label);
							}
							else
							{
								__295(_msg.m_direction);
							}
							scene.FireLabelEvent(_msg.m_label);
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction == -1)
							{
								__297(_msg.m_label);
							}
							else
							{
								__295(_msg.m_direction);
							}
						}
					}
					break;
				case (int)CMD.EXIT:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction == -1)
							{
								;
							}
							else
							{
								__295(_msg.m_direction);
							}
							scene.FireDoorEvent(_msg.m_door);
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction == -1)
							{
								;
							}
							else
							{
								__295(_msg.m_direction);
							}
						}
					}
					break;
				case (int)CMD.LOOK:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction == -1)
							{
								;
							}
							else
							{
								__295(_msg.m_direction);
							}
							scene.FirePostEvent(_msg.m_sceneObj._397, _msg.m_post);
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction == -1)
							{
								;
							}
							else
							{
								__295(_msg.m_direction);
							}
						}
					}
					break;
				case (int)CMD.TALK:
					{
						if (_msg.m_anim == null)
						{
							_581 = null;
							if (_msg.m_direction != -1)
							{
								__295(_msg.m_direction);
							}
							else if (_msg.m_sceneObj != null)
							{
								__297(_msg.m_sceneObj);
							}
							// The goal only advances if it is still at the step this message was
							// made for.
							if (_msg.m_goal != null && _msg.m_goal.StateIndex == _msg.m_goalStateIndex)
							{
								_msg.m_goal.Next();
							}
							if (_msg.m_dialogUid != string.Empty)
							{
								G.Game.StartDialog(_msg.m_dialogUid, _msg.m_sentenceId);
							}
						}
						else
						{
							_msg.m_stage++;
							__293(_msg.m_anim);
							if (_msg.m_direction != -1)
							{
								__295(_msg.m_direction);
							}
							else if (_msg.m_sceneObj != null)
							{
								__297(_msg.m_sceneObj);
							}
						}
					}
					break;
			}
		}
	}

	public void __311(bool keepCurAnim=false)
	{
		_587 = 0;
		_581 = null;

		if (!keepCurAnim)
		{
			__293(_546);
		}
	}

	public void __312()
	{
		// -1 means no speech line is active; the list clears and facing restore below run only
		// when one ends.
		if (_563 == -1) return;

		_563 = -1;
		_564 = 0;

		_565.Clear();
		_566.Clear();
		_567.Clear();
		_568.Clear();

		_571 = 0;
		_572 = 0;

		if(_397 != null)
		{
			if (_574)
			{
				if (_587 == 1) // move
				{
					__293(_547);
				}
			}
			else
			{
				bool pass = false;
				if (_587 == 1) // move
				{
					__293(_547);
				}
				else if (__294() == null || __294().m_name != _546)
				{
					__293(_546);
				}
				else 
				{
					pass = true;
				}
				
				// Restore the facing saved when speech began, unless the idle animation was
				// already playing.
				if (_573 != -1 && !pass)
				{
					__295(_573);
				}
			}
		}

		G.Game.StopVoice();
	}

	public int __313(Sentence sentence, int indexParagraph)
	{
		// A new speech line is ignored while one is still active.
		if (_563 != -1) return 0;

		int width = G.Game.m_viewRect.width / 2;

		if(_397 == null)
		{
			width = (int)(G.Game.m_viewRect.width / 1.5f);
		}
		else
		{
			AnimDir dir = __296();
			_573 = dir == null ? -1 : dir.m_direction;
			_575 = false;
			_574 = false;

			Anim anim = null;
			if (sentence._44 != string.Empty)
			{
				anim = _397.__218(sentence._44);
				if (anim != null && anim.m_maxFrameCount > 0 && anim.m_repeatCount != -1 && anim.m_loopRepeatCount != -1)
				{
					_575 = true;
				}
			}
			if (anim == null || anim.m_maxFrameCount == 0)
			{
				anim = _397.__218(_548);
			}
			else
			{
				_574 = sentence._45;
			}

			if (anim == null || anim.m_maxFrameCount == 0)
			{
				if (__294() == null || __294().m_name != _546)
				{
					__293(_546);
				}
			}
			else 
			{
				__293(anim.m_name);
			}

			// Facing a named object takes precedence over a fixed direction in the sentence.
			SceneObj sceneObj = _529.FindSceneObj(sentence._42);
			if (sceneObj != null)
			{
				__297(sceneObj);
			}
			else if (sentence._41 != -1)
			{
				__295(sentence._41);
			}

			// A locked facing makes the speaking direction also the one kept after speech.
			if (sentence._43 && _41 != -1)
			{
				_573 = _41;
			}

			__24();
		}

		string[] lines = sentence._8.GetParts();
		if (indexParagraph >= lines.Length)
		{
			indexParagraph = 0;
		}

		// Random paragraph choice applies only when the sentence is not sequential and random is
		// set.
		if (sentence._35 == false && sentence._46 == true)
		{
			indexParagraph = G.Random(lines.Length);
		}

		_563 = 0;
		_564 = 0;

		G.WrapText(_565, _566, _567, _568, lines[indexParagraph], G.Game.GetFont(), width);

		__314();

		if (sentence._49 == null)
		{
			G.Game.PlayVoice(string.Empty);
		}
		else
		{
			G.Game.PlayVoice(sentence._49.__49(indexParagraph));
		}

		return indexParagraph;
	}

	public void __314()
	{
		if (_563 == -1) return;

		G.Game.m_menuDialog._348 = G.Game.m_time;

		// Move past the lines just shown; when none are left the speech ends.
		_563 += _564;
		if (_563 >= _565.Count)
		{
			__312();
			return;
		}

		int length1 = 0;
		int length2 = 0;

		_564 = 0;

		for (int i = _563; i < _565.Count; i++)
		{
			// An empty string separates pages: leading blanks are skipped, the next blank ends
			// this page.
			if (_565[i] == string.Empty)
			{
				if (_564 == 0)
				{
					_563++;
					continue;
				}
				else 
				{
					break;
				}
			}
			_564++;

			length2 += _566[i];
			length1 += _565[i].Length;
		}

		_570 = false;

		_569.x = __287();
		_569.y = _529.ViewToWorldY( _408.y - 20 );

		_571 = 0;

		// CJK reading time counts characters; other scripts use the summed line widths.
		if( G.Game.GetAlphabet() == Localization.ALPHABET.CJK )
		{
			_572 = Localization.GetSubtitleDuration( length1 );
		}
		else
		{
			_572 = Localization.GetSubtitleDuration( length2 );
		}
	}

	public bool __315()
	{
		return _563 != -1;
	}

	public void __289()
	{
		bool flag = false;

		if (__315())
		{
			_571 += G.Game.m_deltaTime;
			// A duration of -1 keeps the page up until something else advances it.
			if (_571 >= _572 && _572 != -1)
			{
				// The last page stays while m_playingVoice is set; earlier pages always advance.
				if (G.Game.m_playingVoice == null || _563 + _564 < _565.Count)
				{
					if (!_575)
					{
						// Speech animations with set loop counts (_575) advance the text from the
						// animation end instead.
						__314();
						flag = true;
					}
				}
			}
		}

		__317();

		// NOTE: 움직이는 경로의 애니메이션 처리:
		if (_587 == 1 && !__315())
		{
			if (_582 != -1)
			{
				_584 += G.Game.m_deltaTime;
				if (_584 >= _397._383)
				{
					_584 = 0.0f;

					_582++;
					if (_582 >= _583.Length)
					{
						_582 = -1;
						if (_585)
						{
							__293(_547);
						}
					}
					else
					{
						__295(_583[_582]);
					}
				}

				// Until every queued turn has played, the straight-line walk animation must not
				// start.
				if (_582 != -1)
				{
					// 경로가 끝나기 전 까지는 직선으로 가는 애니메이션이 나와서는 안된다!
					return;
				}
			}
			__316();
		}


		// 따라가기 처리:
		if(_576 != null && !__315())
		{
			int ix = _576.__291();
			int iy = _576.__292();
			if(_579 != ix || _580 != iy)
			{
				_579 = ix;
				_580 = iy;

				// Target is the centre of the leader's cell plus the (_577, _578) offset, in pixels;
				// the names iy/ix are swapped but the values passed are x first, then y.
				iy = (_576.__291() + _577) * 16 + 8;
				ix = (_576.__292() + _578) * 16 + 8;

				Message msg = new Message();
				msg.m_command = (int)CMD.TALK;
				msg.m_sceneObj = _576;
				// Stage 1 marks the message as waiting for arrival; Stop() then dispatches or
				// moves it to stage 2.
				msg.m_stage = 1;
				__310(iy, ix, msg, false);
			}
		}

		Anim anim = __294();
		AnimDir dir = __296();

		if (anim == null || dir == null) return;

		bool frameTick = false;

		_552 += G.Game.m_deltaTime;
		if (_552 >= 1.0f / anim.m_frameRate)
		{
			_552 = 0.0f;
			frameTick = true;
		}

		int prevIndexFrame = _25;
		bool outFrameForBegin = false;
		if (frameTick)
		{
			if (anim.m_profile != PROFILE.NEUTRAL)
			{
				__319();
			}
			else
			{
				_25++;

				prevIndexFrame = _25;

				// Goal and dialog are copied first because __293 below clears them when falling
				// back to the idle animation.
				Goal _animGoal = m_animGoal;
				string _animDialog = m_animDialog;
				int _animSentence = m_animSentence;

				// A last frame of -1 means the loop range ends at the direction's final frame.
				int finalFrame = (anim.m_loopEnd == -1) ? dir.GetFrameCount() - 1 : anim.m_loopEnd;
				// _554 == -1 marks the inner loop (frames m_loopStart..m_loopEnd) as done; m_loopRepeatCount == -1 loops it
				// forever, a positive value repeats it that many times, 0 never repeats.
				if (_25 > finalFrame && _554 != -1)
				{
					if (anim.m_loopRepeatCount == -1)
					{
						_25 = anim.m_loopStart;
					}
					else if (anim.m_loopRepeatCount > 0)
					{
						_554++;
						if (_554 <= anim.m_loopRepeatCount)
						{
							_25 = anim.m_loopStart;
						}
						else
						{
							_554 = -1;
						}
					}
					else
					{
						_554 = -1;
					}
				}

				// After the last frame the whole clip restarts if m_repeatCount is -1, or up to m_repeatCount more
				// times; otherwise the clip ends.
				if (_25 >= dir.GetFrameCount())
				{
					if (anim.m_repeatCount == -1)
					{
						_25 = 0;
						_554 = 0;
					}
					else if (anim.m_repeatCount > 0)
					{
						_553++;
						if (_553 <= anim.m_repeatCount)
						{
							_25 = 0;
							_554 = 0;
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

				if (outFrameForBegin)
				{
					__293(_546);

					// If the clip ended while speech is up and the speech timer did not already
					// advance this frame, the next line is shown now so it waits for the
					// animation.
					if (!flag && __315())
					{
						if (G.Game.m_playingVoice == null || _563 + _564 < _565.Count)
						{
							__314();
						}
					}

					if (_animGoal != null)
					{
						G.Game.m_isAnimationLocked = false;
						m_animGoal = null;
						_animGoal.Next();
					}
					if (_animDialog != string.Empty)
					{
						G.Game.m_isAnimationLocked = false;
						m_animDialog = string.Empty;
						m_animSentence = 0;
						G.Game.StartDialog(_animDialog, _animSentence);
					}
				}
			}
		}
		__24();

		// Stage 2 message: the action animation is playing and the command fires at a trigger
		// frame; -2 uses the animation's own trigger frame, -1 waits for the clip to end, any
		// other value is a frame index.
		if (_581 != null && _581.m_stage == 2 && G.Game.GetCurrentScene() != null)
		{
			bool flagEnd = false;
			switch (_581.m_triggerFrame)
			{
				case -2:
					if (_581.m_anim.m_triggerFrame == -1)
					{
						if (prevIndexFrame >= dir.GetFrameCount() && outFrameForBegin)
						{
							flagEnd = true;
						}

					}
					else
					{
						if (prevIndexFrame >= _581.m_anim.m_triggerFrame)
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
					if (prevIndexFrame >= ((Message)_581).m_triggerFrame)
					{
						flagEnd = true;
					}
					break;
			}
			if (flagEnd)
			{
				Scene scene = G.Game.GetCurrentScene();

				int m_cmd = _581.m_command;
				SceneObj m_sceneObj = _581.m_sceneObj;
				SubObj m_subObj = _581.m_subObj;
				Obj m_objA = _581.m_objA;
				Obj m_objB = _581.m_objB;
				bool m_twice = _581.m_twice;
				SceneLabel m_label = _581.m_label;
				SceneDoor m_door = _581.m_door;
				string m_post = _581.m_post;
				string m_filename = _581.m_dialogUid;
				int m_sentence = _581.m_sentenceId;
				Goal m_goalA = _581.m_goal;
				int m_goalNextFrame = _581.m_goalStateIndex;

				// Fields are copied and the message cleared before dispatch, since the handlers
				// may start a new message on this object.
				_581 = null;

				switch (m_cmd)
				{
					case (int)CMD.TOUCH:
						G.Game.FireTouchEvent(m_sceneObj._397, m_subObj);
						break;
					case (int)CMD.USE:
						G.Game.FireUseEvent(m_sceneObj._397, m_subObj);
						break;
					case (int)CMD.GIVE:
						G.Game.FireGiveEvent(m_objA, m_objB, m_subObj, m_twice);
						break;
					case (int)CMD.USE_ON:
						scene.FireLabelUseEvent(m_objA, m_label);
						break;
					case (int)CMD.SAY:
						scene.FireLabelEvent(m_label);
						break;
					case (int)CMD.EXIT:
						scene.FireDoorEvent(m_door);
						break;
					case (int)CMD.LOOK:
						scene.FirePostEvent(m_sceneObj._397, m_post);
						break;
					case (int)CMD.TALK:
						{
							if (m_goalA != null && m_goalA.StateIndex == m_goalNextFrame)
							{
								m_goalA.Next();
							}
							if (m_filename != string.Empty)
							{
								G.Game.StartDialog(m_filename, m_sentence);
							}
						}
						break;
				}
			}
		}

		// A trail frame is kept every _380 seconds; the list is trimmed to _381 entries, newest
		// first.
		if (_397._379 && (G.Game.m_time - _560) > _397._380)
		{
			Frame frame = __299();
			if (frame != null)
			{
				_558.Insert(0, frame);

				Rectangle r = _557;
				// Trail rectangles are stored in tenth-pixel units with the scroll at capture time
				// added, so they stay fixed in the world when drawn.
				r.x += _529.m_scroll * 10;
				_559.Insert(0, r);
				if (_558.Count > _397._381)
				{
					_558.RemoveRange( _397._381, _558.Count - _397._381 );
					_559.RemoveRange( _397._381, _559.Count - _397._381 );
				}

				_560 = G.Game.m_time;
			}
		}
	}

	public void __316()
	{
		// While the turn-in-place sequence runs (_582 != -1), no movement happens, so the object
		// pivots before walking.
		if (_582 != -1) return;

		Sheet sheet = _536[_551];

		float speedX = 0.0f;
		float speedY = 0.0f;

		__307(out speedX, out speedY);

		_68 = __308((int)__288());

		int px1 = sheet._601._431;
		int py1 = sheet._601._432;

		int _lastX16000 = _588;
		int _lastY16000 = _589;

		float radianDegree = _593;

		// NOTE: 무조건 radian에서 상대적인 speedX와 speedY 성분을 강제로 만들고 있다.
		float fSin = Mathf.Abs(Mathf.Sin(radianDegree));
		float fCos = Mathf.Abs(Mathf.Cos(radianDegree));
		float fTot = fSin + fCos;
		// A zero sum would divide by zero; both rates fall back to 0 and the object makes no
		// progress this tick.
		bool approximately = Mathf.Approximately(fTot, 0.0f);

		float fRateSpeedX = approximately ? 0.0f : fSin / fTot;
		float fRateSpeedY = approximately ? 0.0f : fCos / fTot;

		float speedMutiplyResult = (speedX * fRateSpeedX + speedY * fRateSpeedY);

		float fScaledSpeed = speedMutiplyResult * _68;
		// Step length in 1/1000 units for this frame: speed times depth scale times frame time,
		// e.g. speed 60, scale 0.5, dt 0.02 gives 600.
		int speedPower8 = (int)(fScaledSpeed * G.Game.m_deltaTime * 1000.0f);
		// NOTE: radianDegree가 0,90,180,270도 일 때, Mathf.Sin과 Mathf.Cos 이 계산은 같은 결과를 리턴하지 못해, 16000 값을 초과하여
		// _lastX와 _lastY엔 16000이 고정으로 남아, 어디서 막혔는지 문제 파악이 어려웠었다!
		// (단, 정확히 0, 90, 180, 270도는 잘 되었나, 그 근처 (예: 0.00001245) 각도 일 때 안되었다!
		// 실수의 정밀도 때문인데,
		// HACK: 꺼림칙하기 때문에 일단 방어 코드를 넣어둔다!
		if (speedPower8 >= 16000 - 1)
		{
			speedPower8 = 16000 - 2;
		}
		// The path is advanced before the position is stepped, so 'finish' reflects the waypoint
		// being reached within this step's length.
		bool finish = sheet._601.__243(_588, _589, speedPower8);

		_588 += (int)( Mathf.Sin( radianDegree ) * speedPower8 );
		_589 += (int)( Mathf.Cos( radianDegree ) * speedPower8 );

		// On reaching a waypoint, snap to it exactly and re-aim at the next one so float drift
		// does not pile up across segments.
		if (finish)
		{
			_588 = px1;
			_589 = py1;
			_590 = _588 / 16000;
			_591 = _589 / 16000;

			_593 = G.GetAngle( _588, _589, sheet._601._431, sheet._601._432 );
			if (_593 == -1.0f)
			{
				_593 = 0.0f;
			}
		}

		// Arrival at the last node is detected only when the previous position already equals the
		// final target, so END fires one tick after the snap, never mid-segment.
		if (sheet._601._430 == sheet._601._429 &&
			_lastX16000 == sheet._601._431 && _lastY16000 == sheet._601._432)
		{
			_588 = sheet._601._431;
			_589 = sheet._601._432;
			_590 = _588 / 16000;
			_591 = _589 / 16000;

			// HACK: 최종 위치가 Scene의 벽 너머일 수 있으니 좌표값을 보정해준다!
			_588 = G.CentreInCell(_588);
			_589 = G.CentreInCell(_589);
			Stop();

			Scene scene = G.Game.GetCurrentScene();
			scene.FireEvent(7, _397._1, "END", false, false, null);
		}
		else
		{
			SceneCell cell = __300( __287(), __288() );
			if (cell != null && cell._502 != string.Empty &&
				_44 != null && _44.m_name != cell._502)
			{
				__293(cell._502);
			}

			float finalRadian = G.GetAngle( ( G.CentreInCell(_588) ), G.CentreInCell(_589), sheet._601._431, sheet._601._432 );
			if (finalRadian != -1.0f)
			{
				int dir = G.GetDirectionOfAngle( finalRadian );
				if (dir != _41 && _44 != null && !_44.HasDir( dir ))
				{
					dir = G.GetSideOfAngle( finalRadian, _41 );
				}
				if (dir != _41 && _44 != null && _44.HasDir( dir ))
				{
					if (cell == null || cell._503[dir])
					{
						__295(dir);
					}
				}
			}
		}

		// If an area refuses entry (__318 returns false), movement stops and the position rolls
		// back to where this tick began.
		if (!__318())
		{
			__311(false);
			_588 = G.CentreInCell(_lastX16000);
			_589 = G.CentreInCell(_lastY16000);
			_590 = _588 / 16000;
			_591 = _589 / 16000;
			_593 = 0.0f;
			_592 = string.Empty;
		}
	}

	public void __317()
	{
		if (_53 == null || _53[_549] == null || !_550) return;

		SpotPath path = _53[_549];
		if (_397 == null || path._594.Length < 2 || path._7 >= path._594.Length || path._597) return;

		Spot spot1 = path._594[path._7];
		if (path._596 > 0.0f)
		{
			path._595 += G.Game.m_deltaTime;
			if (path._595 < path._596) return;

			path._596 = 0.0f;
		}

		float tickSpeed = spot1._598 * G.Game.m_deltaTime;

		float x1 = _588 / 1000.0f;
		float y1 = _589 / 1000.0f;

		int prevIndexSpot = path._7;
		// The per-tick distance may cross several spots; the loop consumes it spot by spot.
		while (tickSpeed > 0.0f)
		{
			prevIndexSpot++;
			// Past the last spot the object jumps back to the first spot rather than walking
			// there.
			if (prevIndexSpot >= path._594.Length)
			{
				x1 = path._594[0]._297;
				y1 = path._594[0]._298;
				path._7 = 0;
				break;
			}

			Spot spot2 = path._594[prevIndexSpot];
			float finalRadian = G.GetAngle((int)x1, (int)y1, spot2._297, spot2._298);
			float dist = G.Distance((int)x1, (int)y1, spot2._297, spot2._298);

			if (tickSpeed < dist)
			{
				x1 += Mathf.Sin( finalRadian ) * tickSpeed;
				y1 += Mathf.Cos( finalRadian ) * tickSpeed;
				tickSpeed = 0.0f;
			}
			else
			{
				x1 += Mathf.Sin( finalRadian ) * dist;
				y1 += Mathf.Cos( finalRadian ) * dist;
				tickSpeed -= dist;

				path._7++;
				// Spots named other than "SPOT" raise scene event 10; a handler may halt the path
				// through _597.
				if (spot2._290 != "SPOT")
				{
					_529.FireEvent(10, _397._1, spot2._290, false, false, null);
					if (path._597) break;
				}

				// A positive wait value on the reached spot pauses the patrol for that many
				// seconds.
				float speedTimeOverride = path._594[path._7]._107;
				if (speedTimeOverride > 0.0f)
				{
					path._596 = speedTimeOverride;
					path._595 = 0.0f;
					break;
				}
			}
		}

		_588 = (int)(x1 * 1000.0f);
		_589 = (int)(y1 * 1000.0f);
	}

	public bool __318()
	{
		string keyBefore = _592;

		_592 = __303(__287(), __288());
		// Events fire only when the area key changes: 9 on leaving the old area, 8 on entering the
		// new one.
		if (_592 == keyBefore) return true;

		Scene scene = G.Game.GetCurrentScene();
		if (scene == null) return true;

		if (keyBefore != string.Empty)
		{
			scene.FireEvent(9, _397._1, keyBefore, false, false, null);
		}

		bool flagLeft = false;

		if (_592 != string.Empty)
		{
			Variable vLeft = new Variable();
			scene.FireEvent(8, _397._1, _592, false, false, vLeft);
			// The enter handler refuses entry by setting the variable to anything other than "0".
			if (vLeft.m_value != "0")
			{
				flagLeft = true;
			}
		}

		return !flagLeft;
	}

	public void __24()
	{
		if (_397 == null) return;

		Rectangle aniRect;
		Rectangle topRect;

		Frame frame = __299();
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

		int yForWorldPosFromScreenY = __288();
		_561 = yForWorldPosFromScreenY;
		// A fixed depth uses the placed Y for scaling instead of the current position.
		if(_533)
		{
			_561 = _298;
		}

		int screenX = _529.WorldToViewX(__287(), !_535);
		int screenY = _529.WorldToViewY(yForWorldPosFromScreenY);

		_68 = __308((int)_561);
		_408.x = screenX + (int)Mathf.Round((float)( aniRect.x - _397._373 ) * _68);
		_408.y = screenY + (int)Mathf.Round((float)( aniRect.y - _397._374 ) * _68);
		_408.width = (int)Mathf.Round( (aniRect.width * _68) );
		_408.height = (int)Mathf.Round( (aniRect.height * _68) );

		// The draw rectangle is kept in tenth-pixel units to keep sub-pixel placement under
		// scaling.
		_557.x = (int)( screenX * 10.0f + (float)( topRect.x - _397._373 ) * _68 * 10.0f );
		_557.y = (int)( screenY * 10.0f + (float)( topRect.y - _397._374 ) * _68 * 10.0f );
		_557.width = (int)((float)( topRect.width ) * _68 * 10.0f);
		_557.height = (int)((float)( topRect.height ) * _68 * 10.0f);
	}

	public void __319()
	{
		AnimDir animDir = __296();
		if (animDir == null || animDir.GetFrameCount() == 0) return;

		_556++;
		// Playback of a prebuilt random frame sequence; -1 ends it and a new one is built below.
		int nFrameIndex = _555[_556];
		if (nFrameIndex != -1)
		{
			if (nFrameIndex < animDir.GetFrameCount())
			{
				_25 = nFrameIndex;
			}
			else
			{
				_25 = 0;
			}
			return;
		}

		{
			int valN = 0;
			switch (_44.m_profile)
			{
				case PROFILE.ARROGANT:
				case PROFILE.CALM:
				case PROFILE.MODEST:
					valN = G.Random(4, 6);
					break;
				case PROFILE.NEUTRAL:
				case PROFILE.PROUD:
				case PROFILE.SHY:
					valN = G.Random(2, 5);
					break;
				case PROFILE.ANGRY:
				case PROFILE.HYSTERIC:
				case PROFILE.NERVOUS:
					valN = G.Random(1, 3);
					break;
			}

			// The frames are split into three equal groups; fewer than 3 frames leaves the frame
			// unchanged, and the run stays at its end so the next call tries again.
			int splitCnt = animDir.GetFrameCount() / 3;
			if(splitCnt == 0)
			{
				_556--;
				return;
			}
			int idNow = _25 / splitCnt;

			int idSpecial = 0;
			if (idNow == 0)
			{
				switch (_44.m_profile)
				{
					case PROFILE.MODEST:
					case PROFILE.NERVOUS:
					case PROFILE.SHY:
						// Only from the first group does the next run move to group 1 or 2, with
						// odds set by the profile.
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

			_556 = 0;

			// Terminator placed after valN entries; valN is at most 6, within the 7-slot array.
			_555[valN] = -1;

			int m;

			for(int i=0; i<valN; ++i)
			{
				do
				{
					m = idSpecial * splitCnt + G.Random(splitCnt);
					// No frame repeats twice in a row; NEUTRAL also avoids the same position
					// within a group. A group of one frame has no other to pick.
					if(splitCnt > 1 && i > 0 && m == _555[i-1])
					{
						continue;
					}

					if( _44.m_profile == PROFILE.NEUTRAL && splitCnt > 1 &&
						i>0 && _555[i-1] % splitCnt == m % splitCnt)
					{
						continue;
					}

					_555[i] = m;
					break;
				} while (true);
			}

			_25 = (_555[_556] == -1) ? 0 : _555[_556];
		}
	}

	public void __29()
	{
		if (_545 != 1 || _397._384) return;

		if (_397._379)
		{
			for (int i = 0; i < _558.Count; i++)
			{
				// Older trail frames fade linearly, e.g. with _381 = 4 the alphas are 0.75, 0.5,
				// 0.25, 0.
				float transparency = 1.0f - (float)( i + 1 ) / (float)_397._381;

				Frame trFrame = _558[i];
				if (trFrame == null || trFrame.m_sprite == null) continue;

				Rectangle r = _559[i];
				r.x -= _529.m_scroll * 10;
				G.Device.Draw(trFrame, r, transparency);
			}
		}

		Frame frame = __299();
		if (frame != null && frame.m_sprite != null && !_529.IsOffScreen(_557.x / 10, _557.width / 10))
		{
			if ((int)_534 == (int)BLENDMODE.NONE)
			{
				G.Device.Draw(frame, _557, 1.0f);
			}
			else
			{
				G.BlendMaterial.mainTexture = (Texture)frame.m_sprite.m_texture;

				G.Device.SetFineRect(_557);
				G.Device.SetSource(frame.m_source, frame.m_sprite.m_width, frame.m_sprite.m_height, frame.m_isRotated, frame.m_isFlipped);
				G.Device.Render(G.BlendMaterial, 1.0f);
				G.Device.ResetSource();

				G.BlendMaterial.mainTexture = null;
			}
		}
	}

	public void __320()
	{
		if (_563 == -1 || (int)G.Game.m_subtitle == (int)PLAYMODE.PREV || !G.Game.m_isSpeechTextEnabled) return;

		int cnt = 0;
		for (int i = 0; i < _564; i++)
		{
			int index = _563 + i;
			if (_568[index].y == 0) continue;
			cnt++;
		}
		if (cnt == 0) return;

		string[] textArray = new string[cnt];
		Point[] pointArray = new Point[cnt];

		int marginScreen = G.Game.GetFont().m_spaceWidth;
		int marginUp = G.Game.GetFont().m_rowHeight / 2; // marginUp = marginDown 와 같다고 가정하고 변수를 하나만 만듬.

		// NOTE: 대화할 사물의 screenPos를 구하는 부분
		int screenX = 0;
		int screenY = 0;
		if (_397 == null)
		{
			screenX = G.Game.m_viewRect.width / 2;
			screenY = G.Game.m_viewRect.height; // NOTE: 사운드 형태로 출력되는 대사의 스크린Y 값을 찾고 있으므로, height가 기준이다!
		}
		else
		{
			screenX = _529.WorldToScreenX( _569.x );
			screenY = _529.WorldToScreenY( _569.y );
		}
		// Keep the bubble above the bottom margin so text is not cut off the screen.
		if (screenY > G.Game.m_viewRect.height - marginUp) // margin값이 아직 화면아래에 텍스트가 잘리지 않는가?
		{
			screenY = G.Game.m_viewRect.height - marginUp; // 텍스트가 화면밖으로 날아가지 않도록 하드코어딩~
		}

		int worldMinX = _529.m_width;
		int worldMaxX = 0;
		for (int i = 0; i < _564; i++)
		{
			int index = _563 + i;
			if (_568[index].y != 0)
			{
				// 내용 중 가장 화면 밖으로 넘어간 좌측 부분의 값을 얻어옴.
				int worldX = _529.ScreenToWorldX( screenX - _568[index].x / 2 + _567[index].x );
				if (worldX < worldMinX)
				{
					worldMinX = worldX;
				}

				// 내용 중 가장 화면 밖으로 넘어간 우측 부분의 값을 얻어옴.
				worldX = _529.ScreenToWorldX( screenX - _568[index].x / 2 + _567[index].Right() );
				if (worldX > worldMaxX)
				{
					worldMaxX = worldX;
				}
			}
		}

		int screenMinX = _529.WorldToViewX(worldMinX, true);
		int screenMaxX = _529.WorldToViewX(worldMaxX, true);
		// The camera is scrolled once per page so the bubble fits, preferring the left edge.
		if (!_570)
		{
			_570 = true;
			if (screenMinX < 0)
			{
				_529.ScrollToEdge(worldMinX, true);
			}
			else if (screenMaxX > G.Game.m_viewRect.width)
			{
				_529.ScrollToEdge(worldMaxX, false);
			}
		}

		int screenY2 = screenY;
		// NOTE: 천장에 붙어서 위에가 잘리는가?
		if (screenY - _568[_563].y < 0) // marginUp 값만큼 아래로 내려가 있다면?
		{
			screenY2 = screenY - ( screenY - _568[_563].y );	// 아무리 큰 마진이더라도, 윗 쪽만큼은 항상 보여야 한다.
		}

		int diffX = 0;
		int diffX2 = 0;
		for (int i = 0; i < _564; i++)
		{
			int index = _563 + i;
			if (_568[index].y == 0) continue;

			// 겉 틀이 안 잘리나?
			int _x = screenX - _568[index].x / 2 + _567[index].x;
			if (_x < marginScreen)
			{
				_x = marginScreen - _x;
				if (_x > diffX)
				{
					diffX = _x;
				}
			}
			else if (_x + _567[index].width > G.Game.m_viewRect.width - marginScreen)
			{
				_x = _x + _567[index].width - (G.Game.m_viewRect.width - marginScreen);
				if (_x > diffX2)
				{
					diffX2 = _x;
				}
			}
		}

		int j = 0;
		int k = 0;
		for (; j < _564; j++)
		{
			int index = _563 + j;
			if (_568[index].y == 0) continue;

			// 밑 그림자 기준으로 배치.
			int _x = screenX - _568[index].x / 2 + _567[index].x;
			// Shift all lines by the same amount so the bubble stays whole inside the side
			// margins.
			_x += diffX;
			_x -= diffX2;

			int _y = screenY2 - _568[index].y + _567[index].y;

			textArray[k] = _565[index];
			pointArray[k] = new Point(_x, _y);

			k++;
		}

		if (_397 == null)
		{
			G.Game.GetFont().Draw( G.Game.m_textColor, ref textArray, ref pointArray, 1.0f );
		}
		else
		{
			G.Game.GetFont().Draw( _397._385, ref textArray, ref pointArray, 1.0f );
		}
	}
}
