/*
 * Checks start-up timing: Play is built unstarted, Player.Start is called by hand, and the texts
 * and menu must appear within 2 seconds, while gameplay music only follows after 1.5 more.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTheTextsOpensTheMenuAndStartsTheMusicAfterTheSplash()
    {
        using (var play = new Play(start: false))
        {
            Player.Start();
            play.Do("wait 2");
            string early = play.Take();
            Assert.Contains("read: localizedText_English.json", early);
            Assert.Contains("scene: MenuScreen", early);
            Assert.DoesNotContain("sound: GameplayMusic", early);
            play.Do("wait 1.5");
            Assert.Contains("sound: GameplayMusic", play.Take());
            Assert.Contains("CoinNumber \"0\"", play.Screen());
        }
    }
}
