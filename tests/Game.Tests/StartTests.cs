// The start: splash, GAME, the first level on a fresh data folder, the main menu afterwards.
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class StartTests : Play
    {
        [Fact]
        public void FirstStartPlaysLevelOneAndTheNextShowsTheMenu()
        {
            Start();
            Assert.Equal("game_level", Screen);
            Assert.Contains("level: lvl_1", Out);
            float x = HeroCell.x;
            Run("d");
            Assert.Equal(x + 1, HeroCell.x);
            Assert.Contains("hero: " + (int)(x + 1) + ",", Out);
            Run("quit");
            Assert.True(Host.Quit);

            Start();
            Assert.Equal("main_menu", Screen);
            Assert.True(Directory.Exists(Path.Combine(Data, "screenshots")));
        }
    }
}
