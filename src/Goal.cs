using System;
using UnityEngine;

public class Goal
{
	public string _290;

	public GoalState[] States;

	public bool Locked;

	public int _292;

	public void Init()
	{
		_292 = -1;
	}

	public void Reset()
	{
		_292 = -1;
	}

	public int Count()
	{
		return States.Length;
	}

	public string GetStateName()
	{
		// Returns empty while the goal is not running (-1) or the index is out of range.
		if (_292 < 0 || _292 >= Count())
		{
			return string.Empty;
		}
		return States[_292].Name;
	}

	public int __188(string name)
	{
		int index = 0;
		while (index < States.Length)
		{
			if (G.Compare(States[index].Name, name) != 0)
			{
				index++;
				continue;
			}
			return index;
		}
		return -1;
	}

	/// <summary>
	/// Entering a state notifies the scene first, then runs the state's enter script. An empty name
	/// starts at state 0, and an unknown name leaves the goal unchanged but the scene has already
	/// been notified.
	/// </summary>
	public void __189(string state = "")
	{
		if (Locked)
		{
			return;
		}
		OnChanged();
		int index = 0;
		if (state != string.Empty)
		{
			index = __188(state);
			if (index == -1)
			{
				return;
			}
		}
		_292 = index;
		States[_292].EnterScript.__323();
	}

	public void Stop()
	{
		if (_292 != -1 && !Locked)
		{
			_292 = -1;
			OnChanged();
		}
	}

	/// <summary>
	/// The goal is locked while the exit script runs, so any __189, Stop, __192 or SetState it calls
	/// is ignored. Index -1 ends the goal without running an enter script.
	/// </summary>
	public void SetState(int index)
	{
		// Only a running goal can change state; the index must lie in -1..Count()-1.
		if (_292 != -1 && !Locked && index >= -1 && index < Count())
		{
			OnChanged();
			Locked = true;
			States[_292]._39.__323();
			Locked = false;
			_292 = index;
			if (_292 != -1)
			{
				States[_292].EnterScript.__323();
			}
		}
	}

	public void __192()
	{
		if (_292 != -1 && !Locked)
		{
			// Advancing past the last state ends the goal, setting _292 to -1.
			if (_292 + 1 >= Count())
			{
				SetState(-1);
			}
			else
			{
				SetState(_292 + 1);
			}
		}
	}

	public void __193()
	{
		// Only goes back from index 1 or higher; at state 0 it does nothing, and it never ends the
		// goal.
		if (_292 > 0 && !Locked)
		{
			SetState(_292 - 1);
		}
	}

	public void OnChanged()
	{
		Scene scene = G._130.__165();
		if (scene != null)
		{
			scene.__194(this);
		}
	}
}
public class GoalState
{
	public string Name;

	public Script EnterScript;

	public Script _39;
}

public class GraphicsDevice
{
	public Mesh Quad;

	public Vector3[] Vertices;

	public Vector2[] DefaultUvs;

	public Vector2[] FrameUvs;

	public int[] Triangles;

	public Matrix4x4 World;

	public GraphicsDevice()
	{
		// The quad's corners run clockwise from the top-left with y going down, so a rectangle's
		// origin is its top-left corner. DefaultUvs put v = 1 at the top to match.
		Vertices = new Vector3[4];
		Vertices[0].x = 0f;
		Vertices[0].y = 0f;
		Vertices[0].z = 0f;
		Vertices[1].x = 1f;
		Vertices[1].y = 0f;
		Vertices[1].z = 0f;
		Vertices[2].x = 1f;
		Vertices[2].y = -1f;
		Vertices[2].z = 0f;
		Vertices[3].x = 0f;
		Vertices[3].y = -1f;
		Vertices[3].z = 0f;
		DefaultUvs = new Vector2[4];
		DefaultUvs[0].x = 0f;
		DefaultUvs[0].y = 1f;
		DefaultUvs[1].x = 1f;
		DefaultUvs[1].y = 1f;
		DefaultUvs[2].x = 1f;
		DefaultUvs[2].y = 0f;
		DefaultUvs[3].x = 0f;
		DefaultUvs[3].y = 0f;
		FrameUvs = new Vector2[4];
		Triangles = new int[6] { 0, 1, 2, 2, 3, 0 };
		Quad = new Mesh();
		Quad.vertices = Vertices;
		Quad.uv = DefaultUvs;
		Quad.triangles = Triangles;
		Quad.RecalculateNormals();
		Quad.RecalculateBounds();
	}

	public void SetFullTransform()
	{
		// Maps the unit quad, which spans 0..1 in x and 0..-1 in y, onto -1..1 in both axes with
		// its top-left at (-1, 1).
		World.SetTRS(new Vector3(-1f, 1f, 0f), Quaternion.identity, new Vector3(2f, 2f, 1f));
	}

	public void SetScreenRect(Rectangle rc)
	{
		// The width is scaled by G._86 so that x fills the horizontal extent of -G._86..G._86;
		// both sizes double because the target range is 2 units wide.
		float scaleX = (float)rc.width / (float)G._85.width * G._86 * 2f;
		float scaleY = (float)rc.height / (float)G._85.height * 2f;
		Vector3 vector = new Vector3(rc.x, rc.y, 0f);
		vector = Camera.main.ScreenToWorldPoint(vector);
		// The y is negated because rect y counts downward while world y counts upward.
		World.SetTRS(new Vector3(vector.x, 0f - vector.y, 0f), Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
	}

	public void SetRect(Rectangle rc)
	{
		float scaleX = (float)rc.width / (float)G._130._171.width * G._86 * 2f;
		float scaleY = (float)rc.height / (float)G._130._171.height * 2f;
		Vector3 position;
		// Converts a pixel x in G._130._171 to -1..1 and then scales it by G._86. For example,
		// with width 800, x = 400 gives 0 and x = 0 gives -G._86.
		position.x = (float)rc.x / (float)G._130._171.width * 2f - 1f;
		position.x *= G._86;
		position.y = (float)(-rc.y) / (float)G._130._171.height * 2f + 1f;
		position.z = 0f;
		World.SetTRS(position, Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
	}

	public void SetFineRect(Rectangle rc)
	{
		// Same mapping as SetRect, but rect values are in tenths of a pixel, so 4000 here equals
		// 400 in SetRect.
		float scaleX = (float)rc.width / 10f / (float)G._130._171.width * G._86 * 2f;
		float scaleY = (float)rc.height / 10f / (float)G._130._171.height * 2f;
		Vector3 position;
		position.x = (float)rc.x / 10f / (float)G._130._171.width * 2f - 1f;
		position.x *= G._86;
		position.y = (float)(-rc.y) / 10f / (float)G._130._171.height * 2f + 1f;
		position.z = 0f;
		World.SetTRS(position, Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
	}

	public void SetSource(Rectangle rc, int width, int height, bool rotated = false, bool flipped = false)
	{
		float left = (float)rc.x / (float)width;
		// V is flipped because texture v grows upward while rect y grows downward.
		float top = 1f - (float)rc.y / (float)height;
		float right = (float)rc.__236() / (float)width;
		float bottom = 1f - (float)rc.__237() / (float)height;
		// Rotated and flipped frames only change which UV corner each vertex gets; the quad
		// geometry stays the same.
		if (rotated)
		{
			if (flipped)
			{
				FrameUvs[0].Set(right, bottom);
				FrameUvs[1].Set(right, top);
				FrameUvs[2].Set(left, top);
				FrameUvs[3].Set(left, bottom);
			}
			else
			{
				FrameUvs[0].Set(right, top);
				FrameUvs[1].Set(right, bottom);
				FrameUvs[2].Set(left, bottom);
				FrameUvs[3].Set(left, top);
			}
		}
		else if (flipped)
		{
			FrameUvs[0].Set(right, top);
			FrameUvs[1].Set(left, top);
			FrameUvs[2].Set(left, bottom);
			FrameUvs[3].Set(right, bottom);
		}
		else
		{
			FrameUvs[0].Set(left, top);
			FrameUvs[1].Set(right, top);
			FrameUvs[2].Set(right, bottom);
			FrameUvs[3].Set(left, bottom);
		}
		// FrameUvs is shared and is overwritten by every call, so callers must call ResetSource
		// after drawing, as __204(Frame) does.
		Quad.uv = FrameUvs;
	}

	public void ResetSource()
	{
		Quad.uv = DefaultUvs;
	}

	public void __202()
	{
		SetScreenRect(G._87);
		RenderTexture texture = G.__105(G._130._136);
		G.__102();
		G._126.mainTexture = texture;
		Render(G._126);
		G._126.mainTexture = null;
		G.__101(texture);
		// Pillarbox bars: any odd leftover pixel goes to the right bar. For example, a border of 5
		// gives bars of 2 on the left and 3 on the right.
		if (G._87.x > 0)
		{
			int border = G._85.width - G._87.width;
			int leftWidth = border / 2;
			int rightWidth = border / 2 + border % 2;
			SetScreenRect(new Rectangle(0, 0, leftWidth, G._85.height));
			Render(G._124);
			SetScreenRect(new Rectangle(G._85.width - rightWidth, 0, rightWidth, G._85.height));
			Render(G._124);
		}
		// Letterbox bands are drawn only when G._86 does not exceed G._130._170.
		if (G._86 > G._130._170)
		{
			return;
		}
		switch (G._130._164)
		{
		case RATIOMODE.BOTH:
		{
			int bandHeight = (G._85.height - G._87.height) / 2;
			SetScreenRect(new Rectangle(0, 0, G._85.width, bandHeight));
			Render(G._124);
			SetScreenRect(new Rectangle(0, G._85.height - bandHeight, G._85.width, bandHeight));
			Render(G._124);
			break;
		}
		case RATIOMODE.TOP:
		{
			int bandHeight = G._85.height - G._87.height;
			SetScreenRect(new Rectangle(0, 0, G._85.width, bandHeight));
			Render(G._124);
			break;
		}
		case RATIOMODE.BOTTOM:
		{
			int bandHeight = G._85.height - G._87.height;
			SetScreenRect(new Rectangle(0, G._85.height - bandHeight, G._85.width, bandHeight));
			Render(G._124);
			break;
		}
		}
	}

	public void DrawFull(Texture texture)
	{
		SetRect(G._130._171);
		G._127.mainTexture = texture;
		Render(G._127);
		G._127.mainTexture = null;
	}

	public void DrawFull(Texture texture, Effect fx)
	{
		SetRect(G._130._171);
		fx.__55(texture, G._130._171, flipY: false);
	}

	public void DrawFull(Material material)
	{
		SetRect(G._130._171);
		Render(material);
	}

	public void __204(Material material, Rectangle rc, float opacity = 1f)
	{
		SetRect(rc);
		Render(material, opacity);
	}

	public void __204(Texture2D texture, Effect fx, Rectangle rc)
	{
		SetRect(rc);
		fx.__55(texture, rc, flipY: true);
	}

	public void __204(Frame frame, Rectangle rc, float opacity = 1f)
	{
		SetFineRect(rc);
		SetSource(frame.m_source, frame.m_sprite._626, frame.m_sprite._627, frame._411, frame._412);
		Render(frame.m_sprite._11, opacity);
		ResetSource();
	}

	public void __204(BackgroundSprite sprite, Rectangle rc, Effect fx)
	{
		if (sprite._464 == 0)
		{
			if (fx == null)
			{
				__204(sprite._391[0]._11, rc, 1f);
			}
			else
			{
				__204(sprite._391[0]._12, fx, rc);
			}
			return;
		}
		// Tile size is 1024 source pixels scaled by rc size over the sprite size (_16, _17).
		// Integer division can truncate, so tiles may leave small gaps.
		int tileWidth = 1024 * rc.width;
		int tileHeight = 1024 * rc.height;
		tileWidth /= sprite._16;
		tileHeight /= sprite._17;
		for (int i = 0; i < sprite._464; i++)
		{
			for (int j = 0; j < sprite._463; j++)
			{
				int index = i * sprite._463 + j;
				Rectangle rect = new Rectangle(rc.x + j * tileWidth, rc.y + i * tileHeight, tileWidth, tileHeight);
				SetRect(rect);
				if (fx == null)
				{
					Render(sprite._391[index]._11, 1f);
				}
				else
				{
					fx.__55(sprite._391[index]._12, rect, flipY: true);
				}
			}
		}
	}

	public void Render(Material material, float opacity = 1f)
	{
		if (!(material != null))
		{
			return;
		}
		// The tint is set only for non-opaque draws and is reset to opaque white afterwards, so a
		// shared material never keeps a faded colour. When G._130._190 is true only alpha is
		// tinted; otherwise RGB is multiplied too, as premultiplied alpha needs.
		if (opacity != 1f)
		{
			if (G._130._190)
			{
				material.color = new Color(1f, 1f, 1f, opacity);
			}
			else
			{
				material.color = new Color(opacity, opacity, opacity, opacity);
			}
		}
		for (int i = 0; i < material.passCount; i++)
		{
			if (material.SetPass(i))
			{
				Graphics.DrawMeshNow(Quad, World);
			}
		}
		if (opacity != 1f)
		{
			material.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	public void RenderPass(Material material, int pass, float opacity = 1f)
	{
		if (!(material != null))
		{
			return;
		}
		if (opacity != 1f)
		{
			if (G._130._190)
			{
				material.color = new Color(1f, 1f, 1f, opacity);
			}
			else
			{
				material.color = new Color(opacity, opacity, opacity, opacity);
			}
		}
		if (material.SetPass(pass))
		{
			Graphics.DrawMeshNow(Quad, World);
		}
		if (opacity != 1f)
		{
			material.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	public void __206(Mesh mesh, Material material)
	{
		for (int i = 0; i < material.passCount; i++)
		{
			if (material.SetPass(i))
			{
				Graphics.DrawMeshNow(mesh, Matrix4x4.identity);
			}
		}
	}

	public void __207(int ax, int ay, int bx, int by, Color color, int size = 1)
	{
		// A zero-length line returns early; otherwise the step would be 1/0.
		if (ax == bx && ay == by)
		{
			return;
		}
		G._124.color = color;
		Rectangle rect = new Rectangle(0, 0, size, size);
		Vector2 a = new Vector2(ax, ay);
		Vector2 b = new Vector2(bx, by);
		Vector2 vector = new Vector2(ax, ay);
		// The step is one over the line length, so roughly one square is drawn per pixel along the
		// line. The loop ends only once the truncated position lands exactly on b.
		float step = 1f / Mathf.Sqrt(Mathf.Pow(bx - ax, 2f) + Mathf.Pow(by - ay, 2f));
		float t = 0f;
		while ((int)vector.x != bx || (int)vector.y != by)
		{
			vector = Vector2.Lerp(a, b, t);
			t += step;
			rect.x = (int)vector.x;
			rect.y = (int)vector.y;
			__204(G._124, rect);
		}
	}
}

public class InputManager
{
	public int SceneX;

	public int SceneY;

	public int ScreenX;

	public int ScreenY;

	public bool IsDown;

	public float DownTime;

	public float LastScrollTime;

	public float m_isSecondDownTime;

	public bool m_isRightDown;

	public float m_isRightDownTime;

	public void __28()
	{
		bool isTouchDown = false;
		bool isTouchMove = false;
		bool isTouchSecond = false;
		bool isClick = false;
		bool onAlt = false;
		bool isSkip = false;
		bool isMoved = false;
		// Switches between mouse and touch input: a mouse button press leaves touch mode and any
		// touch enters it. This happens only when G._76 == G._77.
		if (G._76 == G._77)
		{
			if (G._78)
			{
				if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
				{
					G._78 = false;
				}
			}
			else if (Input.touchCount > 0)
			{
				G._78 = true;
			}
		}
		if (!G._78)
		{
			bool leftDown = Input.GetMouseButton(0);
			if (IsDown)
			{
				// The release is held back for 0.1 s after the press, so a very short click still
				// counts as down for a few frames.
				if (!leftDown && G._130._24 - DownTime > 0.1f)
				{
					IsDown = false;
					DownTime = 0f;
				}
			}
			else if (leftDown)
			{
				IsDown = true;
				DownTime = G._130._24;
				isClick = true;
			}
			if (G._130._191 && G._130._229.__23() && G._130._229._40 != null && (Input.GetKey(KeyCode.Z) || Input.GetKeyDown(KeyCode.X)))
			{
				isSkip = true;
			}
		}
		else
		{
			// Four or more fingers call G._130.__144 and skip all other input for this frame.
			if (Input.touchCount >= 4)
			{
				G._130.__144(escapeKey: false);
				return;
			}
			if (G._130._191 && G._130._229.__23() && G._130._229._40 != null && Input.touchCount == 3)
			{
				isSkip = true;
			}
			if (Input.touchCount > 1)
			{
				// The second-finger event fires only once per multi-touch; it re-arms when the
				// count drops back to one.
				if (m_isSecondDownTime == 0f)
				{
					isTouchSecond = true;
					m_isSecondDownTime = G._130._24;
				}
			}
			else
			{
				m_isSecondDownTime = 0f;
			}
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				switch (touch.phase)
				{
				case TouchPhase.Ended:
					isClick = true;
					IsDown = false;
					DownTime = 0f;
					break;
				case TouchPhase.Began:
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					if (touch.phase == TouchPhase.Began)
					{
						isTouchDown = true;
					}
					else if (touch.phase == TouchPhase.Moved)
					{
						isTouchMove = true;
					}
					if (!IsDown)
					{
						IsDown = true;
						DownTime = G._130._24;
					}
					break;
				default:
					IsDown = false;
					DownTime = 0f;
					break;
				}
			}
			else
			{
				IsDown = false;
				DownTime = 0f;
			}
		}
		if (!G._78)
		{
			bool rightDown = Input.GetMouseButton(1);
			if (m_isRightDown)
			{
				if (!rightDown && G._130._24 - m_isRightDownTime > 0.1f)
				{
					m_isRightDown = false;
					m_isRightDownTime = 0f;
				}
			}
			else if (rightDown)
			{
				m_isRightDown = true;
				m_isRightDownTime = G._130._24;
				onAlt = true;
			}
		}
		Scene scene = G._130.__165();
		if (!G._78)
		{
			// Converts mouse pixels into the letterboxed game area and then into G._130._171
			// units. Screen y is flipped because Unity's mouse origin is the bottom-left.
			ScreenX = (int)((Input.mousePosition.x / (float)G._87.width - (float)G._87.x / (float)G._87.width) * (float)G._130._171.width);
			switch (G._130._164)
			{
			case RATIOMODE.BOTH:
				ScreenY = G._130._171.height - (int)((Input.mousePosition.y / (float)G._87.height - (float)G._87.y / (float)G._87.height) * (float)G._130._171.height);
				break;
			case RATIOMODE.TOP:
				ScreenY = G._130._171.height - (int)(Input.mousePosition.y / (float)G._87.height * (float)G._130._171.height);
				break;
			case RATIOMODE.BOTTOM:
				ScreenY = G._130._171.height - (int)((Input.mousePosition.y / (float)G._87.height - (float)(G._85.height - G._87.height) / (float)G._87.height) * (float)G._130._171.height);
				break;
			default:
				ScreenY = G._130._171.height - (int)(Input.mousePosition.y / (float)G._85.height * (float)G._130._171.height);
				break;
			}
			if (scene == null)
			{
				SceneX = ScreenX;
				SceneY = ScreenY;
			}
			else
			{
				int sceneX = scene.__258(scene.__266(ScreenX), true);
				int sceneY = scene.__259(scene.__267(ScreenY));
				if (sceneX != SceneX || sceneY != SceneY)
				{
					isMoved = true;
				}
				SceneX = sceneX;
				SceneY = sceneY;
			}
		}
		else if (Input.touchCount > 0)
		{
			Vector2 position = Input.GetTouch(0).position;
			ScreenX = (int)((position.x - (float)G._87.x) / (float)G._87.width * (float)G._130._171.width);
			ScreenY = G._130._171.height - (int)((position.y - (float)G._87.y) / (float)G._87.height * (float)G._130._171.height);
			if (scene == null)
			{
				SceneX = ScreenX;
				SceneY = ScreenY;
			}
			else
			{
				SceneX = scene.__258(scene.__266(ScreenX), true);
				SceneY = scene.__259(scene.__267(ScreenY));
			}
		}
		else
		{
			// With no touch the cursor is parked far off-screen, so no hit test matches.
			ScreenX = -65535;
			ScreenY = -65535;
			SceneX = ScreenX;
			SceneY = ScreenY;
		}
		G._130._142 = ScreenX;
		G._130._143 = ScreenY;
		G._130._140 = SceneX;
		G._130._141 = SceneY;
		// The cursor rectangle is centred on the pointer. The held inventory item (_247) follows
		// it.
		G._130._144.Set(ScreenX - G._130._173 / 2, ScreenY - G._130._174 / 2, G._130._173, G._130._174);
		if (G._130._247 != null)
		{
			G._130._247._389.Set(ScreenX - G._130._173 / 2, ScreenY - G._130._174 / 2, G._130._173, G._130._174);
			if (G._130._247._390 != null)
			{
				G._130._247._390.Set(ScreenX - G._130._173 / 2, ScreenY - G._130._174 / 2, G._130._173, G._130._174);
			}
		}
		// The primary click takes priority; the alternate action runs only when there was no click
		// in the same frame.
		if (isClick || isTouchDown || isTouchMove || isTouchSecond)
		{
			OnClick(isTouchDown, isTouchMove, isTouchSecond);
		}
		else if (onAlt)
		{
			OnAltAction();
		}
		if (isSkip)
		{
			G._130._229._40.__314();
			G._130._229._346 = -1;
		}
		if (isClick)
		{
			if (G._130._288)
			{
				Player player = G._130.__166();
				if (player != null)
				{
					player.__232();
				}
			}
		}
		else if (isTouchDown || isMoved)
		{
			Router router = G._130.__167();
			if (router != null && scene != null)
			{
				Point point = new Point(SceneX, SceneY);
				scene.__263(ref point);
				Player player = G._130.__166();
				SceneObj sceneObj = player._422;
				SceneCell sceneCell = sceneObj.__304(point.x, point.y);
				if (sceneCell != null && router.__242(sceneObj._588, sceneObj._589, sceneObj._590, sceneObj._591, sceneCell.__287(), sceneCell.__288()) == 1)
				{
				}
			}
		}
	}

	private void OnClick(bool isTouchDown, bool isTouchMove, bool isTouchSecond)
	{
		bool isTouch = isTouchDown || isTouchMove || isTouchSecond;
		if (G._130._107)
		{
			return;
		}
		if (G._130._230.__23())
		{
			if (!isTouch && !G._130.__146() && G._130._230._9._6)
			{
				G._130._230.__26();
			}
			return;
		}
		if (G._130._228.__23())
		{
			if (!isTouch)
			{
				G._130._228.__210(ScreenX, ScreenY);
			}
			return;
		}
		if (G._130._229.__23())
		{
			if (!isTouch)
			{
				G._130._229.__210(ScreenX, ScreenY);
			}
			return;
		}
		Scene scene = G._130.__165();
		if (scene == null)
		{
			return;
		}
		Player player = G._130.__166();
		if (player == null || player._422 == null)
		{
			return;
		}
		if (!isTouch && !scene.__233())
		{
			player.__233();
		}
		if (!G._130.__145())
		{
			return;
		}
		if (isTouchSecond)
		{
			if (G._130._247 != null)
			{
				G._130._285 = !G._130._285;
			}
			return;
		}
		if (!G._130._252 && ScreenY < G._130._174 && G._130._175[G._130._175.Length - 1].__239(ScreenX, ScreenY))
		{
			if (!isTouch)
			{
				G._130._285 = !G._130._285;
			}
			else if (isTouchMove && G._130._247 != null)
			{
				G._130._285 = false;
			}
			return;
		}
		// When dragging over the inventory strip by touch, scrolling is throttled to once per 0.5
		// s.
		if (G._78 && isTouchMove && G._130._247 != null && ScreenY > G._130._171.height - G._130._174 && G._130._285 && G._130._24 - LastScrollTime > 0.5f)
		{
			if (G._130._175[0].__239(ScreenX, ScreenY))
			{
				player._347--;
				player.__230();
				LastScrollTime = G._130._24;
				return;
			}
			if (G._130._175[G._130._176 + 1].__239(ScreenX, ScreenY))
			{
				player._347++;
				player.__230();
				LastScrollTime = G._130._24;
				return;
			}
		}
		// Touch moves never trigger scene interaction below.
		if (isTouchMove)
		{
			return;
		}
		if (ScreenY > G._130._171.height - G._130._174 && G._130._285)
		{
			Obj obj = player.__231(ScreenX, ScreenY);
			if (obj != null)
			{
				if (G._130._247 == null)
				{
					G._130._247 = obj;
					G._130._247._389.Set(0, 0, 0, 0);
					if (G._130._247._390 != null)
					{
						G._130._247._390.Set(0, 0, 0, 0);
					}
				}
				else if (!isTouch && obj != G._130._247)
				{
					G._130._285 = false;
					CallUseEvent(player, G._130._247, obj, null, null, twice: true, null);
				}
				return;
			}
			if (isTouchDown)
			{
				return;
			}
			Player otherPlayer = G._130.__179(ScreenX, ScreenY);
			if (otherPlayer != null)
			{
				if (G._130._247 == null)
				{
					G._130.__170(otherPlayer._1);
				}
				else if (otherPlayer._397 != null)
				{
					CallUseEvent(player, G._130._247, otherPlayer._397, null, null, twice: false, null);
				}
				return;
			}
			if (G._130._175[G._130._175.Length - 2].__239(ScreenX, ScreenY))
			{
				G._130._247 = null;
				G._130._285 = false;
				G._130._228.__1(1, exitPop: false, G._130._251, exitMenu: false);
				return;
			}
			if (G._130._175[0].__239(ScreenX, ScreenY))
			{
				if (G._78)
				{
					G._130._247 = null;
				}
				player._347--;
				player.__230();
				return;
			}
			if (G._130._175[G._130._176 + 1].__239(ScreenX, ScreenY))
			{
				if (G._78)
				{
					G._130._247 = null;
				}
				player._347++;
				player.__230();
				return;
			}
			if (G._78)
			{
				for (int i = 0; i < G._130._176; i++)
				{
					if (G._130._175[i + 1].__239(ScreenX, ScreenY))
					{
						G._130._247 = null;
						break;
					}
				}
			}
		}
		else
		{
			if (isTouchDown)
			{
				return;
			}
			G._130._285 = false;
			// Tagged labels are checked first, then objects, then untagged labels, then doors, and
			// finally a plain walk.
			SceneLabel sceneLabel = scene.__256(SceneX, SceneY, true);
			SceneObj sceneObj = null;
			SubObj subObj = null;
			if (sceneLabel == null)
			{
				sceneObj = scene.__254(SceneX, SceneY, G._130._247 == null);
				if (sceneObj != null)
				{
					subObj = scene.__255(sceneObj, SceneX, SceneY);
					if (sceneObj == player._422)
					{
						if (G._130._247 != null)
						{
							CallUseEvent(player, G._130._247, sceneObj._397, sceneObj, subObj, twice: false, null);
							return;
						}
					}
					else
					{
						if (G._130._247 == null)
						{
							// A null cell means no approach spot applies, so the action runs in
							// place. Otherwise the player walks to the cell and a message runs the
							// action on arrival.
							SceneCell sceneCell = player._422.__305(sceneObj._397);
							if (sceneCell == null)
							{
								player._422.__311(false);
								G._130.__180(sceneObj._397, subObj);
							}
							else
							{
								Message message = new Message();
								message._55 = 1;
								message._366 = player;
								message._422 = sceneObj;
								message.m_subObj = subObj;
								// The arrival direction and animation apply only when the cell has
								// no condition (_508 == 0) or its condition holds.
								if (sceneCell._508 == 0 || G._130.__177(sceneCell._508))
								{
									message._44 = player._397.__218(sceneCell._509);
									message._367 = sceneCell._510;
								}
								message._368 = -2;
								message._292 = 1;
								player._422.__310(sceneCell.__287(), sceneCell.__288(), message, ignoreLock: true);
							}
						}
						else
						{
							CallUseEvent(player, G._130._247, sceneObj._397, sceneObj, subObj, twice: false, null);
						}
						return;
					}
				}
			}
			if (sceneLabel == null)
			{
				sceneLabel = scene.__256(SceneX, SceneY, tag: false);
			}
			if (sceneLabel != null)
			{
				if (G._130._247 == null)
				{
					SceneCell labelCell = player._422.__305(sceneLabel);
					if (labelCell == null)
					{
						player._422.__311(false);
						scene.__276(sceneLabel);
					}
					else
					{
						Message labelMessage = new Message();
						labelMessage._366 = player;
						labelMessage._55 = 5;
						labelMessage.m_label = sceneLabel;
						if (labelCell._512 == 0 || G._130.__177(labelCell._512))
						{
							labelMessage._44 = player._397.__218(labelCell._513);
							labelMessage._367 = labelCell._514;
						}
						labelMessage._368 = -2;
						labelMessage._292 = 1;
						player._422.__310(labelCell.__287(), labelCell.__288(), labelMessage, ignoreLock: true);
					}
				}
				else
				{
					CallUseEvent(player, G._130._247, null, null, null, twice: false, sceneLabel);
				}
			}
			else if (G._130._247 != null)
			{
				G._130._247 = null;
			}
			else
			{
				SceneDoor sceneDoor = scene.__257(SceneX, SceneY);
				if (sceneDoor != null)
				{
					SceneCell doorCell = player._422.__305(sceneDoor);
					if (doorCell == null)
					{
						player._422.__311(false);
						scene.__278(sceneDoor);
					}
					else
					{
						Message doorMessage = new Message();
						doorMessage._366 = player;
						doorMessage._55 = 6;
						doorMessage.m_door = sceneDoor;
						if (doorCell._516 == 0 || G._130.__177(doorCell._516))
						{
							doorMessage._44 = player._397.__218(doorCell._517);
							doorMessage._367 = doorCell._518;
						}
						doorMessage._368 = -2;
						doorMessage._292 = 1;
						player._422.__310(doorCell.__287(), doorCell.__288(), doorMessage, ignoreLock: true);
					}
					return;
				}
				Point point = new Point(SceneX, SceneY);
				scene.__263(ref point);
				scene.__275(point.x, point.y);
				player._422.__310(point.x, point.y, null, ignoreLock: true);
			}
		}
	}

	private void OnAltAction()
	{
		// A right click closes _229 only when _345 is set and _250 is not; otherwise it toggles
		// the inventory in a playable scene.
		if (G._130._229.__23() && G._130._229._345)
		{
			if (!G._130._229._250)
			{
				G._130._229.Quit();
			}
		}
		else if (G._130.__165() != null)
		{
			Player player = G._130.__166();
			if (player != null && player._422 != null && G._130.__145() && !G._130._252)
			{
				G._130._285 = !G._130._285;
			}
		}
	}

	private void CallUseEvent(Player player, Obj objCursor, Obj objTrg, SceneObj sceneObjTrg, SubObj subObjTrg, bool twice, SceneLabel labelTrg)
	{
		SceneCell sceneCell = null;
		// When objTrg is null, the label is used as the target.
		sceneCell = ((objTrg == null) ? player._422.__306(labelTrg, objCursor) : player._422.__306(objTrg, objCursor));
		if (sceneCell == null)
		{
			player._422.__311(false);
			G._130._247 = null;
			if (objTrg != null)
			{
				G._130.__182(objCursor, objTrg, subObjTrg, twice);
				return;
			}
			Scene scene = G._130.__165();
			if (scene != null)
			{
				scene.__277(objCursor, labelTrg);
			}
			return;
		}
		Message message = new Message();
		// Message kind 3 means use on an object and 4 means use on a label; the two read different
		// cell fields.
		message._55 = ((objTrg != null) ? 3 : 4);
		message._366 = player;
		message._422 = sceneObjTrg;
		message.m_subObj = subObjTrg;
		message.m_objA = objCursor;
		message.m_objB = objTrg;
		message.m_label = labelTrg;
		message.m_twice = twice;
		// The held item is cleared before the walk starts, so the message keeps the cursor object
		// in m_objA.
		G._130._247 = null;
		if (objTrg == null)
		{
			if (sceneCell._526 == 0 || G._130.__177(sceneCell._526))
			{
				message._44 = player._397.__218(sceneCell._527);
				message._367 = sceneCell._528;
			}
		}
		else if (sceneCell._521 == 0 || G._130.__177(sceneCell._521))
		{
			message._44 = player._397.__218(sceneCell._522);
			message._367 = sceneCell._523;
		}
		message._368 = -2;
		message._292 = 1;
		player._422.__310(sceneCell.__287(), sceneCell.__288(), message, ignoreLock: true);
	}
}

public static class Localization
{
	public enum ALPHABET
	{
		LATIN,
		CYRILLIC,
		CJK
	}

	public static Localization.ALPHABET[] Alphabets;

	public static Term _304;

	public static Term Term02;

	public static Term Term03;

	public static Term Term04;

	public static Term Term05;

	public static Term Term06;

	public static Term Term07;

	public static Term Term08;

	public static Term Term09;

	public static Term Term10;

	public static Term Term11;

	public static Term Term12;

	public static Term Term13;

	public static Term Term14;

	public static Term Term15;

	public static Term Term16;

	public static Term Term17;

	public static Term Term18;

	public static Term Term19;

	public static Term Term20;

	public static Term Term21;

	public static Term Term22;

	public static Term Term23;

	public static Term Term24;

	public static Term Term25;

	public static Term Term26;

	public static Term Term27;

	public static Term Term28;

	public static Term Term29;

	public static Term Term30;

	public static Term Term31;

	public static Term Term32;

	public static Term Term33;

	public static Term Term34;

	public static Term _338;

	public static Term _339;

	public static Term Term37;

	private static bool m_loaded;

	public static float[] SlowWordTimes;

	public static float[] FastWordTimes;

	public static void Load(Asset asset)
	{
		// Load runs once per process; later calls with a different asset are ignored, and nothing
		// here clears m_loaded.
		if (m_loaded)
		{
			return;
		}
		m_loaded = true;
		// The terms are read in a fixed sequence from the asset stream, so the order of these
		// assignments must match the order in which the asset stores them.
		_304 = asset.__15();
		Term02 = asset.__15();
		Term03 = asset.__15();
		Term04 = asset.__15();
		Term05 = asset.__15();
		Term06 = asset.__15();
		Term07 = asset.__15();
		Term08 = asset.__15();
		Term09 = asset.__15();
		Term10 = asset.__15();
		Term11 = asset.__15();
		Term12 = asset.__15();
		Term13 = asset.__15();
		Term14 = asset.__15();
		Term15 = asset.__15();
		Term16 = asset.__15();
		Term17 = asset.__15();
		Term18 = asset.__15();
		Term19 = asset.__15();
		Term20 = asset.__15();
		Term21 = asset.__15();
		Term22 = asset.__15();
		Term23 = asset.__15();
		Term24 = asset.__15();
		Term25 = asset.__15();
		Term26 = asset.__15();
		Term27 = asset.__15();
		Term28 = asset.__15();
		Term29 = asset.__15();
		Term30 = asset.__15();
		Term31 = asset.__15();
		Term32 = asset.__15();
		Term33 = asset.__15();
		Term34 = asset.__15();
		_338 = asset.__15();
		_339 = asset.__15();
		Term37 = asset.__15();
		// Both tables have one entry per name in G._130._193, and G._130._194 must be at least
		// that long, because entry i is read by the same index.
		SlowWordTimes = new float[G._130._193.Length];
		FastWordTimes = new float[G._130._193.Length];
		for (int i = 0; i < G._130._193.Length; i++)
		{
			// Default per-word seconds for any language or alphabet not matched below; for
			// example, a 10-word line is shown for 4.4 s slow and 4.0 s fast.
			SlowWordTimes[i] = 0.44f;
			FastWordTimes[i] = 0.4f;
			switch (G._130._194[i])
			{
			case Localization.ALPHABET.LATIN:
				switch (G._130._193[i].ToLower())
				{
				case "french":
					SlowWordTimes[i] = 0.42f;
					FastWordTimes[i] = 0.38f;
					break;
				case "german":
					SlowWordTimes[i] = 0.46f;
					FastWordTimes[i] = 0.42f;
					break;
				}
				break;
			case Localization.ALPHABET.CYRILLIC:
				SlowWordTimes[i] = 0.5f;
				FastWordTimes[i] = 0.46f;
				break;
			case Localization.ALPHABET.CJK:
				SlowWordTimes[i] = 0.42f;
				FastWordTimes[i] = 0.38f;
				break;
			}
		}
	}

	public static float __208(int wordCount)
	{
		float duration = 0f;
		SUBTITLE mode = G._130._234;
		switch (mode)
		{
		case SUBTITLE.SLOW:
			// Seconds per word are indexed by G._130._232, which must be a valid index into the
			// arrays built in Load; calling this before Load throws on the null arrays.
			duration = (float)wordCount * SlowWordTimes[G._130._232];
			break;
		case SUBTITLE.FAST:
			duration = (float)wordCount * FastWordTimes[G._130._232];
			break;
		case SUBTITLE.MANUAL:
			duration = 0f;
			break;
		case SUBTITLE.NONE:
			duration = 0.5f;
			break;
		}
		// Every mode but the first enum value gets at least two seconds, so a one-word line in
		// SLOW mode (1 × 0.44 = 0.44 s) is held for 2 s. NONE's 0.5 is raised to 2 the same way
		// unless NONE is that first value.
		if (mode != 0 && duration < 2f)
		{
			duration = 2f;
		}
		// MANUAL is checked after the minimum clamp, so it always returns -1 rather than 2.
		if (mode == SUBTITLE.MANUAL)
		{
			duration = -1f;
		}
		return duration;
	}
}
public class Menu
{
	public virtual void __28()
	{
	}

	public virtual void __29()
	{
	}
}
