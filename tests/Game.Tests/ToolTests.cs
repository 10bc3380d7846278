// Developer tools: the screenshot key, the debug overlays, the frame counter and aspect layout, the promo banner
// of the main menu and the splash.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ToolTests : Play
    {
        /// <summary>
        /// FindObjectOfType returns the first loaded active object of type T, or null when there is
        /// none, so callers assume a single instance of HR2_link, debug or loading.
        /// </summary>
        static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        /// <summary>
        /// Only the .png files in the screenshots folder under Data count, so tests see the shots
        /// the game wrote and no other files.
        /// </summary>
        string[] Shots() { return Directory.GetFiles(Path.Combine(Data, "screenshots"), "*.png"); }

        /// <summary>Width and height from a PNG's IHDR chunk, after checking the signature.</summary>
        static (int, int) PngSize(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, b.Take(8).ToArray());
            Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(b, 12, 4));
            // Reads four bytes as one big-endian integer: bytes 00 00 11 40 give 0x1140, which is
            // 4416.
            int Big(int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
            // The width follows the 8-byte signature, the 4-byte chunk length and the 4-byte
            // "IHDR" type, so it sits at offset 16 and the height at offset 20.
            return (Big(16), Big(20));
        }

        [Fact]
        public void KeyKWritesAPngOfTheAskedSizeAndLogsItsPath()
        {
            Start();
            Run("k");
            // Assert.Single returns the one file and fails on zero or several, so the key must
            // write exactly one shot.
            string shot = Assert.Single(Shots());
            Assert.Matches(@"screen_4416x2484_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", shot);
            // The logged path is built from Engine.DataPath and the shot's own file name, so the
            // log must name the same file that was found on disk.
            Assert.Contains("log: Took screenshot to: " + Path.Combine(Engine.DataPath, "screenshots", Path.GetFileName(shot)), Out);
            Assert.Equal((4416, 2484), PngSize(shot));
        }

        [Fact]
        public void AShotIsTakenOnceAndAFailedWriteIsRetried()
        {
            Start();
            // pow is set to 1 before the call, and the five frames give the shot time to be
            // written; it comes out at 2208x1242.
            Run("set make_screenshot.pow 1", "call make_screenshot.TakeHiResShot", "wait 5");
            Assert.Equal((2208, 1242), PngSize(Assert.Single(Shots())));

            // Without the folder the write throws and the request stays; it is written once the folder is back.
            string dir = Path.Combine(Data, "screenshots");
            // Deleting the folder recursively makes the next write throw.
            Directory.Delete(dir, true);
            Run("set make_screenshot.resWidth 100", "set make_screenshot.resHeight 50", "k");
            Assert.Contains("error:", Out);
            Directory.CreateDirectory(dir);
            // The five frames let the pending request run again now that the folder exists.
            Run("wait 5");
            // "error:" was in Out after the key and is gone here, so Out holds only the latest
            // Run's output.
            Assert.DoesNotContain("error:", Out);
            Assert.Equal((100, 50), PngSize(Assert.Single(Shots())));
        }

        [Fact]
        public void PingGridLabelsEachCellsObjectsAtItsScreenPoint()
        {
            Start();
            Run("call GameController.load_level lvl_4", "set debug.ping_grid true");
            Assert.Contains("gui label: hero", Out);
            Assert.Contains("gui label: battery", Out);
            Assert.Contains("gui label: iron_box", Out);
            int at = GUI.drawn.IndexOf("label: hero");
            Vector3 p = Camera.main.WorldToScreenPoint(HeroCell);
            // drawn and drawn_at are read at the same index, so each label's position sits beside
            // its text; the last argument compares to three decimal places.
            Assert.Equal(p.x - 10, GUI.drawn_at[at].x, 3);
            // WorldToScreenPoint measures y from the bottom while GUI rects measure it from the
            // top, so the screen height minus p.y flips it before the 20 offset.
            Assert.Equal(UnityEngine.Screen.height - p.y - 20, GUI.drawn_at[at].y, 3);
            Run("set debug.ping_grid false");
            Assert.DoesNotContain("gui label", Out);
        }

        [Fact]
        public void OverlaysPreferBoxContentThenFloorObjectsAndShowScoresInASmallerWindow()
        {
            Start();
            Run("call GameController.load_level lvl_4", "set debug.ping_grid true", "set debug.ping_grid_Fobj true");
            Assert.Contains("gui label: battery_place", Out);
            Assert.Contains("gui label: charging_place", Out);
            // With floor objects on, cells show what lies on the floor, and the hero label no
            // longer appears.
            Assert.DoesNotContain("gui label: hero", Out);
            // Box (2,2) holds a coin; the iron box holds nothing.
            Run("set debug.ping_box_content true");
            // Exactly two labels, in this order: the coin of box (2,2), then "null" for the empty
            // iron box.
            Assert.Equal(new[] { "label: coin", "label: null" }, GUI.drawn.Where(d => d.StartsWith("label")).ToArray());
            // A* scores: 13x13 cells round the hero (1,1) of the 11x11 grid, clipped to it: x and z in 0..7.
            Run("set debug.ping_grid false", "set debug.ping_grid_Fobj false", "set debug.ping_box_content false", "set debug.show_astar true");
            // Clipping 1-6..1+6 to the grid leaves 8 values on each axis, and 8 × 8 gives 64 score
            // labels.
            Assert.Equal(64, GUI.drawn.Count(d => d.StartsWith("label")));
            Assert.Equal(2, GUI.drawn.Count(d => d == "box: "));
        }

        [Fact]
        public void PrintDbgStacksNewestFirstAndTheUnlockSwitchHasNoButton()
        {
            Start();
            Run("call debug.print_dbg one", "call debug.print_dbg two");
            // Each print is put in front of the older text and is followed by "\n ", which gives
            // "two\n one\n ".
            Assert.Equal("two\n one\n ", One<debug>().TXT.text);

            Run("call GameController.goto_main_menu", "press settings", "press debug_unlock_cp");
            Assert.Contains("no button 'debug_unlock_cp' on screen", Out);
            Assert.Contains(" unlock_checkpoints ", Out);
            // The failed press leaves the flag off.
            Assert.False(GameController.Player.unlock_checkpoints);
            // The switch itself stays in debug; only a test's own call reaches it.
            Image image = new GameObject("flag").AddComponent<Image>();
            // The switch flips the player's flag and colours the given image green for on and red
            // for off.
            One<debug>().switch_unlock_CP(image);
            Assert.True(GameController.Player.unlock_checkpoints);
            Assert.Equal(Color.green, image.color);
            Run("press settings_back", "press settings");
            // With the flag on, reopening the settings no longer lists " unlock_checkpoints ".
            Assert.DoesNotContain(" unlock_checkpoints ", Out);
            One<debug>().switch_unlock_CP(image);
            Assert.False(GameController.Player.unlock_checkpoints);
            Assert.Equal(Color.red, image.color);
        }

        [Fact]
        public void FpsOptionShowsTheCounter()
        {
            Boot(printFps: true);
            Run("wait 60");
            // \r?\n accepts either line ending after the counter line.
            Assert.Matches(@"counter: fps (28|32) size\(720\.0, 1280\.0\) / \(720\.0, 1280\.0\)\r?\n", Out);
        }

        [Fact]
        public void RotatingTheDeviceLaysOutTheMenuUnlessTheOrientationIsHeld()
        {
            StartAtMenu();
            set_fps fps = GameController.FpsSettings;
            Assert.DoesNotContain("counter:", Out);
            // Portrait (720x1280): the menu's level and other blocks stacked, no title, the larger view.
            Assert.Same(GameController.Interface.level_UI_root.parent, fps.MAIN.levels);
            Assert.Equal(new Vector3(0, 135, 0), fps.MAIN.levels.localPosition);
            Assert.Equal(new Vector3(0, -185, 0), fps.MAIN.other.localPosition);
            Assert.False(fps.MAIN.GAMELABLE.activeSelf);
            // 0.5625 is 720/1280, width over height: 8.94 × (0.645 + 0.9975 × 0.355) ≈ 8.932.
            Assert.Equal(8.94f * (0.645f + (1.56f - 0.5625f) * 0.355f), Camera.main.orthographicSize, 3);
            Run("call analytic.report_screen_orintation");
            Assert.Contains("analytics: screen_vertical", Out);

            Run("rotate", "call analytic.report_screen_orintation");
            Assert.Contains("size: 1280x720", Out);
            Assert.Contains("analytics: screen_horizontal", Out);
            Assert.Equal(new Vector3(190, -35, 0), fps.MAIN.levels.localPosition);
            Assert.Equal(new Vector3(-190, -35, 0), fps.MAIN.other.localPosition);
            Assert.True(fps.MAIN.GAMELABLE.activeSelf);
            // In landscape the ratio is 1280/720 ≈ 1.778, so 8.94 × (0.645 − 0.2178 × 0.355) ≈
            // 5.075, a smaller view than in portrait.
            Assert.Equal(8.94f * (0.645f + (1.56f - 1280f / 720f) * 0.355f), Camera.main.orthographicSize, 3);
            // The menu's scale is the MAIN.scale curve read at the landscape ratio.
            Assert.Equal(fps.MAIN.scale.Evaluate(1280f / 720f), fps.MAIN.main.localScale.x, 3);

            // Held in landscape from the settings, the device's turn leaves the screen; let go, it turns back.
            Run("press settings", "press lock_orientation", "rotate");
            Assert.Contains("the screen holds its orientation", Out);
            Assert.Contains("size: 1280x720", Out);
            Run("press lock_orientation", "rotate");
            Assert.Contains("size: 720x1280", Out);
        }

        [Fact]
        public void PromoBikeDodgesSkullsBlinksAndOpensItsLink()
        {
            Start();
            Run("call GameController.goto_main_menu");
            HR2_link promo = One<HR2_link>();
            float skullX = promo.skull.localPosition.x;
            var bikeY = new System.Collections.Generic.HashSet<float>();
            var blink = new System.Collections.Generic.HashSet<bool>();
            // Over 150 frames the bike must stay within 30..90 in y. It must take more than ten
            // distinct heights, and tap2play must show both active states, which means it blinked.
            for (int i = 0; i < 150; i++)
            {
                Engine.Frame();
                bikeY.Add(promo.bike.localPosition.y);
                blink.Add(promo.tap2play.activeSelf);
                Assert.InRange(promo.bike.localPosition.y, 30f, 90f);
            }
            Run("show");
            Assert.True(bikeY.Count > 10);
            Assert.Equal(2, blink.Count);
            Assert.Contains("sound: hr2_link_hit", Out);
            Assert.Contains("effect: hr2_bones", Out);
            Assert.NotEqual(skullX, promo.skull.localPosition.x);
            Run("press HR2_link");
            // The opened URL is the promo's own HR2_android_link field.
            Assert.Contains("url: " + promo.HR2_android_link, Out);
        }

        [Fact]
        public void SkullWrapsRoundAndHitsAtMostOncePerPass()
        {
            Start();
            Run("call GameController.goto_main_menu");
            HR2_link promo = One<HR2_link>();
            int hits = 0, passHits = 0, wraps = 0;
            float last = promo.skull.localPosition.x;
            for (int i = 0; i < 200; i++)
            {
                // Clearing the happenings before each frame makes the count below that one frame's
                // hits only.
                Engine.Happenings.Clear();
                Engine.Frame();
                int hit = Engine.Happenings.Count(h => h == "sound: hr2_link_hit");
                hits += hit;
                passHits += hit;
                float x = promo.skull.localPosition.x;
                // Otherwise the skull only moves toward smaller x, so a rise in x marks a wrap;
                // the hit count for the pass starts again there.
                if (x > last)
                {
                    wraps++;
                    passHits = 0;
                    // Each wrap places the skull at 105 with its renderer enabled.
                    Assert.Equal(105f, x);
                    Assert.True(promo.skullMR.enabled);
                }
                Assert.InRange(passHits, 0, 1);
                last = x;
            }
            // 100 units a second over 210 units: a pass takes about 63 frames.
            Assert.Equal(3, wraps);
            // Each pass hits at most once, and over the run there must be at least as many hits as
            // wraps.
            Assert.True(hits >= wraps);
        }

        [Fact]
        public void SplashFadesToNothingBeforeTheGameLoads()
        {
            Host = new GameHost(Data, 1);
            Engine.LoadNow("loading", false);
            Image image = One<loading>().ProgressImage;
            float alpha = 1f;
            int frames = 0;
            // The 100-frame cap makes a splash that never ends fail the assertions below instead
            // of looping forever.
            while (!GameController.GAME && frames < 100)
            {
                Engine.Frame();
                frames++;
                // The alpha may never rise between frames, so the fade only goes down.
                Assert.True(image.color.a <= alpha);
                alpha = image.color.a;
            }
            // The fade must end at exactly zero, after 29 to 31 frames.
            Assert.Equal(0f, alpha);
            Assert.InRange(frames, 29, 31);
            // RunFrames carries on from the loaded game, and the first start shows the intro's
            // first cutscene.
            Host.RunFrames();
            Assert.Equal("cutscene_01", Screen);
        }
    }
}
