/*
 * Lets scene 1 run 300 frames and requires that nothing logs an error.
 */
using Xunit;

public class SceneStartTests : SceneTest
{
    [Fact]
    public void Scene1_RunsThreeHundredFramesWithoutErrors()
    {
        Run("frames 300");
        Assert.Empty(Errors);
    }
}
