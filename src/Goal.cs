/*
 * Holds the small runtime pieces of an adventure game: goals that step through named states and
 * run scripts, a quad renderer, a per-frame pointer handler, localized terms with subtitle timing,
 * and a menu base. Goal keeps a current state index, where -1 means not running, and a Locked
 * flag; a state change calls OnChanged, which hands the goal to the current scene's goal event.
 * GraphicsDevice keeps one shared quad and a World matrix, so every draw first positions the quad
 * with a Set*Rect method, may set source UVs, then renders. InputManager.Update reads mouse or
 * touch input, converts it to view and scene coordinates, and copies them into G.Game before it
 * dispatches clicks. Clicks become walk messages or events on the player's scene object.
 */
using System;
using UnityEngine;

/// <summary>
/// A named sequence of states, each with enter and exit scripts. StateIndex is -1 while the goal is
/// not running, and otherwise indexes States.
/// </summary>
public class Goal
{
	public string Name;

	public GoalState[] States;

	/// <summary>
	/// While true, Start, Stop, SetState, Next and Previous return without doing anything. SetState
	/// sets it around the exit script, so any of these calls made from that script has no effect.
	/// </summary>
	public bool Locked;

	public int StateIndex;

	/// <summary>
	/// Init and Reset only mark the goal as not running. Unlike Stop, they run no script and fire
	/// no change event.
	/// </summary>
	public void Init()
	{
		StateIndex = -1;
	}

	public void Reset()
	{
		StateIndex = -1;
	}

	public int Count()
	{
		return States.Length;
	}

	/// <summary>
	/// Returns an empty string when the goal is not running or the index is outside States.
	/// </summary>
	public string GetStateName()
	{
		if (StateIndex < 0 || StateIndex >= Count())
		{
			return string.Empty;
		}
		return States[StateIndex].Name;
	}

	/// <summary>
	/// Linear search that returns the first index whose name G.Compare reports as equal (result 0),
	/// or -1 when no name matches.
	/// </summary>
	public int FindState(string name)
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
	/// An empty state name starts at index 0. A name that FindState cannot match returns before
	/// StateIndex is changed or any script runs. Only the new state's enter script runs; no exit
	/// script is run here.
	/// </summary>
	public void Start(string state = "")
	{
		if (Locked)
		{
			return;
		}
		// OnChanged is called while StateIndex still holds its previous value.
		OnChanged();
		int index = 0;
		if (state != string.Empty)
		{
			index = FindState(state);
			if (index == -1)
			{
				return;
			}
		}
		StateIndex = index;
		States[StateIndex].EnterScript.Run();
	}

	/// <summary>
	/// StateIndex is cleared before OnChanged, so here the event is raised with the goal already at
	/// -1. The current state's exit script is not run.
	/// </summary>
	public void Stop()
	{
		if (StateIndex != -1 && !Locked)
		{
			StateIndex = -1;
			OnChanged();
		}
	}

	/// <summary>
	/// Works only while the goal is running and unlocked; an index outside -1..Count()-1 is ignored
	/// entirely. Example: at state 1, SetState(2) fires OnChanged, runs state 1's exit script under
	/// the lock, sets index 2 and runs state 2's enter script. SetState(-1) runs only the exit
	/// script and leaves the goal stopped.
	/// </summary>
	public void SetState(int index)
	{
		if (StateIndex != -1 && !Locked && index >= -1 && index < Count())
		{
			OnChanged();
			// The lock lasts only while the exit script runs, so the script cannot move the goal
			// to another state in the middle of this change.
			Locked = true;
			States[StateIndex].ExitScript.Run();
			Locked = false;
			StateIndex = index;
			if (StateIndex != -1)
			{
				States[StateIndex].EnterScript.Run();
			}
		}
	}

	/// <summary>
	/// Moving past the last state ends the goal. Example: with 3 states at index 2, 2 + 1 &gt;= 3
	/// gives SetState(-1), which still runs state 2's exit script.
	/// </summary>
	public void Next()
	{
		if (StateIndex != -1 && !Locked)
		{
			if (StateIndex + 1 >= Count())
			{
				SetState(-1);
			}
			else
			{
				SetState(StateIndex + 1);
			}
		}
	}

	/// <summary>
	/// Requires an index above 0, so at the first state this does nothing rather than stopping the
	/// goal.
	/// </summary>
	public void Previous()
	{
		if (StateIndex > 0 && !Locked)
		{
			SetState(StateIndex - 1);
		}
	}

	/// <summary>
	/// The goal event is raised only when a current scene exists. Without one, changes happen
	/// silently.
	/// </summary>
	public void OnChanged()
	{
		Scene scene = G.Game.GetCurrentScene();
		if (scene != null)
		{
			scene.FireGoalEvent(this);
		}
	}
}
/// <summary>
/// One step of a Goal. Start and SetState call Run on the scripts without null checks, so each
/// state used needs both scripts set.
/// </summary>
public class GoalState
{
	public string Name;

	public Script EnterScript;

	public Script ExitScript;
}

/// <summary>
/// Draws sprites and full-screen passes through one reusable quad mesh. World and the quad's UVs
/// persist between calls, so the order is: set a transform, optionally SetSource, Render, then
/// ResetSource.
/// </summary>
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
		// Unit square whose top-left corner is the origin and which extends to +x and -y. A
		// translation therefore places a rectangle's top-left corner, and the scale sets its width
		// and height.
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
		// v = 1 is mapped to the top edge, so the whole texture is drawn upright.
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
		// Two triangles, 0-1-2 and 2-3-0, split the square along its diagonal from corner 0 to
		// corner 2.
		Triangles = new int[6] { 0, 1, 2, 2, 3, 0 };
		Quad = new Mesh();
		Quad.vertices = Vertices;
		Quad.uv = DefaultUvs;
		Quad.triangles = Triangles;
		Quad.RecalculateNormals();
		Quad.RecalculateBounds();
	}

	/// <summary>
	/// Translating to (-1, 1) and scaling by 2 makes the quad span x from -1 to 1 and y from 1 to
	/// -1.
	/// </summary>
	public void SetFullTransform()
	{
		World.SetTRS(new Vector3(-1f, 1f, 0f), Quaternion.identity, new Vector3(2f, 2f, 1f));
	}

	public void SetScreenRect(Rectangle rc)
	{
		// The width is scaled by G.ScreenRatio so that x fills the horizontal extent of -G.ScreenRatio..G.ScreenRatio;
		// both sizes double because the target range is 2 units wide.
		float scaleX = (float)rc.width / G.ScreenRect.width * G.ScreenRatio * 2f;
		float scaleY = (float)rc.height / G.ScreenRect.height * 2f;
		// The top-left corner is converted with Camera.main.ScreenToWorldPoint, and its y is
		// negated before it becomes the translation.
		Vector3 position = new Vector3(rc.x, rc.y, 0f);
		position = Camera.main.ScreenToWorldPoint(position);
		World.SetTRS(new Vector3(position.x, 0f - position.y, 0f), Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
	}

	public void SetRect(Rectangle rc)
	{
		// Example: a rectangle as wide as G.Game.m_viewRect gets scaleX = 2 × G.ScreenRatio, the
		// full horizontal span.
		float scaleX = (float)rc.width / G.Game.m_viewRect.width * G.ScreenRatio * 2f;
		float scaleY = (float)rc.height / G.Game.m_viewRect.height * 2f;
		Vector3 position;
		// Converts a pixel x in G.Game.m_viewRect to -1..1 and then scales it by G.ScreenRatio. For example,
		// with width 800, x = 400 gives 0 and x = 0 gives -G.ScreenRatio.
		position.x = (float)rc.x / G.Game.m_viewRect.width * 2f - 1f;
		position.x *= G.ScreenRatio;
		// Vertical positions are not scaled by the ratio. With height 600, y = 0 gives 1, y = 300
		// gives 0 and y = 600 gives -1.
		position.y = (float)(-rc.y) / G.Game.m_viewRect.height * 2f + 1f;
		position.z = 0f;
		World.SetTRS(position, Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
	}

	/// <summary>
	/// Same mapping as SetRect, but every field of the rectangle is in tenths of a pixel. For
	/// example, x = 4000 is treated as pixel 400.
	/// </summary>
	public void SetFineRect(Rectangle rc)
	{
		float scaleX = rc.width / 10f / G.Game.m_viewRect.width * G.ScreenRatio * 2f;
		float scaleY = rc.height / 10f / G.Game.m_viewRect.height * 2f;
		Vector3 position;
		position.x = rc.x / 10f / G.Game.m_viewRect.width * 2f - 1f;
		position.x *= G.ScreenRatio;
		position.y = -rc.y / 10f / G.Game.m_viewRect.height * 2f + 1f;
		position.z = 0f;
		World.SetTRS(position, Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
	}

	/// <summary>
	/// Converts a pixel rectangle inside a width × height texture to UVs, with v counted from the
	/// bottom. Example: with height 256, y = 0 and a rectangle height of 64 give top 1 and bottom
	/// 0.75. Flipped mirrors the image horizontally; rotated assigns the corners a quarter turn
	/// apart, and the two can be combined.
	/// </summary>
	public void SetSource(Rectangle rc, int width, int height, bool rotated = false, bool flipped = false)
	{
		float left = (float)rc.x / width;
		float top = 1f - (float)rc.y / height;
		float right = (float)rc.Right() / width;
		float bottom = 1f - (float)rc.Bottom() / height;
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
		// FrameUvs is one shared array that is rewritten on every call. ResetSource must follow
		// the draw so later plain draws get the full texture again.
		Quad.uv = FrameUvs;
	}

	public void ResetSource()
	{
		Quad.uv = DefaultUvs;
	}

	/// <summary>
	/// Draws the finished frame: m_renderTarget is stretched over G.ViewRect with the opaque
	/// material, then the unused screen area is covered with G.FillMaterial. Side bars cover the
	/// width left over by ViewRect, and bands cover the height left over according to m_ratioMode.
	/// </summary>
	public void Present()
	{
		SetScreenRect(G.ViewRect);
		// The texture returned here is detached from the shared material and handed back with
		// G.ReleaseFrameTexture once it has been drawn.
		RenderTexture texture = G.SetRenderTarget(G.Game.m_renderTarget);
		G.DrawToScreen();
		G.OpaqueMaterial.mainTexture = texture;
		Render(G.OpaqueMaterial);
		G.OpaqueMaterial.mainTexture = null;
		G.ReleaseFrameTexture(texture);
		if (G.ViewRect.x > 0)
		{
			// An odd border puts the extra pixel on the right. Example: screen 1920 and view 1437
			// give a border of 483, with 241 on the left and 242 on the right.
			int border = G.ScreenRect.width - G.ViewRect.width;
			int leftWidth = border / 2;
			int rightWidth = border / 2 + border % 2;
			SetScreenRect(new Rectangle(0, 0, leftWidth, G.ScreenRect.height));
			Render(G.FillMaterial);
			SetScreenRect(new Rectangle(G.ScreenRect.width - rightWidth, 0, rightWidth, G.ScreenRect.height));
			Render(G.FillMaterial);
		}
		// Letterbox bands are drawn only when G.ScreenRatio does not exceed G.Game.m_designRatio.
		if (G.ScreenRatio > G.Game.m_designRatio)
		{
			return;
		}
		switch (G.Game.m_ratioMode)
		{
		case RATIOMODE.BOTH:
		{
			// BOTH splits the spare height between top and bottom, for example screen 1080 and
			// view 1000 give 40 rows each. TOP and BOTTOM put the whole difference on one side.
			int bandHeight = (G.ScreenRect.height - G.ViewRect.height) / 2;
			SetScreenRect(new Rectangle(0, 0, G.ScreenRect.width, bandHeight));
			Render(G.FillMaterial);
			SetScreenRect(new Rectangle(0, G.ScreenRect.height - bandHeight, G.ScreenRect.width, bandHeight));
			Render(G.FillMaterial);
			break;
		}
		case RATIOMODE.TOP:
		{
			int bandHeight = G.ScreenRect.height - G.ViewRect.height;
			SetScreenRect(new Rectangle(0, 0, G.ScreenRect.width, bandHeight));
			Render(G.FillMaterial);
			break;
		}
		case RATIOMODE.BOTTOM:
		{
			int bandHeight = G.ScreenRect.height - G.ViewRect.height;
			SetScreenRect(new Rectangle(0, G.ScreenRect.height - bandHeight, G.ScreenRect.width, bandHeight));
			Render(G.FillMaterial);
			break;
		}
		}
	}

	/// <summary>
	/// The texture is put on the shared TextureMaterial only for this draw and cleared afterwards,
	/// so the material does not keep it.
	/// </summary>
	public void DrawFull(Texture texture)
	{
		SetRect(G.Game.m_viewRect);
		G.TextureMaterial.mainTexture = texture;
		Render(G.TextureMaterial);
		G.TextureMaterial.mainTexture = null;
	}

	/// <summary>
	/// The effect is drawn with flipY false, whereas the rectangle overloads of Draw that take an
	/// effect pass true.
	/// </summary>
	public void DrawFull(Texture texture, Effect fx)
	{
		SetRect(G.Game.m_viewRect);
		fx.Draw(texture, G.Game.m_viewRect, flipY: false);
	}

	public void DrawFull(Material material)
	{
		SetRect(G.Game.m_viewRect);
		Render(material);
	}

	public void Draw(Material material, Rectangle rc, float opacity = 1f)
	{
		SetRect(rc);
		Render(material, opacity);
	}

	public void Draw(Texture2D texture, Effect fx, Rectangle rc)
	{
		SetRect(rc);
		fx.Draw(texture, rc, flipY: true);
	}

	/// <summary>
	/// Uses SetFineRect, so rc is in tenths of a pixel. The frame's source area is applied as UVs
	/// and reset after rendering.
	/// </summary>
	public void Draw(Frame frame, Rectangle rc, float opacity = 1f)
	{
		SetFineRect(rc);
		SetSource(frame.m_source, frame.m_sprite.m_width, frame.m_sprite.m_height, frame.m_isRotated, frame.m_isFlipped);
		Render(frame.m_sprite.m_material, opacity);
		ResetSource();
	}

	/// <summary>
	/// A sprite with m_rows == 0 is one image, taken from index 0, that is stretched over rc.
	/// Otherwise it is a grid of m_rows × m_columns tiles, with or without an effect.
	/// </summary>
	public void Draw(BackgroundSprite sprite, Rectangle rc, Effect fx)
	{
		if (sprite.m_rows == 0)
		{
			if (fx == null)
			{
				Draw(sprite.m_sprites[0].m_material, rc, 1f);
			}
			else
			{
				Draw(sprite.m_sprites[0].m_texture, fx, rc);
			}
			return;
		}
		// Tile size is 1024 source pixels scaled by rc size over the sprite size (m_width, m_height).
		// Integer division can truncate, so tiles may leave small gaps.
		int tileWidth = 1024 * rc.width;
		int tileHeight = 1024 * rc.height;
		// Example: rc width 1600 over a sprite width of 2048 gives 1024 × 1600 / 2048 = 800 pixels
		// per tile. Multiplying before dividing keeps the integer result from dropping to zero for
		// small ratios.
		tileWidth /= sprite.m_width;
		tileHeight /= sprite.m_height;
		for (int i = 0; i < sprite.m_rows; i++)
		{
			for (int j = 0; j < sprite.m_columns; j++)
			{
				// Tiles are stored row by row. Row 1, column 2 in a 3-column grid is index 5.
				int index = i * sprite.m_columns + j;
				Rectangle rect = new Rectangle(rc.x + j * tileWidth, rc.y + i * tileHeight, tileWidth, tileHeight);
				SetRect(rect);
				if (fx == null)
				{
					Render(sprite.m_sprites[index].m_material, 1f);
				}
				else
				{
					fx.Draw(sprite.m_sprites[index].m_texture, rect, flipY: true);
				}
			}
		}
	}

	public void Render(Material material, float opacity = 1f)
	{
		if (material == null)
		{
			return;
		}
		// The tint is set only for non-opaque draws and is reset to opaque white afterwards, so a
		// shared material never keeps a faded colour. When G.Game.m_isStraightAlpha is true only alpha is
		// tinted; otherwise RGB is multiplied too, as premultiplied alpha needs.
		if (opacity != 1f)
		{
			if (G.Game.m_isStraightAlpha)
			{
				material.color = new Color(1f, 1f, 1f, opacity);
			}
			else
			{
				material.color = new Color(opacity, opacity, opacity, opacity);
			}
		}
		// Every pass of the material draws the quad with World. A pass that SetPass rejects is
		// skipped.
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

	/// <summary>
	/// Same tinting and restore rules as Render, but only the one given pass index is drawn.
	/// </summary>
	public void RenderPass(Material material, int pass, float opacity = 1f)
	{
		if (material == null)
		{
			return;
		}
		if (opacity != 1f)
		{
			if (G.Game.m_isStraightAlpha)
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

	/// <summary>
	/// Draws with the identity matrix rather than World, so the mesh's vertices must already be in
	/// final draw space. No null check is made on the material.
	/// </summary>
	public void RenderMesh(Mesh mesh, Material material)
	{
		for (int i = 0; i < material.passCount; i++)
		{
			if (material.SetPass(i))
			{
				Graphics.DrawMeshNow(mesh, Matrix4x4.identity);
			}
		}
	}

	/// <summary>
	/// Draws a line as a series of size × size filled squares in view pixels, sampled every 1 /
	/// length along the segment. Example: (0,0) to (3,4) has length 5, so t advances 0.2 per
	/// square. The colour is left set on G.FillMaterial when the call returns.
	/// </summary>
	public void DrawLine(int ax, int ay, int bx, int by, Color color, int size = 1)
	{
		if (ax == bx && ay == by)
		{
			return;
		}
		G.FillMaterial.color = color;
		Rectangle rect = new Rectangle(0, 0, size, size);
		Vector2 a = new Vector2(ax, ay);
		Vector2 b = new Vector2(bx, by);
		Vector2 position = new Vector2(ax, ay);
		float step = 1f / Mathf.Sqrt(Mathf.Pow(bx - ax, 2f) + Mathf.Pow(by - ay, 2f));
		float t = 0f;
		// The loop ends once the truncated sample position equals the end point. Equal end points
		// return earlier, because the step would divide by a zero length.
		while ((int)position.x != bx || (int)position.y != by)
		{
			position = Vector2.Lerp(a, b, t);
			t += step;
			rect.x = (int)position.x;
			rect.y = (int)position.y;
			Draw(G.FillMaterial, rect);
		}
	}
}

/// <summary>
/// Tracks one pointer, which is either the mouse or the first touch. Update reads it each frame,
/// publishes its coordinates to G.Game and turns presses into clicks, inventory actions and player
/// walks.
/// </summary>
public class InputManager
{
	public int SceneX;

	public int SceneY;

	public int ScreenX;

	public int ScreenY;

	/// <summary>
	/// In mouse mode IsDown is cleared only once the button is up and more than 0.1 s has passed
	/// since the press. DownTime is 0 whenever nothing is held.
	/// </summary>
	public bool IsDown;

	public float DownTime;

	/// <summary>
	/// Game time of the last inventory scroll done by dragging. Later drag scrolls wait 0.5 s after
	/// it.
	/// </summary>
	public float LastScrollTime;

	/// <summary>
	/// Game time at which a second finger arrived, or 0 while fewer than two touches exist. This
	/// makes isTouchSecond fire once per multi-touch.
	/// </summary>
	public float m_isSecondDownTime;

	public bool m_isRightDown;

	/// <summary>
	/// Right-button counterparts of IsDown and DownTime, with the same 0.1 s release rule.
	/// </summary>
	public float m_isRightDownTime;

	/// <summary>
	/// Collects this frame's events into flags, then computes the pointer coordinates, then
	/// dispatches. A primary click or touch event takes precedence over a right click in the same
	/// frame.
	/// </summary>
	public void Update()
	{
		bool isTouchDown = false;
		bool isTouchMove = false;
		bool isTouchSecond = false;
		bool isClick = false;
		bool onAlt = false;
		bool isSkip = false;
		bool isMoved = false;
		// Switches between mouse and touch input: a mouse button press leaves touch mode and any
		// touch enters it. This happens only when G.InputMode == G.InputModeBoth.
		if (G.InputMode == G.InputModeBoth)
		{
			if (G.IsTouchMode)
			{
				if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
				{
					G.IsTouchMode = false;
				}
			}
			else if (Input.touchCount > 0)
			{
				G.IsTouchMode = true;
			}
		}
		if (!G.IsTouchMode)
		{
			bool leftDown = Input.GetMouseButton(0);
			if (IsDown)
			{
				// Example: a press at 5.00 s that is released at 5.05 s keeps IsDown until a frame
				// after 5.10 s. Only the press frame sets isClick, so holding the button clicks
				// once.
				if (!leftDown && G.Game.m_time - DownTime > 0.1f)
				{
					IsDown = false;
					DownTime = 0f;
				}
			}
			else if (leftDown)
			{
				IsDown = true;
				DownTime = G.Game.m_time;
				isClick = true;
			}
			// Debug speech skip: holding Z advances the page every frame, while X advances it once
			// per key press.
			if (G.Game.m_isDebug && G.Game.m_menuDialog.IsOpen() && G.Game.m_menuDialog.m_speaker != null && (Input.GetKey(KeyCode.Z) || Input.GetKeyDown(KeyCode.X)))
			{
				isSkip = true;
			}
		}
		else
		{
			// Four or more fingers call G.Game.OpenMenu and skip all other input for this frame.
			if (Input.touchCount >= 4)
			{
				G.Game.OpenMenu(escapeKey: false);
				return;
			}
			if (G.Game.m_isDebug && G.Game.m_menuDialog.IsOpen() && G.Game.m_menuDialog.m_speaker != null && Input.touchCount == 3)
			{
				isSkip = true;
			}
			if (Input.touchCount > 1)
			{
				if (m_isSecondDownTime == 0f)
				{
					isTouchSecond = true;
					m_isSecondDownTime = G.Game.m_time;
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
						DownTime = G.Game.m_time;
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
		if (!G.IsTouchMode)
		{
			bool rightDown = Input.GetMouseButton(1);
			if (m_isRightDown)
			{
				if (!rightDown && G.Game.m_time - m_isRightDownTime > 0.1f)
				{
					m_isRightDown = false;
					m_isRightDownTime = 0f;
				}
			}
			else if (rightDown)
			{
				m_isRightDown = true;
				m_isRightDownTime = G.Game.m_time;
				onAlt = true;
			}
		}
		Scene scene = G.Game.GetCurrentScene();
		if (!G.IsTouchMode)
		{
			// Converts mouse pixels into the letterboxed game area and then into G.Game.m_viewRect
			// units. Screen y is flipped because Unity's mouse origin is the bottom-left.
			ScreenX = (int)((Input.mousePosition.x / G.ViewRect.width - (float)G.ViewRect.x / G.ViewRect.width) * G.Game.m_viewRect.width);
			// Each mode removes the band below the view. Example for BOTH: ViewRect height 1000
			// and y 40, view height 600, mouse y 540 gives (0.54 - 0.04) × 600 = 300, and 600 -
			// 300 = 300.
			switch (G.Game.m_ratioMode)
			{
			case RATIOMODE.BOTH:
				ScreenY = G.Game.m_viewRect.height - (int)((Input.mousePosition.y / G.ViewRect.height - (float)G.ViewRect.y / G.ViewRect.height) * G.Game.m_viewRect.height);
				break;
			case RATIOMODE.TOP:
				ScreenY = G.Game.m_viewRect.height - (int)(Input.mousePosition.y / G.ViewRect.height * G.Game.m_viewRect.height);
				break;
			case RATIOMODE.BOTTOM:
				ScreenY = G.Game.m_viewRect.height - (int)((Input.mousePosition.y / G.ViewRect.height - (float)(G.ScreenRect.height - G.ViewRect.height) / G.ViewRect.height) * G.Game.m_viewRect.height);
				break;
			default:
				ScreenY = G.Game.m_viewRect.height - (int)(Input.mousePosition.y / G.ScreenRect.height * G.Game.m_viewRect.height);
				break;
			}
			if (scene == null)
			{
				SceneX = ScreenX;
				SceneY = ScreenY;
			}
			else
			{
				// isMoved is set only in mouse mode, and only when the scene coordinates change.
				int sceneX = scene.WorldToViewX(scene.ScreenToWorldX(ScreenX), true);
				int sceneY = scene.WorldToViewY(scene.ScreenToWorldY(ScreenY));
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
			// Touch coordinates use ViewRect.x and ViewRect.y directly, whatever the ratio mode.
			ScreenX = (int)((position.x - G.ViewRect.x) / G.ViewRect.width * G.Game.m_viewRect.width);
			ScreenY = G.Game.m_viewRect.height - (int)((position.y - G.ViewRect.y) / G.ViewRect.height * G.Game.m_viewRect.height);
			if (scene == null)
			{
				SceneX = ScreenX;
				SceneY = ScreenY;
			}
			else
			{
				SceneX = scene.WorldToViewX(scene.ScreenToWorldX(ScreenX), true);
				SceneY = scene.WorldToViewY(scene.ScreenToWorldY(ScreenY));
			}
		}
		else
		{
			// With no mouse and no touch, the pointer is put at a value far outside any view
			// rectangle.
			ScreenX = -65535;
			ScreenY = -65535;
			SceneX = ScreenX;
			SceneY = ScreenY;
		}
		G.Game.m_screenX = ScreenX;
		G.Game.m_screenY = ScreenY;
		G.Game.m_sceneX = SceneX;
		G.Game.m_sceneY = SceneY;
		// The cursor rectangle is centred on the pointer. The held inventory item (m_heldItem) follows
		// it.
		G.Game.m_cursorSprite.Set(ScreenX - G.Game.m_iconWidth / 2, ScreenY - G.Game.m_iconHeight / 2, G.Game.m_iconWidth, G.Game.m_iconHeight);
		if (G.Game.m_heldItem != null)
		{
			G.Game.m_heldItem.m_icon.Set(ScreenX - G.Game.m_iconWidth / 2, ScreenY - G.Game.m_iconHeight / 2, G.Game.m_iconWidth, G.Game.m_iconHeight);
			if (G.Game.m_heldItem.m_hoverIcon != null)
			{
				G.Game.m_heldItem.m_hoverIcon.Set(ScreenX - G.Game.m_iconWidth / 2, ScreenY - G.Game.m_iconHeight / 2, G.Game.m_iconWidth, G.Game.m_iconHeight);
			}
		}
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
			G.Game.m_menuDialog.m_speaker.NextSpeechPage();
			G.Game.m_menuDialog.m_overChoice = -1;
		}
		// A click with m_needDoors set clears the player's route. A touch start or a mouse move
		// instead asks the router for a path from the player's position to the walkable cell
		// nearest the pointer.
		if (isClick)
		{
			if (G.Game.m_needDoors)
			{
				Player player = G.Game.GetCurrentPlayer();
				if (player != null)
				{
					player.ClearRoute();
				}
			}
		}
		else if (isTouchDown || isMoved)
		{
			Router router = G.Game.GetRouter();
			if (router != null && scene != null)
			{
				Point point = new Point(SceneX, SceneY);
				scene.ViewToWorld(ref point);
				Player player = G.Game.GetCurrentPlayer();
				SceneObj sceneObj = player.m_sceneObj;
				SceneCell sceneCell = sceneObj.FindNearestWalkableCell(point.x, point.y);
				if (sceneCell != null && router.FindPath(sceneObj.m_x1K, sceneObj.m_y1K, sceneObj.m_column, sceneObj.m_row, sceneCell.GetPixelX(), sceneCell.GetPixelY()) == 1)
				{
				}
			}
		}
	}

	/// <summary>
	/// Handles input in priority order, and the first layer that handles it returns. The layers are
	/// pause, the cinematic (only a mouse click can skip it), the game menu and the dialog, then
	/// scene click events, the inventory bar, and finally objects, labels, doors or walking in the
	/// scene. Touch moves and touch starts reach fewer branches than mouse clicks.
	/// </summary>
	private void OnClick(bool isTouchDown, bool isTouchMove, bool isTouchSecond)
	{
		bool isTouch = isTouchDown || isTouchMove || isTouchSecond;
		if (G.Game.m_isPaused)
		{
			return;
		}
		if (G.Game.m_cinematicPlayer.IsPlaying())
		{
			if (!isTouch && !G.Game.IsLocked() && G.Game.m_cinematicPlayer.m_cinematic.m_isSkippable)
			{
				G.Game.m_cinematicPlayer.Skip();
			}
			return;
		}
		if (G.Game.m_menuGame.IsOpen())
		{
			if (!isTouch)
			{
				G.Game.m_menuGame.Click(ScreenX, ScreenY);
			}
			return;
		}
		if (G.Game.m_menuDialog.IsOpen())
		{
			if (!isTouch)
			{
				G.Game.m_menuDialog.Click(ScreenX, ScreenY);
			}
			return;
		}
		Scene scene = G.Game.GetCurrentScene();
		if (scene == null)
		{
			return;
		}
		Player player = G.Game.GetCurrentPlayer();
		if (player == null || player.m_sceneObj == null)
		{
			return;
		}
		// Click events go to the player only when the scene's click events return false, and only
		// for non-touch clicks.
		if (!isTouch && !scene.FireClickEvents())
		{
			player.FireClickEvents();
		}
		if (!G.Game.IsUIVisible())
		{
			return;
		}
		if (isTouchSecond)
		{
			if (G.Game.m_heldItem != null)
			{
				G.Game.m_isInventoryOpen = !G.Game.m_isInventoryOpen;
			}
			return;
		}
		// The last slot rectangle in the top strip toggles the inventory on click, while a touch
		// drag over it while holding an item closes the inventory.
		if (!G.Game.m_isInventoryLocked && ScreenY < G.Game.m_iconHeight && G.Game.m_slotRects[G.Game.m_slotRects.Length - 1].Contains(ScreenX, ScreenY))
		{
			if (!isTouch)
			{
				G.Game.m_isInventoryOpen = !G.Game.m_isInventoryOpen;
			}
			else if (isTouchMove && G.Game.m_heldItem != null)
			{
				G.Game.m_isInventoryOpen = false;
			}
			return;
		}
		// Dragging a held item over the first or the forward scroll slot scrolls at most once per
		// 0.5 s. Example: after a scroll at 10.0 s, a drag at 10.2 s is ignored and one at 10.6 s
		// scrolls.
		if (G.IsTouchMode && isTouchMove && G.Game.m_heldItem != null && ScreenY > G.Game.m_viewRect.height - G.Game.m_iconHeight && G.Game.m_isInventoryOpen && G.Game.m_time - LastScrollTime > 0.5f)
		{
			if (G.Game.m_slotRects[0].Contains(ScreenX, ScreenY))
			{
				player.m_inventoryScroll--;
				player.ClampInventoryScroll();
				LastScrollTime = G.Game.m_time;
				return;
			}
			if (G.Game.m_slotRects[G.Game.m_itemSlotCount + 1].Contains(ScreenX, ScreenY))
			{
				player.m_inventoryScroll++;
				player.ClampInventoryScroll();
				LastScrollTime = G.Game.m_time;
				return;
			}
		}
		if (isTouchMove)
		{
			return;
		}
		// The open inventory bar along the bottom uses this layout: m_slotRects[0] scrolls back,
		// [1..m_itemSlotCount] hold items, [m_itemSlotCount + 1] scrolls forward and [Length - 2]
		// opens the game menu.
		if (ScreenY > G.Game.m_viewRect.height - G.Game.m_iconHeight && G.Game.m_isInventoryOpen)
		{
			Obj obj = player.FindItemAt(ScreenX, ScreenY);
			if (obj != null)
			{
				if (G.Game.m_heldItem == null)
				{
					G.Game.m_heldItem = obj;
					// The picked-up item's icon is zeroed here until the next Update centres it on
					// the pointer.
					G.Game.m_heldItem.m_icon.Set(0, 0, 0, 0);
					if (G.Game.m_heldItem.m_hoverIcon != null)
					{
						G.Game.m_heldItem.m_hoverIcon.Set(0, 0, 0, 0);
					}
				}
				else if (!isTouch && obj != G.Game.m_heldItem)
				{
					G.Game.m_isInventoryOpen = false;
					GiveOrUseOn(player, G.Game.m_heldItem, obj, null, null, twice: true, null);
				}
				return;
			}
			if (isTouchDown)
			{
				return;
			}
			// A party member without a held item switches control to that player; with a held
			// item, the item is given to that player's object.
			Player otherPlayer = G.Game.FindPartyPlayerAt(ScreenX, ScreenY);
			if (otherPlayer != null)
			{
				if (G.Game.m_heldItem == null)
				{
					G.Game.SwitchPlayer(otherPlayer.m_uid);
				}
				else if (otherPlayer.m_obj != null)
				{
					GiveOrUseOn(player, G.Game.m_heldItem, otherPlayer.m_obj, null, null, twice: false, null);
				}
				return;
			}
			if (G.Game.m_slotRects[G.Game.m_slotRects.Length - 2].Contains(ScreenX, ScreenY))
			{
				G.Game.m_heldItem = null;
				G.Game.m_isInventoryOpen = false;
				G.Game.m_menuGame.Show(1, exitPop: false, G.Game.m_isSaveMenuLocked, exitMenu: false);
				return;
			}
			if (G.Game.m_slotRects[0].Contains(ScreenX, ScreenY))
			{
				if (G.IsTouchMode)
				{
					G.Game.m_heldItem = null;
				}
				player.m_inventoryScroll--;
				player.ClampInventoryScroll();
				return;
			}
			if (G.Game.m_slotRects[G.Game.m_itemSlotCount + 1].Contains(ScreenX, ScreenY))
			{
				if (G.IsTouchMode)
				{
					G.Game.m_heldItem = null;
				}
				player.m_inventoryScroll++;
				player.ClampInventoryScroll();
				return;
			}
			// In touch mode, tapping an item slot where FindItemAt found nothing drops the held
			// item.
			if (G.IsTouchMode)
			{
				for (int i = 0; i < G.Game.m_itemSlotCount; i++)
				{
					if (G.Game.m_slotRects[i + 1].Contains(ScreenX, ScreenY))
					{
						G.Game.m_heldItem = null;
						break;
					}
				}
			}
		}
		else
		{
			// Touch starts stop here, so a scene tap acts when the finger lifts.
			if (isTouchDown)
			{
				return;
			}
			G.Game.m_isInventoryOpen = false;
			// Hit-test order is labels tagged true, then scene objects, then the remaining labels,
			// then doors, and otherwise a walk to the point. Clicking the player's own object
			// without a held item falls through to the later checks.
			SceneLabel sceneLabel = scene.FindLabelAt(SceneX, SceneY, true);
			SceneObj sceneObj;
			SubObj subObj;
			if (sceneLabel == null)
			{
				sceneObj = scene.FindSceneObjAt(SceneX, SceneY, G.Game.m_heldItem == null);
				if (sceneObj != null)
				{
					subObj = scene.FindSubObjAt(sceneObj, SceneX, SceneY);
					if (sceneObj == player.m_sceneObj)
					{
						if (G.Game.m_heldItem != null)
						{
							GiveOrUseOn(player, G.Game.m_heldItem, sceneObj.m_obj, sceneObj, subObj, twice: false, null);
							return;
						}
					}
					else
					{
						if (G.Game.m_heldItem == null)
						{
							// With no approach cell the action happens at once. Otherwise the
							// player walks to the cell carrying a TOUCH message.
							SceneCell sceneCell = player.m_sceneObj.FindApproachCell(sceneObj.m_obj);
							if (sceneCell == null)
							{
								player.m_sceneObj.CancelWalk(false);
								G.Game.FireTouchEvent(sceneObj.m_obj, subObj);
							}
							else
							{
								Message message = new Message();
								message.m_command = (int)CMD.TOUCH;
								message.m_player = player;
								message.m_sceneObj = sceneObj;
								message.m_subObj = subObj;
								// The arrival direction and animation apply only when the cell has
								// no condition (m_objBoxId == 0) or its condition holds.
								if (sceneCell.m_objBoxId == 0 || G.Game.IsBoxStarted(sceneCell.m_objBoxId))
								{
									message.m_anim = player.m_obj.FindAnim(sceneCell.m_objAnim);
									message.m_direction = sceneCell.m_objDir;
								}
								message.m_triggerFrame = -2;
								message.m_stage = 1;
								player.m_sceneObj.WalkTo(sceneCell.GetPixelX(), sceneCell.GetPixelY(), message, ignoreLock: true);
							}
						}
						else
						{
							GiveOrUseOn(player, G.Game.m_heldItem, sceneObj.m_obj, sceneObj, subObj, twice: false, null);
						}
						return;
					}
				}
			}
			if (sceneLabel == null)
			{
				sceneLabel = scene.FindLabelAt(SceneX, SceneY, tag: false);
			}
			if (sceneLabel != null)
			{
				if (G.Game.m_heldItem == null)
				{
					SceneCell labelCell = player.m_sceneObj.FindApproachCell(sceneLabel);
					if (labelCell == null)
					{
						player.m_sceneObj.CancelWalk(false);
						scene.FireLabelEvent(sceneLabel);
					}
					else
					{
						Message labelMessage = new Message();
						labelMessage.m_player = player;
						labelMessage.m_command = (int)CMD.SAY;
						labelMessage.m_label = sceneLabel;
						if (labelCell.m_labelBoxId == 0 || G.Game.IsBoxStarted(labelCell.m_labelBoxId))
						{
							labelMessage.m_anim = player.m_obj.FindAnim(labelCell.m_labelAnim);
							labelMessage.m_direction = labelCell.m_labelDir;
						}
						labelMessage.m_triggerFrame = -2;
						labelMessage.m_stage = 1;
						player.m_sceneObj.WalkTo(labelCell.GetPixelX(), labelCell.GetPixelY(), labelMessage, ignoreLock: true);
					}
				}
				else
				{
					GiveOrUseOn(player, G.Game.m_heldItem, null, null, null, twice: false, sceneLabel);
				}
			}
			else if (G.Game.m_heldItem != null)
			{
				G.Game.m_heldItem = null;
			}
			else
			{
				SceneDoor sceneDoor = scene.FindDoorAt(SceneX, SceneY);
				if (sceneDoor != null)
				{
					SceneCell doorCell = player.m_sceneObj.FindApproachCell(sceneDoor);
					if (doorCell == null)
					{
						player.m_sceneObj.CancelWalk(false);
						scene.FireDoorEvent(sceneDoor);
					}
					else
					{
						Message doorMessage = new Message();
						doorMessage.m_player = player;
						doorMessage.m_command = (int)CMD.EXIT;
						doorMessage.m_door = sceneDoor;
						if (doorCell.m_doorBoxId == 0 || G.Game.IsBoxStarted(doorCell.m_doorBoxId))
						{
							doorMessage.m_anim = player.m_obj.FindAnim(doorCell.m_doorAnim);
							doorMessage.m_direction = doorCell.m_doorDir;
						}
						doorMessage.m_triggerFrame = -2;
						doorMessage.m_stage = 1;
						player.m_sceneObj.WalkTo(doorCell.GetPixelX(), doorCell.GetPixelY(), doorMessage, ignoreLock: true);
					}
					return;
				}
				// The click point is converted from view to world coordinates and marked before
				// the walk starts.
				Point point = new Point(SceneX, SceneY);
				scene.ViewToWorld(ref point);
				scene.MarkWalk(point.x, point.y);
				player.m_sceneObj.WalkTo(point.x, point.y, null, ignoreLock: true);
			}
		}
	}

	private void OnAltAction()
	{
		// A right click closes m_menuDialog only when m_offersChoices is set and m_isLocked is not; otherwise it toggles
		// the inventory in a playable scene.
		if (G.Game.m_menuDialog.IsOpen() && G.Game.m_menuDialog.m_offersChoices)
		{
			if (!G.Game.m_menuDialog.m_isLocked)
			{
				G.Game.m_menuDialog.Quit();
			}
		}
		else if (G.Game.GetCurrentScene() != null)
		{
			Player player = G.Game.GetCurrentPlayer();
			if (player != null && player.m_sceneObj != null && G.Game.IsUIVisible() && !G.Game.m_isInventoryLocked)
			{
				G.Game.m_isInventoryOpen = !G.Game.m_isInventoryOpen;
			}
		}
	}

	/// <summary>
	/// Sends a GIVE message when there is a target object and a USE_ON message for a label target.
	/// The held item is cleared on both paths, and with no use cell the event fires immediately
	/// instead of walking.
	/// </summary>
	private void GiveOrUseOn(Player player, Obj objCursor, Obj objTrg, SceneObj sceneObjTrg, SubObj subObjTrg, bool twice, SceneLabel labelTrg)
	{
		SceneCell sceneCell;
		sceneCell = ((objTrg == null) ? player.m_sceneObj.FindUseCell(labelTrg, objCursor) : player.m_sceneObj.FindUseCell(objTrg, objCursor));
		if (sceneCell == null)
		{
			player.m_sceneObj.CancelWalk(false);
			G.Game.m_heldItem = null;
			if (objTrg != null)
			{
				G.Game.FireGiveEvent(objCursor, objTrg, subObjTrg, twice);
				return;
			}
			Scene scene = G.Game.GetCurrentScene();
			if (scene != null)
			{
				scene.FireLabelUseEvent(objCursor, labelTrg);
			}
			return;
		}
		Message message = new Message();
		message.m_command = ((objTrg != null) ? (int)CMD.GIVE : (int)CMD.USE_ON);
		message.m_player = player;
		message.m_sceneObj = sceneObjTrg;
		message.m_subObj = subObjTrg;
		message.m_objA = objCursor;
		message.m_objB = objTrg;
		message.m_label = labelTrg;
		message.m_twice = twice;
		G.Game.m_heldItem = null;
		if (objTrg == null)
		{
			if (sceneCell.m_useLabelBoxId == 0 || G.Game.IsBoxStarted(sceneCell.m_useLabelBoxId))
			{
				message.m_anim = player.m_obj.FindAnim(sceneCell.m_useLabelAnim);
				message.m_direction = sceneCell.m_useLabelDir;
			}
		}
		else if (sceneCell.m_useObjBoxId == 0 || G.Game.IsBoxStarted(sceneCell.m_useObjBoxId))
		{
			message.m_anim = player.m_obj.FindAnim(sceneCell.m_useObjAnim);
			message.m_direction = sceneCell.m_useObjDir;
		}
		message.m_triggerFrame = -2;
		message.m_stage = 1;
		player.m_sceneObj.WalkTo(sceneCell.GetPixelX(), sceneCell.GetPixelY(), message, ignoreLock: true);
	}
}

/// <summary>
/// Static store of localized UI terms plus per-language subtitle timing, filled once from an asset.
/// </summary>
public static class Localization
{
	public enum ALPHABET
	{
		LATIN,
		CYRILLIC,
		CJK
	}

	public static Localization.ALPHABET[] Alphabets;

	public static Term LanguageNames;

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

	public static Term SubtitlesNone;

	public static Term SubtitlesSlow;

	public static Term SubtitlesFast;

	public static Term SubtitlesManual;

	public static Term QualityHigh;

	public static Term QualityLow;

	public static Term UseVerb;

	public static Term UsePreposition;

	public static Term Term37;

	/// <summary>
	/// After the first Load, later calls return immediately, so the terms keep the values read from
	/// the first asset.
	/// </summary>
	private static bool m_loaded;

	public static float[] SlowWordTimes;

	public static float[] FastWordTimes;

	/// <summary>
	/// Terms are read in a fixed order that must match the asset's layout. The timing tables are
	/// then built from G.Game.m_languages and G.Game.m_alphabets.
	/// </summary>
	public static void Load(Asset asset)
	{
		if (m_loaded)
		{
			return;
		}
		m_loaded = true;
		LanguageNames = asset.ReadTerm();
		Term02 = asset.ReadTerm();
		Term03 = asset.ReadTerm();
		Term04 = asset.ReadTerm();
		Term05 = asset.ReadTerm();
		Term06 = asset.ReadTerm();
		Term07 = asset.ReadTerm();
		Term08 = asset.ReadTerm();
		Term09 = asset.ReadTerm();
		Term10 = asset.ReadTerm();
		Term11 = asset.ReadTerm();
		Term12 = asset.ReadTerm();
		Term13 = asset.ReadTerm();
		Term14 = asset.ReadTerm();
		Term15 = asset.ReadTerm();
		Term16 = asset.ReadTerm();
		Term17 = asset.ReadTerm();
		Term18 = asset.ReadTerm();
		Term19 = asset.ReadTerm();
		Term20 = asset.ReadTerm();
		Term21 = asset.ReadTerm();
		Term22 = asset.ReadTerm();
		Term23 = asset.ReadTerm();
		Term24 = asset.ReadTerm();
		Term25 = asset.ReadTerm();
		Term26 = asset.ReadTerm();
		Term27 = asset.ReadTerm();
		Term28 = asset.ReadTerm();
		SubtitlesNone = asset.ReadTerm();
		SubtitlesSlow = asset.ReadTerm();
		SubtitlesFast = asset.ReadTerm();
		SubtitlesManual = asset.ReadTerm();
		QualityHigh = asset.ReadTerm();
		QualityLow = asset.ReadTerm();
		UseVerb = asset.ReadTerm();
		UsePreposition = asset.ReadTerm();
		Term37 = asset.ReadTerm();
		// Both tables have one entry per name in G.Game.m_languages, and G.Game.m_alphabets must be at least
		// that long, because entry i is read by the same index.
		SlowWordTimes = new float[G.Game.m_languages.Length];
		FastWordTimes = new float[G.Game.m_languages.Length];
		for (int i = 0; i < G.Game.m_languages.Length; i++)
		{
			// Defaults of 0.44 s and 0.4 s per word. Among Latin languages only French and German
			// differ, and the name is lower-cased first, so "French" also matches.
			SlowWordTimes[i] = 0.44f;
			FastWordTimes[i] = 0.4f;
			switch (G.Game.m_alphabets[i])
			{
			case Localization.ALPHABET.LATIN:
				switch (G.Game.m_languages[i].ToLower())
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

	/// <summary>
	/// Returns seconds to show a subtitle of wordCount words in the current subtitle mode. Example:
	/// FAST with 10 words and 0.4 s per word gives 4 s.
	/// </summary>
	public static float GetSubtitleDuration(int wordCount)
	{
		float duration = 0f;
		SUBTITLE mode = G.Game.m_subtitle;
		switch (mode)
		{
		case SUBTITLE.SLOW:
			// Seconds per word are indexed by G.Game.m_textLanguage, which must be a valid index into the
			// arrays built in Load; calling this before Load throws on the null arrays.
			duration = wordCount * SlowWordTimes[G.Game.m_textLanguage];
			break;
		case SUBTITLE.FAST:
			duration = wordCount * FastWordTimes[G.Game.m_textLanguage];
			break;
		case SUBTITLE.MANUAL:
			duration = 0f;
			break;
		case SUBTITLE.NONE:
			duration = 0.5f;
			break;
		}
		// Every mode but NONE gets at least two seconds, so a one-word line in SLOW mode
		// (1 × 0.44 = 0.44 s) is held for 2 s. NONE keeps its 0.5.
		if (mode != SUBTITLE.NONE && duration < 2f)
		{
			duration = 2f;
		}
		// MANUAL always returns -1, overriding the two-second minimum. A mode that no case handles
		// keeps 0, which the minimum raises to 2 s.
		if (mode == SUBTITLE.MANUAL)
		{
			duration = -1f;
		}
		return duration;
	}
}
/// <summary>
/// Base for menus, with empty virtual Update and Draw that derived menus override.
/// </summary>
public class Menu
{
	public virtual void Update()
	{
	}

	public virtual void Draw()
	{
	}
}
