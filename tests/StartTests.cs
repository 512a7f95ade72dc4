using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartLoadsGameSceneWithoutAnException()
    {
        Isolated.Run(() =>
        {
            string output = Game.Play("frames 5\n");
            Assert.NotNull(GameObject.Find("GameScene"));
            Assert.Null(GameObject.Find("StartScene"));
            Assert.DoesNotContain("Exception", output);
        });
    }
}
