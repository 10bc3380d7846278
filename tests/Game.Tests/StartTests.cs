// The start: splash, GAME, lvl_1's intro and the level on a fresh data folder, the main menu afterwards.
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class StartTests : Play
    {
        [Fact]
        public void FirstStartPlaysTheIntroThenLevelOneAndTheNextShowsTheMenu()
        {
            Boot();
            // The intro's scenes play on by themselves until the last one waits for a tap.
            Assert.Equal("cutscene_01", Screen);
            Assert.Contains("level: lvl_1", Out);
            Assert.Contains("sound: cutscene_02", Out);
            Assert.Contains("cutscene: scene 3 of 3, waiting for a tap", Out);
            Assert.DoesNotContain("hints:", Out);
            Run("d");
            Assert.Equal("cutscene_01", Screen);
            Run("tap 4 4");
            // EV_level_01_start: the earthquake, the question over the hero, then the level with the move hint.
            Assert.Contains("sound: earthsquake\n  effect: blue_question\n", Out.Replace("\r", ""));
            Assert.Equal("game_level", Screen);
            Assert.Contains("hints: tutor_move", Out);
            Run("d");
            Assert.Contains("hero: 2,1", Out);
            Assert.DoesNotContain("hints:", Out);
            Run("quit");
            Assert.True(Host.Quit);

            Start();
            Assert.Equal("main_menu", Screen);
            Assert.True(Directory.Exists(Path.Combine(Data, "screenshots")));
        }
    }
}
