/*
 * Checks that a never-started data folder opens the tutorial and that the next start opens the
 * menu.
 */
using Xunit;

public class LaunchTests {
	[Fact]
	public void FirstStartOpensTutorialLaterStartsOpenTheMenu() {
		string data = Play.NewData(false);
		Assert.Contains("Scene: TutorialScene", Play.Host(data, "show"));
		string later = Play.Host(data, "show");
		Assert.Contains("Scene: MainMenuScene", later);
		Assert.Contains("[playgames] signed in", later);
	}
}
