using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void PlayThrowsGarbageAndTheRightCanScores()
    {
        using (Play play = Play.AfterTutorial())
        {
            play.Do("press Background playButtonPressed");
            play.Sort(6);
            Assert.Equal(6, Play.Game.score);
            Assert.Contains("Score \"6\"", play.Screen());
        }
    }
}
