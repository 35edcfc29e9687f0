/*
 * Checks that a first start on a new data folder opens the tutorial over its map.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void NewPlayerGoesIntoTheTutorialMap()
    {
        Play.Start();
        string screen = Play.Do("show");
        Assert.Contains("MapView/", screen);
        Assert.Contains("TutorialView/", screen);
    }
}
