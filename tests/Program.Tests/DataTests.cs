/*
 * Checks that a game written by GameWriter comes back through a boot with every record's values as
 * written. Full builds one game holding a record of each kind in two languages. Each test boots a
 * Host on a writer, steps a frame where needed, and reads the loaded state through Host.Game and
 * the G statics. Several values are written in one unit and read in another, so the asserts pin
 * the conversions: milliseconds to seconds, percents to factors, hex to colour. The settings test
 * boots twice on one folder, so what the first boot saves is what the second reads.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using W = GameWriter;

public class DataTests
{
	// A game with a record of every kind, in two languages.
	static W Full( )
	{
		W w = new W { GameName = "Full" };
		w.Languages[0] = "en";
		w.Languages.Add( "fr" );
		w.Alphabets.Add( Localization.ALPHABET.LATIN );
		// The '^' separates one text per language, in the order of Languages; LanguageNames then
		// gives "Francais" for the second language.
		w.Terms[0] = "English^Francais";
		// Read back as 16, 32 and 48 over 255 for red, green and blue.
		w.Colors[0] = "#102030";
		w.Boxes.Add( new W.Box { Id = 5 } );
		// Box 7 waits on box 5, so the load links them both ways: 5 lists 7 as its next box. Box 5
		// waits on nothing and is started; box 7 is not.
		w.Boxes.Add( new W.Box { Id = 7, Destiny = true, Silent = true, WaitsOn = { 5 }, Script = { W.Cmd( "success", "9" ) } } );
		w.Effects.Add( new W.Effect { Name = "Xnight", Shader = SHADER.COLOR_FILTER, Filter = "Night", Color = "FF8000", Percent = 40 } );
		W.Spr big = new W.Spr( 32, 16 ), icon = new W.Spr( 8, 8 );
		W.Obj hero = w.AddObj( "Ohero", 16, 32 );
		hero.Title = "Hero|Man^Heros";
		hero.Color = "FF0000";
		// Read back in this order as x, y, width and height.
		hero.Box = new[] { 1, 2, 3, 4 };
		// TrailInterval is in milliseconds, so 500 comes back as 0.5 seconds; TurnStepDuration 4
		// comes back as 0.25, a quarter.
		hero.Trail = true; hero.TrailInterval = 500; hero.TrailLength = 6;
		hero.TurnsBeforeWalking = true; hero.TurnStepDuration = 4;
		hero.Icon = icon;
		hero.Subs.Add( new[] { "hat", "Hat^Chapeau" } );
		hero.Pose( "walk", AnimDir.LEFT, big ).Pose( "walk", AnimDir.FRONT, big ).Pose( "talk", AnimDir.RIGHT, icon );
		// A three-byte mask comes back with m_mask.m_size 3.
		hero.Anims[0].Dirs[AnimDir.LEFT][0].Mask = new byte[] { 1, 2, 3 };
		hero.Anims[0].Dirs[AnimDir.LEFT][0].Subs.Add( new[] { 2, 3, 4, 5 } );
		// Same = 1 makes the front frame reuse the left frame's sprite; the asserts check that
		// both frames hold one sprite.
		hero.Anims[0].Dirs[AnimDir.FRONT][0].Same = 1;
		hero.Anims[0].Profile = (int)PROFILE.CALM;
		hero.Anims[0].DefDir = AnimDir.FRONT;
		hero.Sprites.Add( new W.SprUse { Spr = new W.Spr(), Group = PACKGROUP.SCN, Arg = "Sroom" } );
		hero.Sprites.Add( new W.SprUse { Spr = new W.Spr(), Group = PACKGROUP.FLY, Arg = "talk" } );
		hero.Events.Add( W.Event( 1, "Ohero", "*", W.Cmd( "set", "a", "1" ) ) );
		// A copy that names Ohero as its Lib shares the hero's sprite list itself, not an equal
		// list.
		w.AddObj( "Ocopy" ).Lib = "Ohero";
		// The player is read into index 1 of m_players. UsesRouter also sets the game's
		// m_needDoors.
		w.Players.Add( new W.Player { Name = "Phero", UsesRouter = true, Icon = icon, Events = { W.Event( 21, "*", "*" ) } } );
		W.Scene room = w.AddScene( "Sroom", 64, 32 );
		room.PostFx = "Xnight";
		room.Music = "song";
		room.Back.Cols = 2;
		// Speed 50 is read as 0.5, and Fx names the effect the layer defaults to.
		room.Masks[1] = new W.Layer { Back = new W.Bg( 64, 32 ) { Rows = 0 }, On = true, Fx = "Xnight", Speed = 50 };
		W.Place p = w.Put( room, "Ohero", 20, 24 );
		p.DepthOffset = 3; p.Alpha = true;
		p.Paths = new System.Collections.Generic.List<W.Spot>[8];
		// WaitMs 1500 is read as a spot duration of 1.5 seconds.
		p.Paths[2] = new System.Collections.Generic.List<W.Spot> { new W.Spot { Name = "a", X = 5, Y = 6, Speed = 2, WaitMs = 1500 } };
		p.Sheets = new W.Sheet[8];
		// Each string is a row of the sheet and '#' is a cell that can't be walked. The third cell
		// of the first row is cell index 2, and the two rows give six cells in all.
		p.Sheets[0] = W.Sheet.Grid( "..#", ".#." );
		p.Sheets[0].Cells[1].Bridges.Add( 5 );
		p.Sheets[0].Cells[1].Acts[3] = new W.Act { A = "Ohero", B = "hat", N = 7, Anim = "talk", Dir = -1 };
		// A scale pair is a y and a percent: { 10, 150 } is read as y 10 with a factor of 1.5.
		p.Scales.Add( new[] { 10, 150 } );
		// The '|' parts are sub-titles picked by m_sub. With two parts, m_sub 2 gives an empty
		// string.
		room.Labels.Add( new W.Label { Name = "sign", X = 1, Y = 2, W = 30, H = 10, Title = "Sign|Old sign^Panneau", SecondFlag = true } );
		room.Doors.Add( new W.Door { Name = "exit", X = 40, Y = 0, W = 8, H = 32, Title = "Out^Sortie" } );
		room.Events.Add( W.Event( 14, "Sroom", "" ) );
		W.Goal goal = W.MakeGoal( "quest", "begin", "end" );
		goal.States[1].Enter.Add( W.Cmd( "set", "b", "2" ) );
		room.Goals.Add( goal );
		// OnSuccess puts the sentence into the game's m_onSuccessSentences. The second language
		// has no voice list (null).
		W.Sentence hello = new W.Sentence { Id = 1, SpeakerName = "Ohero", Text = "Hi|Bye^Salut", OnSuccess = 7, Voices = new[] { new System.Collections.Generic.List<string> { "v1" }, null } };
		w.Dialogs.Add( new W.Dialog { Name = "Dchat", Sentences = { hello.Add( new W.Sentence { Id = 2, IsChoice = true, Text = "Yes" } ) }, OpeningIds = { 1 } } );
		// DurationMs 2500 is read as 2.5 seconds. The subtitle goes to language 1 only, so
		// language 0's list stays empty.
		w.Cinematics.Add( new W.Cinematic { Name = "Cintro", DurationMs = 2500, VideoFiles = "intro.mp4^intro_fr.mp4", Skippable = true }.Sub( 1, 500, 1500, "Bonjour" ) );
		w.Sounds.Add( new W.Sound { Name = "song", Data = new byte[] { 9, 8, 7 } } );
		return w;
	}

	[Fact]
	public void BootGivesTheScreenItsSizeAndClicksLandOnGamePixels( )
	{
		// A first boot with the default size, then a second one that replaces it; the asserts read
		// the second boot's values.
		Host.Boot( new W() );
		Host host = Host.Boot( new W { ScreenW = 640, ScreenH = 400 } );
		host.Frames( 1 );
		Assert.Equal( new Rectangle( 0, 0, 640, 400 ), G.ScreenRect );
		Assert.Equal( G.ScreenRect, G.ViewRect );
		// The view covers the whole screen here, so a click at screen pixel (10, 390) lands on the
		// same game pixel.
		host.Click( 10, 390 );
		Assert.Equal( ( 10, 390 ), ( Host.Game.m_input.ScreenX, Host.Game.m_input.ScreenY ) );
		// The built-in font gave way to the game's, loaded for the text language.
		Assert.Null( G.BuiltInFont );
		Assert.Same( Host.Game.m_latinFont, G.GetFont() );
		Assert.NotNull( Host.Game.m_latinFont.m_texture );
	}

	[Fact]
	public void EveryRecordComesBackAsWritten( )
	{
		W w = Full();
		Host.Boot( w ).Frames( 1 );
		Game g = Host.Game;
		Assert.Equal( new[] { "en", "fr" }, g.m_languages );
		Assert.Equal( "Francais", Localization.LanguageNames.m_texts[1] );
		Assert.Equal( new Color( 16 / 255f, 32 / 255f, 48 / 255f ), g.m_textColor );
		Assert.Equal( new Color( 87 / 255f, 230 / 255f, 87 / 255f ), g.m_unusedColor );

		Box b5 = g.m_scenario.FindBox( 5 ), b7 = g.m_scenario.FindBox( 7 );
		Assert.True( b5.m_isStarted && !b7.m_isStarted && b7.m_isSilent );
		Assert.Equal( Box.TYPE.DESTINY, b7.m_type );
		Assert.Same( b5, b7.m_waitsOn.Single() );
		Assert.Same( b7, b5.m_nextBoxes.Single() );
		Assert.Equal( "9", b7.m_onResolve.instructions[0].m_arguments[0] );

		// A lookup by the lower-cased uid still finds Ohero.
		Obj hero = g.FindObj( "ohero" );
		// The speeds 16 and 32 are the ones AddObj was given.
		Assert.Equal( new[] { 1, 2, 3, 4, 16, 32 }, new[] { hero.m_boxX, hero.m_boxY, hero.m_boxWidth, hero.m_boxHeight, hero.m_speedX, hero.m_speedY } );
		Assert.Equal( new Color( 1f, 0f, 0f ), hero.m_textColor );
		Assert.Equal( new[] { "Hero|Man", "Heros" }, hero.m_title.m_texts );
		Assert.Equal( 0.5f, hero.m_trailInterval );
		Assert.Equal( 6, hero.m_trailLength );
		Assert.Equal( 0.25f, hero.m_turnStepDuration );
		Assert.Equal( 8, hero.m_icon.m_width );
		Assert.Null( hero.m_hoverIcon );
		Assert.Equal( "Chapeau", hero.m_subObjs[0].m_title.m_texts[1] );
		Anim walk = hero.FindAnim( "walk" );
		Assert.Equal( PROFILE.CALM, walk.m_profile );
		Assert.Same( walk.m_dirs[AnimDir.FRONT], walk.m_defaultDir );
		Frame left = walk.m_dirs[AnimDir.LEFT].m_frames[0], front = walk.m_dirs[AnimDir.FRONT].m_frames[0];
		Assert.Equal( new Rectangle( 0, 0, 32, 16 ), left.m_rect );
		Assert.Equal( new Rectangle( 2, 3, 4, 5 ), left.m_subObjRects[0] );
		Assert.Equal( 3, left.m_mask.m_size );
		Assert.Equal( new Rectangle( 0, 0, 32, 16 ), left.m_source );
		Assert.Same( left.m_sprite, front.m_sprite );
		Assert.Equal( "Sroom", hero.m_sprites[2].m_sceneUid );
		Assert.Same( hero.m_sprites[3], hero.FindAnim( "talk" ).m_sprites.Single() );
		Assert.Equal( "Ohero", hero.m_events[0].m_param1 );
		Assert.Equal( "set", hero.m_events[0].m_script.instructions[0].m_commandName );
		Assert.Same( hero.m_sprites, g.FindObj( "Ocopy" ).m_sprites );

		Player pl = g.FindPlayer( "Phero" );
		Assert.Same( pl, g.m_players[1] );
		Assert.True( pl.m_usesRouter && g.m_needDoors );
		Assert.Equal( 21, pl.m_events[0].m_type );

		Scene room = g.FindScene( "Sroom" );
		Effect night = g.FindEffect( "Xnight" );
		Assert.Equal( new[] { 64, 32, 4, 2 }, new[] { room.m_width, room.m_height, room.m_gridColumns, room.m_gridRows } );
		Assert.Equal( 2, room.m_background.m_sprites.Length );
		Assert.Same( night, room.m_defaultPostEffect );
		Assert.Same( night, room.m_defaultMaskEffects[1] );
		Assert.Single( room.m_maskLayers[1].m_sprites );
		Assert.True( room.m_maskLayersShownAtStart[1] );
		Assert.Equal( 0.5f, room.m_maskSpeeds[1] );
		Assert.Equal( "song", room.m_music );
		SceneObj so = room.m_objs[0];
		Assert.Same( hero, so.m_obj );
		Assert.Equal( new[] { 20, 24, 16, 32, 3 }, new[] { so.m_x, so.m_y, so.m_speedX, so.m_speedY, so.m_depthOffset } );
		Assert.Same( so, room.m_alphaObjs.Single() );
		Spot spot = so.m_paths[2].spots[0];
		Assert.Equal( ( "a", 5, 6, 2, 1.5f ), ( spot.name, spot.x, spot.y, spot.speed, spot.duration ) );
		Sheet sheet = so.m_sheets[0];
		SceneCell c1 = sheet.m_mapCellByName["1_0"];
		Assert.Equal( 6, sheet.m_cells.Length );
		Assert.Equal( ( 1, 0, 24, 8 ), ( c1.m_column, c1.m_row, c1.GetPixelX(), c1.GetPixelY() ) );
		Assert.Equal( ( "Ohero", "hat", 7, "talk", -1 ), ( c1.m_useObjCursorUid, c1.m_useObjUid, c1.m_useObjBoxId, c1.m_useObjAnim, c1.m_useObjDir ) );
		Assert.False( sheet.m_cells[2].m_isWalkable );
		Assert.Contains( 1, sheet.m_primaryRouter.m_bridges[5].m_cells );
		Assert.NotNull( sheet.m_secondaryRouter );
		Assert.Equal( ( 10, 1.5f ), ( so.m_scaleYs[0], so.m_scales[0] ) );
		SceneLabel sign = room.m_labels[0];
		Assert.Equal( ( "sign", 1, 2, 30, 10, 16, false, true ), ( sign.m_name, sign.m_x, sign.m_y, sign.m_width, sign.m_height, sign.GetCentreX(), sign.m_isTag, sign.m_secondFlag ) );
		Assert.Equal( "Sign", sign.m_title.GetText() );
		sign.m_title.m_sub = 1;
		Assert.Equal( "Old sign", sign.m_title.GetText() );
		sign.m_title.m_sub = 2;
		Assert.Equal( "", sign.m_title.GetText() );
		Assert.Equal( ( "exit", 40, 8, "Sortie" ), ( room.m_doors[0].m_name, room.m_doors[0].m_x, room.m_doors[0].m_width, room.m_doors[0].m_title.m_texts[1] ) );
		Assert.True( room.m_hasFrameEvent );
		Goal goal = room.m_goals[0];
		Assert.Equal( ( "quest", "end", "set" ), ( goal.Name, goal.States[1].Name, goal.States[1].EnterScript.instructions[0].m_commandName ) );

		Dialog chat = g.FindDialog( "Dchat" );
		Sentence hello = chat.FindSentence( 1 );
		Assert.Equal( ( "Ohero", 7 ), ( hello.m_speakerName, hello.m_onSuccess ) );
		Assert.Equal( new[] { "Hi", "Bye" }, hello.m_text.GetParts() );
		Assert.Equal( "v1", hello.m_voice.GetVoice( 0 ) );
		Assert.Contains( hello, g.m_onSuccessSentences );
		Assert.Same( hello, chat.FindSentence( 2 ).m_parent );
		Assert.Equal( new[] { 1 }, chat.m_openingIds );

		Cinematic intro = g.FindCinematic( "Cintro" );
		Assert.Equal( ( 2.5f, "intro_fr.mp4", true ), ( intro.m_duration, intro.m_videoFiles[1], intro.m_isSkippable ) );
		Assert.Empty( intro.m_subtitles[0] );
		CinematicText sub = intro.m_subtitles[1].Single();
		Assert.Equal( ( 0.5f, 1.5f, "Bonjour" ), ( sub.m_start, sub.m_end, sub.m_text ) );

		// The sound is found by its name in capitals.
		Assert.Equal( new byte[] { 9, 8, 7 }, g.m_soundByName["SONG"].m_data );
		Assert.Equal( 16, g.m_menuBackgroundSprite.m_texture.width );
	}

	// The data asks for the system language; the settings, read after, win over it.
	[Fact]
	public void SettingsComeBackOnANewBoot( )
	{
		W w = Full();
		w.LangIsSystem = true;
		// Set before the boot because the boot reads the system language. It is put back only
		// after the second boot, which still sees French.
		Application.systemLanguage = SystemLanguage.French;
		Host host = Host.Boot( w );
		Game g = Host.Game;
		Assert.Equal( ( 1, 1, "Heros" ), ( g.m_textLanguage, g.m_audioLanguage, g.FindObj( "Ohero" ).m_title.GetText() ) );
		// These settings are changed on the running game and then saved; the audio language is
		// left at 1.
		g.m_textLanguage = 0; g.m_subtitle = SUBTITLE.MANUAL; g.m_soundVolume = 3; g.m_voiceVolume = 4; g.m_songVolume = 5;
		g.m_fontSize = 7; g.m_iconSize = 5; g.m_quality = QUALITY.LOW; g.m_optionNewgame = 2;
		g.SaveSettings();
		// The second boot reuses the first one's folder, so it reads the saved settings. Its text
		// language 0 wins over the French system language.
		Host.Boot( w, host.Folder );
		Application.systemLanguage = SystemLanguage.English;
		g = Host.Game;
		Assert.Equal( ( 0, 1, SUBTITLE.MANUAL, 3, 4, 5, 7, 5, QUALITY.LOW, 2 ),
			( g.m_textLanguage, g.m_audioLanguage, g.m_subtitle, g.m_soundVolume, g.m_voiceVolume, g.m_songVolume, g.m_fontSize, g.m_iconSize, g.m_quality, g.m_optionNewgame ) );
		// With the text language back to 0, the hero's title is the English one again.
		Assert.Equal( ( 1.5f, 256, "Hero" ), ( g.m_fontScale, g.m_iconWidth, g.FindObj( "Ohero" ).m_title.GetText() ) );
	}
}
