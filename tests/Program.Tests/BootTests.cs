using Xunit;

public class BootTests
{
	[Fact]
	public void BootOpensTheMainMenu()
	{
		Host host = Host.Boot( new GameWriter() );
		host.Frames( 3 );
		Assert.True( Host.Game.m_menuGame.IsOpen() );
		Assert.Equal( 1, Host.Game.m_menuGame.m_page );
	}

	// With the developer flag off the menu opens on the first of new game and continue that has
	// a sprite.
	[Fact]
	public void BootOpensOnThePageTheStartSpritesChoose()
	{
		GameWriter w = new GameWriter();
		w.Start[1] = new GameWriter.Spr();
		Host.Boot( w ).Frames( 1 );
		Assert.Equal( 9, Host.Game.m_menuGame.m_page );
		w.Start[0] = new GameWriter.Spr();
		Host.Boot( w ).Frames( 1 );
		Assert.Equal( 8, Host.Game.m_menuGame.m_page );
	}
}
