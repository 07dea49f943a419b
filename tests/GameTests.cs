using System.Linq;
using UnityEngine;
using Xunit;

public class OpeningTests : Play
{
	[Fact]
	public void OpeningGrantsTheFirstSpecialsAndShowsTheMenu()
	{
		Assert.Equal(new[] { "3", "1", "1" }, new[] { Text("lives"), Text("grenades"), Text("airstrikes") });
		Assert.True(Shown("credit") && Shown("start") && Shown("sound/on") && Shown("music/on"));
		Assert.False(Shown("back") || Shown("next") || Shown("pause"));
		Assert.NotNull(Camera.main.GetComponent<Skybox>().material);
		Assert.True(global.GetComponent<AudioSource>().isPlaying);
		Assert.Contains("GA screen GameReady", output.ToString());
		Send("Start_BTN");
		Open(fresh: false);
		Assert.Equal("2", Text("lives"));
	}
}
