// The actions a Message carries (Message.m_command).
public enum CMD
{
	TOUCH = 1,
	USE = 2,
	GIVE = 3,
	USE_ON = 4,
	SAY = 5,
	EXIT = 6,
	LOOK = 7,
	TALK = 8
}
