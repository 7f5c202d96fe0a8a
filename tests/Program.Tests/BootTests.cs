using Xunit;

public class BootTests
{
	[Fact]
	public void BootOpensTheMainMenu()
	{
		Host host = Host.Boot( new GameWriter() );
		host.Frames( 3 );
		Assert.True( Host.Game._228.__23() );
		Assert.Equal( 1, Host.Game._228._34 );
	}
}
