using Xunit;
public class SmokeTest : GameTest
{
    [Fact]
    public void Starts()
    {
        Play();
        ShootUp();
        Assert.Contains("scene Game", Shown());
        Assert.Empty(UnityEngine.EngineHost.Errors);
    }
}
