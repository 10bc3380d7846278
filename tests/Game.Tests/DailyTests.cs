// The daily level: unlock on the main menu, calendar, the level built from the date, the jelly wave, the win
// with its reward, and the continue offer. Dates come from the machine's clock, as the game's own.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DailyTests : Play
    {
        /// <summary>
        /// Date part only, so it compares equal to dates the code builds from year, month and day,
        /// such as CurDate and the calendar's cur_date.
        /// </summary>
        static DateTime Today { get { return DateTime.Now.Date; } }

        static GameController Game { get { return GameController.GAME; } }

        /// <summary>
        /// Takes the first output line that starts with "buttons:", drops those 8 characters and
        /// splits on spaces with empty parts removed; "buttons: daily settings" gives ["daily",
        /// "settings"]. First throws if no such line was printed.
        /// </summary>
        static string[] Buttons(string output)
        {
            string line = output.Split('\n').First(l => l.StartsWith("buttons:"));
            return line.Substring(8).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The grid part of the state print.</summary>
        static string Grid(string output) { return output.Substring(output.IndexOf('\n', output.IndexOf("hero: "))); }

        /// <summary>Index of the calendar cell that shows day 1 of the shown month.</summary>
        static int FirstCell() { return GameController.Interface.daily_cal.DAYS.FindIndex(d => d.activeSelf); }

        /// <summary>A fresh start past the unlock level, on the main menu with the daily open.</summary>
        void Menu(int hero = 0)
        {
            Start();
            // One level past daily_open_after_level makes the main menu show the unlock screen,
            // and pressing daily_ok leaves it, as UnlockOpensTheDailyOncePastItsLevel shows.
            Run("set player.cur_level " + (GameController.Player.daily_open_after_level + 1), "set player.cur_hero " + hero,
                "call GameController.goto_main_menu", "press daily_ok");
        }

        /// <summary>Today's daily, chosen on the calendar.</summary>
        void Daily(int hero = 0)
        {
            Menu(hero);
            // Day buttons are named by day of month, so "day_" + Today.Day picks today in the
            // month the calendar opens on.
            Run("press daily", "press day_" + Today.Day);
        }

        /// <summary>Both battery places get a battery, then a step lets the level check them.</summary>
        void Win()
        {
            // The batteries are placed by code rather than carried, so no pickup route through the
            // level is needed.
            foreach (Transform place in Game.level.lvl.battery_places) Game.add_obj("battery", place.position);
            // Any one step serves, because the step is what lets the level check the batteries;
            // the direction depends only on the hero's row, s above z 3.5 and w otherwise.
            Run(HeroCell.z > 3.5f ? "s" : "w");
        }

        [Fact]
        public void UnlockOpensTheDailyOncePastItsLevel()
        {
            Start();
            int after = GameController.Player.daily_open_after_level;
            // At exactly the unlock level the daily is still locked: its button only plays the
            // close sound and the menu stays.
            Run("set player.cur_level " + after, "call GameController.goto_main_menu", "press daily_locked");
            Assert.Contains("sound: daily_close", Out);
            Assert.Equal("main_menu", Screen);
            Assert.False(GameController.Player.daily_open);
            Assert.Contains("daily_locked", Buttons(Out));

            // Settings and back shows the main menu again, now past the unlock level, which brings
            // up the unlock screen and stores daily_open as 1 in the prefs.
            Run("set player.cur_level " + (after + 1), "press settings", "press settings_back");
            Assert.Equal("daily_unlocked", Screen);
            Assert.True(GameController.Player.daily_open);
            Assert.Contains("daily_open\t1", Prefs);
            Run("press daily_ok");
            Assert.Contains("daily", Buttons(Out));
            Assert.DoesNotContain("daily_locked", Buttons(Out));
        }

        [Fact]
        public void CalendarDayLoadsItsDaily()
        {
            Menu();
            Run("press daily");
            Assert.Equal("daily_calendar", Screen);
            string[] days = Buttons(Out).Where(b => b.StartsWith("day_")).ToArray();
            // Only past days and today are buttons: on the 15th of a month, day_1 to day_15.
            Assert.Equal(Enumerable.Range(1, Today.Day).Select(d => "day_" + d), days);
            Assert.Equal(1, GameController.Interface.daily_cal.DAYS.Count(d => d.activeSelf && d.transform.GetChild(2).gameObject.activeSelf));

            // First day of the previous month; with today 15 March 2024 this is 1 February 2024,
            // and prevM then lists all 29 of its days, the whole month being past.
            DateTime first = new DateTime(Today.Year, Today.Month, 1).AddMonths(-1);
            Run("press prevM");
            Assert.Equal(DateTime.DaysInMonth(first.Year, first.Month), Buttons(Out).Count(b => b.StartsWith("day_")));
            Run("press day_1");
            Assert.Equal(first, GameController.Player.CurDate);
            Assert.Equal("game_level", Screen);
            Assert.Equal("daily", Game.level.name);
        }

        [Fact]
        public void CalendarDatesReadTheSameUnderADayFirstCulture()
        {
            CultureInfo device = CultureInfo.CurrentCulture;
            // A German culture writes dates day first, so any date text parsed or printed with the
            // current culture would shift; the checks below must still see the same dates.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Menu();
                Assert.Equal(new DateTime(2017, 1, 23), GameController.Player.FirstDailyDate);
                Run("press daily");
                Assert.Equal(new DateTime(Today.Year, Today.Month, 1), GameController.Interface.daily_cal.cur_date);
                Assert.Equal(Today.Day, Buttons(Out).Count(b => b.StartsWith("day_")));
                DateTime last = new DateTime(Today.Year, Today.Month, 1).AddMonths(-1);
                Run("press prevM", "press day_23");
                Assert.Equal(new DateTime(last.Year, last.Month, 23), GameController.Player.CurDate);
                Assert.Equal("daily", Game.level.name);
            }
            finally
            {
                // Restored in finally so a failed assert does not leave the culture changed for
                // other tests.
                CultureInfo.CurrentCulture = device;
            }
        }

        [Fact]
        public void CalendarWeeksStartOnMondayAndMonthsStayBetweenFirstDailyAndToday()
        {
            Menu();
            Run("press daily");
            var cal = GameController.Interface.daily_cal;
            DateTime month = new DateTime(Today.Year, Today.Month, 1);
            // DayOfWeek counts from Sunday as 0, so (d + 6) % 7 puts Monday in column 0 and Sunday
            // in 6; a month starting on a Wednesday (3) begins at cell 2.
            Assert.Equal(((int)month.DayOfWeek + 6) % 7, FirstCell());
            // Columns are 50 apart starting at -150: column 0 at -150, column 6 at 150.
            Assert.Equal(-150f + 50f * (FirstCell() % 7), cal.DAYS[FirstCell()].transform.localPosition.x);
            // The month after today's is never reachable; Run returns the output, which reports
            // the refused press.
            Assert.Contains("is not interactable", Run("press nextM"));

            DateTime firstDaily = GameController.Player.FirstDailyDate;
            // Months between today's month and the first daily's month; today March 2024 and first
            // January 2017 give 24291 - 24205 = 86.
            int back = Today.Year * 12 + Today.Month - (firstDaily.Year * 12 + firstDaily.Month);
            // change_daily_cal by 1 - back and then one prevM move back months in all, landing on
            // the first daily's month.
            Run("call GameUi.change_daily_cal " + (1 - back), "press prevM");
            Assert.False(cal.prevM.interactable);
            Assert.True(cal.nextM.interactable);
            DateTime firstMonth = new DateTime(firstDaily.Year, firstDaily.Month, 1);
            Assert.Equal(((int)firstMonth.DayOfWeek + 6) % 7, FirstCell());
            string[] days = Buttons(Out).Where(b => b.StartsWith("day_")).ToArray();
            Assert.Equal("day_" + firstDaily.Day, days[0]);
            // The first month lists only days from the first daily onward: from the 23rd of a
            // 31-day month that is 31 - 23 + 1 = 9 buttons.
            Assert.Equal(DateTime.DaysInMonth(firstDaily.Year, firstDaily.Month) - firstDaily.Day + 1, days.Length);
            Assert.Contains("is not interactable", Run("press prevM"));
        }

        [Fact]
        public void DailyTakesTheHerosLimitsAndSavesThePointsItPasses()
        {
            int chief = 5;
            Daily(chief);
            Assert.Equal("daily", Game.level.name);
            GameController._chars c = Game.CHARS[chief];
            // The daily starts the hero with full life and a full shotgun, while grenades and
            // jetpacks start at 0 of their maximum.
            Assert.Contains("life: " + c.max_health + "/" + c.max_health + "   items: *shotgun " + c.max_shotgun + "/" + c.max_shotgun, Out);
            Assert.Contains("grenade 0/" + c.max_grenade + ", jetpack 0/" + c.max_jetpack, Out);

            // Zero means no point has been passed yet, which is also why an early death offers no
            // continue.
            Assert.Equal(Vector3.zero, GameController.Player.last_pos);
            int points = Game.level.DAILY_CP.Count;
            // The first point is on row 5; row 4 holds only pickups, so walk along it to a free cell of row 5.
            Run("w");
            // Cells 0 to 8 ordered by distance from x 4, ties keeping the lower x first: 4, 3, 5,
            // 2, 6 and so on; the first with no object on row 5 is taken.
            int free = Enumerable.Range(0, 9).OrderBy(x => Math.Abs(x - 4)).First(x => Game.get_obj(new Vector3(x, 0, 5), null) == null);
            // One step at a time from x 4 toward the free column, a for lower x and d for higher.
            for (int x = 4; x != free; x += Math.Sign(free - 4)) Run(free > 4 ? "d" : "a");
            Run("w");
            Assert.Equal(5f, HeroCell.z);
            // Passing a point removes it from DAILY_CP, stores the hero's spot on that row in
            // last_pos and copies the hero's item counts to the player.
            Assert.Equal(points - 1, Game.level.DAILY_CP.Count);
            Assert.Equal(new Vector3(HeroCell.x, 0, 5), GameController.Player.last_pos);
            Assert.Equal(Game.level.heroS.items.Select(i => i.count), GameController.Player.items.Select(i => i.count));
        }

        [Fact]
        public void SameDateGivesTheSameLevelAnotherDateAnother()
        {
            Daily();
            string today = Grid(Out);
            Run("press pause", "press pause_menu", "press daily", "press day_" + Today.Day);
            // Reloading the same date through the pause menu gives an identical grid, so the
            // layout depends on the date alone.
            Assert.Equal(today, Grid(Out));
            Run("press pause", "press pause_menu", "press daily", "press prevM", "press day_1");
            Assert.Equal("daily", Game.level.name);
            Assert.NotEqual(today, Grid(Out));
        }

        [Fact]
        public void WaveStartsOnTheFirstMoveAndKillsTheHeroItPasses()
        {
            Daily();
            // Standing still for this long neither starts the wave nor costs life; only the first
            // move starts it.
            Run("wait 450");
            Assert.Equal("game_level", Screen);
            Assert.True(Game.level.heroO.life > 0);
            Run("w");
            Assert.Contains("sound: jelly_wave_start", Out);
            Run("wait 450");
            Host.RunFrames();
            // The wave has gone past the hero's row; with last_pos still zero the death gives
            // dead_screen, not the continue offer.
            Assert.True(Game.share_objs.jelly_wave_z > HeroCell.z);
            Assert.Equal(0, Game.level.heroO.life);
            Assert.Equal("dead_screen", Screen);
        }

        [Fact]
        public void BothBatteriesWinTodaysDailyAndTakeCoinsPaysAndMarksIt()
        {
            Daily();
            // Kept to check that taking the coins adds the reward once and lowers the ad cooldown
            // by one.
            int coins = Coins, cooldown = GameController.AdMob.show_culldown;
            Win();
            Assert.Equal("fin_daily_screen", Screen);
            // The date reads day, month text and a two-digit year: for a 5 March 2024 win it
            // starts with "5 ", the month string and " '24".
            Assert.StartsWith(Today.Day + " " + GameController.Interface.int_to_months_str(Today.Month) + " '" + (Today.Year % 100).ToString("00"),
                GameController.Interface.fin_daily_complete_txt.text);
            Assert.Equal(new[] { "take_coins" }, Buttons(Out));

            Run("press take_coins");
            Assert.Equal("main_menu", Screen);
            Assert.Equal(coins + GameController.Player.fin_daily_cost, Coins);
            // The win is marked in PlayerPrefs under the date's ToString, which is also what the
            // calendar cell below reflects.
            Assert.True(PlayerPrefs.HasKey(Today.ToString()));
            Assert.Equal(cooldown - 1, GameController.AdMob.show_culldown);
            Run("press daily");
            // Today's cell sits Today.Day - 1 cells after day 1's; its child 1 shows the day as
            // won.
            GameObject cell = GameController.Interface.daily_cal.DAYS[FirstCell() + Today.Day - 1];
            Assert.True(cell.transform.GetChild(1).gameObject.activeSelf);
        }

        [Fact]
        public void OneBatteryIsNoWinAndTheRewardIsOnlyForTodaysFirstWin()
        {
            Daily();
            // One battery plus a step is no win, and the level goes on.
            Game.add_obj("battery", Game.level.lvl.battery_places[0].position);
            Run("w");
            Assert.Equal("game_level", Screen);
            Game.add_obj("battery", Game.level.lvl.battery_places[1].position);
            Run("s");
            Assert.Equal("fin_daily_screen", Screen);
            Run("press take_coins");
            int coins = Coins;

            Run("press daily", "press day_" + Today.Day);
            Win();
            // A second win of the same day offers only daily_menu, and the coins stay as they
            // were.
            Assert.Equal(new[] { "daily_menu" }, Buttons(Out));
            Run("press daily_menu");
            Assert.Equal(coins, Coins);

            DateTime past = new DateTime(Today.Year, Today.Month, 1).AddMonths(-1);
            // A past date's first win gives no coins either, yet it is still marked under its own
            // date key.
            Run("press daily", "press prevM", "press day_1");
            Win();
            Assert.Equal(new[] { "daily_menu" }, Buttons(Out));
            Run("press daily_menu");
            Assert.Equal(coins, Coins);
            Assert.True(PlayerPrefs.HasKey(past.ToString()));
        }

        [Fact]
        public void DyingPastZTenContinuesAtTheSavedSpotWithTheSavedItems()
        {
            Daily();
            // The first point beyond z 10, the row past which a death offers the continue.
            Transform point = Game.level.DAILY_CP.First(t => t.position.z > 10);
            Run("w");
            // As EV_dailypoints saves them when the hero passes that point: the spot, and the items (here full).
            GameController.Player.last_pos = new Vector3(point.position.x, 0, point.position.z);
            GameController.Player.items = Game.level.heroS.items.Select(i => new PlayerController.HeroItem {
                enable = true, count = i.maxcount, maxcount = i.maxcount, modifer = i.modifer, modifer_count = i.modifer_count }).ToList();
            // The wave kills the hero; last_pos lies past z 10, so the continue screen comes up
            // instead of dead_screen.
            Run("wait 450");
            Host.RunFrames();
            Assert.Equal("continue_daily", Screen);

            // The rewarded ad puts the hero back on last_pos with the saved item counts and full
            // life.
            Run("press continue_ad");
            Assert.Contains("ad: rewarded", Out);
            Assert.Equal("game_level", Screen);
            Assert.Equal("daily", Game.level.name);
            Assert.Equal(GameController.Player.last_pos, HeroCell);
            Assert.Equal(GameController.Player.items.Select(i => i.count), Game.level.heroS.items.Select(i => i.count));
            Assert.Equal(Game.level.heroS.max_life, Game.level.heroO.life);
        }

        [Fact]
        public void ContinueIsOfferedOnlyPastZTenAndOnlyOnce()
        {
            Daily();
            // z exactly 10 is not past 10, so the death goes straight to dead_screen.
            GameController.Player.last_pos = new Vector3(4, 0, 10);
            Run("call GameController.hero_dead");
            Assert.Equal("dead_screen", Screen);

            Run("press restart");
            GameController.Player.last_pos = new Vector3(4, 0, 11);
            Run("call GameController.hero_dead");
            Assert.Equal("continue_daily", Screen);
            // Declining leads to dead_screen, and a further death in the same run is not offered
            // the continue again.
            Run("press no_continue");
            Assert.Equal("dead_screen", Screen);
            Run("call GameController.hero_dead");
            Assert.Equal("dead_screen", Screen);
        }
    }
}
