// SceneObj.DrawSpeech compares the subtitle setting with PREV: PREV has the value of SUBTITLE.NONE.
public enum PLAYMODE
{
	PREV = 0
}
