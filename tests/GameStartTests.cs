using Xunit;

public class GameStartTests : GameTest
{
    [Fact]
    public void IndustryBuildsItsStartingCard()
    {
        SkipTutorials();
        Run("scene Cards", "wait 10");

        Assert.Contains(UnityEngine.Object.FindObjectsOfType<UpgradeCard>(), c => c.Data.Id == 100);
    }
}
