using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void StartRunsTheGame()
	{
		Play.Boot();
		Assert.Equal(0, Global.Flag & Global.FLAG_PAUSE);
	}
}
