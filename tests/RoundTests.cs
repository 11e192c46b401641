/*
 * Drives full rounds through the Play harness after the tutorial and checks the resulting game
 * state and screen text. Each test presses the play button first, then swipes or sorts, and reads
 * results from Play.Game, the rendered screen and the can order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Takes every scene object's TrashCan, orders the cans left to right by x position and joins
    /// their types, so "3,1,2,4" describes the row as it appears.
    /// </summary>
    static string Cans() => string.Join(",", Engine.SceneObjects.Select(g => g.GetComponent<TrashCan>()).Where(c => c != null)
        .OrderBy(c => c.transform.position.x).Select(c => c.trashCanType));

    [Fact]
    public void TheDinoThrowsTheLevelsColoursAndTheRightCanScores()
    {
        using (Play play = Play.AfterTutorial())
        {
            play.Do("press Background playButtonPressed");
            var seen = new HashSet<string>();
            for (int i = 0; i < 12; i++)
            {
                // Tags are collected before each sort so the pieces held at round start are
                // counted too.
                seen.UnionWith(Play.Game.garbageItemsHolder.Select(g => g.tag));
                play.Sort(1);
            }
            Assert.Equal(12, Play.Game.score);
            Assert.Contains("Score \"12\"", play.Screen());
            Assert.Subset(new HashSet<string> { "GarbageType1", "GarbageType2", "GarbageType3" }, seen);
            Assert.True(Play.Game.gameSpeed < -1f, "the game speeds up");
        }
    }

    [Fact]
    public void APieceInTheWrongCanEndsTheRound()
    {
        using (Play play = Play.AfterTutorial())
        {
            play.Do("press Background playButtonPressed");
            play.Sort(2);
            GarbageItem piece = play.NextPiece();
            // Swipes left when no front can matches the piece's tag or that can sits right of x =
            // 0, otherwise right, then drops the piece.
            play.Do(Play.FrontCan(piece.tag) == null || Play.FrontCan(piece.tag).transform.position.x > 0 ? "swipe left" : "swipe right", "wait 0.2", "swipe down", "wait 2");
            Assert.True(Play.Game.gameOver);
            Assert.Contains("GameOverText \"Game over\"", play.Screen());
        }
    }

    [Fact]
    public void SwipingTheStripTurnsTheCansAndTheCanInFrontTakesThePiece()
    {
        using (Play play = Play.AfterTutorial(2, ("level2Unlocked", 1)))
        {
            play.Do("press Background playButtonPressed");
            Assert.Equal("3,1,2,4", Cans());
            play.Do("swipe cans right");
            // Swiping right moves the last can to the front: 3,1,2,4 becomes 4,3,1,2; two left
            // swipes then give 3,1,2,4 and 1,2,4,3.
            Assert.Equal("4,3,1,2", Cans());
            play.Do("swipe cans left", "swipe cans left");
            Assert.Equal("1,2,4,3", Cans());
            play.Sort(3);
            Assert.Equal(3, Play.Game.score);
        }
    }
}
