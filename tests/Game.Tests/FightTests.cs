// Fight: items and their aims, attacks, the enemies' turn, death and checkpoints (lvl_2 items, lvl_3 enemies).
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FightTests : Play
    {
        static GameController Game { get { return GameController.GAME; } }
        static PlayerController Hero { get { return Game.level.heroS; } }
        static int Life { get { return Game.level.heroO.life; } }
        static PlayerController.HeroItem Item(string name) { return Hero.items[Hero.item_I(name)]; }
        static LevelObject ObjAt(int x, int z) { return Game.get_obj(new Vector3(x, 0, z), null); }
        static Enemy EnemyAt(int x, int z) { return Game.level.ENES.First(e => e.OBJ.ToPosition == new Vector3(x, 0, z)); }
        static string Text(Button item) { return item.transform.GetChild(0).GetComponent<Text>().text; }

        /// <summary>A point of the aim on cell x,z: 'C' shown and tappable, 'o' shown, '-' hidden, ' ' none.</summary>
        static char Point(Aim aim, int x, int z)
        {
            foreach (var p in aim.chain.SelectMany(c => c.Parts))
                if (Mathf.RoundToInt(p.PointTransform.position.x) == x && Mathf.RoundToInt(p.PointTransform.position.z) == z)
                    return !p.PointObject.activeSelf ? '-' : p.PointCollider && p.PointCollider.enabled ? 'C' : 'o';
            return ' ';
        }

        /// <summary>Loads a level as the menu does, then seeds Random so its enemies move the same way whatever ran before.</summary>
        void Load(string level)
        {
            if (Host == null) Start();
            Run("call GameController.load_level " + level);
            UnityEngine.Random.InitState(1);
        }

        [Fact]
        public void ItemsArePickedUpAndSwitchedSkippingDisabledOrEmptyOnes()
        {
            Load("lvl_2");
            Assert.All(Hero.items, i => Assert.False(i.enable));
            Assert.DoesNotContain("item_shotgun", Out);
            Run("d", "w");
            Assert.Contains("items: *shotgun 2/2, grenade 1/2, jetpack 1/1 off", Out);
            Assert.Contains("buttons: pause tap_area item_shotgun item_grenade", Out);
            Assert.Equal("1/2", Text(GameController.Interface.it_grenade));
            Run("tab");
            Assert.Equal(1, Hero.cur_item);
            Assert.True(Item("grenade").AIM.gameObject.activeSelf);
            Assert.False(Item("shotgun").AIM.gameObject.activeSelf);
            Run("tab");
            Assert.Equal(0, Hero.cur_item);
            Run("press item_grenade");
            Assert.Equal(1, Hero.cur_item);
            Run("w");
            Assert.Contains("shotgun 2/2 +2, *grenade", Out);
            Assert.Equal("2", Hero.items[0].modiferT.text);
            Assert.True(Hero.items[0].modiferT.transform.parent.gameObject.activeSelf);
        }

        [Fact]
        public void AimShowsItsTargetsByTheItemsRules()
        {
            Load("lvl_2");
            Run("d", "w", "w");   // hero (2,3): barrel (4,3) right, wall (0,3) left, (2,5) above
            Aim gun = Item("shotgun").AIM;
            // Shotgun: every free cell of a line is shown, a target is tappable and ends its line, a wall ends it too.
            Assert.Equal("oC-", new string(new[] { Point(gun, 3, 3), Point(gun, 4, 3), Point(gun, 5, 3) }));
            Assert.Equal("o--", new string(new[] { Point(gun, 2, 4), Point(gun, 2, 5), Point(gun, 2, 6) }));
            // Grenade (force_aim): only the last cell, whatever stands there, a wall too; the cells on the way hidden.
            Run("tab");
            Aim grenade = Item("grenade").AIM;
            Assert.Equal("-C-C-C", new string(new[] { Point(grenade, 3, 3), Point(grenade, 4, 3), Point(grenade, 1, 3),
                Point(grenade, 0, 3), Point(grenade, 2, 2), Point(grenade, 2, 1) }));
            // Jetpack (force_aim, only_empty_grid): only an empty landing cell.
            Hero.set_item_enable("jetpack", true);
            Run("tab");
            Aim jet = Item("jetpack").AIM;
            Assert.True(jet.gameObject.activeSelf);
            Assert.Equal("---C", new string(new[] { Point(jet, 4, 3), Point(jet, 0, 3), Point(jet, 2, 5), Point(jet, 2, 1) }));
            // An empty item shows its aim in the reload material, with nothing to tap.
            Hero.set_item_count("shotgun", 0);
            Game.set_hero_item(0);
            Assert.Equal('o', Point(gun, 4, 3));
            Assert.Equal("aim_shotgun_reload", gun.chain[0].Parts[0].PointRenderer.sharedMaterial.name);
        }

        [Fact]
        public void TappingAnAimedCellShootsThrowsAndBlastsButATapOffTheAimDoesNothing()
        {
            Load("lvl_2");
            Run("d", "w", "w");
            Run("tap 3 3");   // shown but nothing to hit there: not tappable
            Assert.Equal(2, Item("shotgun").count);
            Assert.DoesNotContain("shotgun_fire", Out);
            Run("tap 4 3");   // the barrel: shot, then it blows up
            Assert.Contains("sound: shotgun_fire_pup", Out);
            Assert.Contains("sound: bang", Out);
            Assert.Null(ObjAt(4, 3));
            Assert.Equal(1, Item("shotgun").count);
            Run("s", "s", "d", "d", "d", "d", "press item_grenade");   // hero (6,1): grenade lands on (8,1)
            Assert.Equal('C', Point(Item("grenade").AIM, 8, 1));
            Run("tap 8 1");
            Assert.Contains("sound: throwing", Out);
            Assert.Contains("effect: bang_wave", Out);
            Assert.Equal("iron_box", ObjAt(8, 3).name);   // pushed up from (8,2) by the blast
            Assert.Null(ObjAt(8, 2));
            Assert.Equal(0, Item("grenade").count);
            Assert.Equal(0, Hero.cur_item);   // the last grenade gone: back to the shotgun
            Assert.Equal(new Vector3(6, 0, 1), HeroCell);
        }

        [Fact]
        public void PowerUpChargesGoFirstThenPlainShots()
        {
            Load("lvl_2");
            Run("d", "w", "w");   // the power-up: shotgun full and two powered charges
            Assert.Equal("shotgun_powerUP", Item("shotgun").modifer);
            Run("tap 4 3");
            Assert.Contains("sound: shotgun_fire_pup", Out);
            Assert.Equal(1, Item("shotgun").modifer_count);
            Run("d", "d", "d", "w");   // hero (5,4), the box (8,4) in line; two steps reloaded the shotgun
            Assert.Equal(2, Item("shotgun").count);
            Run("tap 8 4");
            Assert.Contains("sound: shotgun_fire_pup", Out);
            Assert.Null(ObjAt(8, 4));
            Assert.Equal("", Item("shotgun").modifer);
            Assert.False(Item("shotgun").modiferT.transform.parent.gameObject.activeSelf);
            Run("s", "s", "tap 8 2");   // the iron box: a plain shot
            Assert.Contains("sound: shotgun_fire", Out);
            Assert.DoesNotContain("shotgun_fire_pup", Out);
        }

        [Fact]
        public void AfterTheHerosTurnAnAlarmedEnemyNextToHimAttacksAndTheHeartsShowIt()
        {
            Load("lvl_3");
            Enemy mops = EnemyAt(3, 2), spider = EnemyAt(1, 9), other = EnemyAt(2, 6);
            Assert.Equal(5, mops.alarmed);   // the hero (1,1) within its alarm range
            Run("tab");   // the grenade is empty: on to the jetpack
            Assert.Equal(2, Hero.cur_item);
            Run("tap 3 1");   // jump next to the mops: only alarmed enemies act this turn
            Assert.Equal(new Vector3(3, 0, 1), HeroCell);
            Assert.Contains("sound: jelly_attack", Out);
            Assert.Equal(1, Life);
            Assert.Equal('o', Point(mops.AimIndicator, 3, 1));
            Assert.Equal(new Vector3(3, 0, 2), mops.OBJ.ToPosition);
            Assert.Equal(new Vector3(1, 0, 9), spider.OBJ.ToPosition);
            Assert.Equal(new Vector3(2, 0, 6), other.OBJ.ToPosition);
            Image[] hearts = GameController.Interface.hero_life;
            Assert.Equal(new[] { true, true, false }, hearts.Select(h => h.gameObject.activeSelf));
            Assert.Equal(new[] { new Color(1, 1, 1), new Color(0, 0, 0) }, hearts.Take(2).Select(h => h.color));
        }

        [Fact]
        public void EnemiesAreAlarmedWithinRangeByPathAndStepAlongTheShortestPath()
        {
            Load("lvl_3");
            Assert.Equal(0, EnemyAt(2, 6).alarmed);   // 5 rows away
            Assert.Equal(0, EnemyAt(1, 9).alarmed);
            LevelObject hero = Game.level.heroO;   // (1,1); from (1,5) the way round the wall row z4 takes 8 steps
            Assert.False(Game.astar_alarm(new Vector3(1, 0, 5), hero, 7, true));
            Assert.True(Game.astar_alarm(new Vector3(1, 0, 5), hero, 8, true));
            Assert.Equal(new Vector3(2, 0, 5), Game.astar(new Vector3(1, 0, 5), hero, 10));
            Assert.Equal(-1f, Game.astar(new Vector3(1, 0, 5), hero, 7).x);
            Enemy mops = EnemyAt(3, 2);
            Run("w");   // the alarmed mops follows: a step to a cell next to the hero (1,2)
            Assert.Equal(new Vector3(2, 0, 2), mops.OBJ.ToPosition);
            Assert.Equal(2, Life);
        }

        [Fact]
        public void AnEnemyAttacksAVictimInItsAimToo()
        {
            Load("lvl_3");
            Run("d d d w w w w d d d w".Split(' '));   // the hero at (7,6) below the victim (7,9)
            Enemy spider = Game.level.ENES.First(e => e.name == "spider");
            Assert.Equal("victim", spider.target.name);
            Run("w");   // the spider, three cells left of the victim, shoots it
            Assert.Contains("sound: jelly_attack", Out);
            Assert.Empty(Game.level.VICTIMS);
            Assert.Contains(new Vector3(7, 0, 9), GameController.Player.dead_victims);
            Assert.Equal(2, Life);
        }

        [Fact]
        public void AtZeroLifeTheDeadScreenComesAndRestartReloadsTheLevel()
        {
            Load("lvl_3");
            // Hit once on landing; then, with one mops below and one beside, shooting the lower one lets the other hit.
            Run("tab", "tap 3 1", "d", "a", "d", "w", "w", "d", "w", "w");
            Assert.Equal(1, Life);
            Run("tap 5 4");
            Assert.Equal("dead_screen", Screen);
            Assert.False(Game.level.heroT);
            Assert.Contains("analytics: fail_lvl_3", Out);
            Assert.DoesNotContain("ad:", Out);
            Run("press restart");
            Assert.Equal("game_level", Screen);
            Assert.Equal(new Vector3(1, 0, 1), HeroCell);
            Assert.Equal(2, Life);
            Assert.Equal(1, Item("jetpack").count);
            Assert.Equal(3, Game.level.ENES.Count);
        }

        [Fact]
        public void EveryMaxCulldownthDeathShowsAnInterstitialFirstUnlessCheckpointsAreBought()
        {
            Load("lvl_3");
            AdMobAds ads = Object.FindObjectOfType<AdMobAds>();
            Run("call GameController.hero_dead");
            Assert.Equal("dead_screen", Screen);
            Assert.Equal(1, ads.show_culldown);
            Assert.DoesNotContain("ad:", Out);
            Run("press restart", "call GameController.hero_dead");
            Assert.Contains("ad: interstitial", Out);
            Run("wait 5");   // the closed ad opens the dead screen 3 frames later
            Assert.Equal("dead_screen", Screen);
            Assert.Equal(ads.max_culldown, ads.show_culldown);
            Sell("unlock_checkpoints");
            Run("press restart", "call GameController.hero_dead", "press restart", "call GameController.hero_dead");
            Assert.DoesNotContain("ad:", Out);
            Assert.Equal("dead_screen", Screen);
            Assert.Equal(ads.max_culldown, ads.show_culldown);
        }

        static check_point CheckpointAt(int x, int z)
        {
            Fobj f = Game.get_Fobj(new Vector3(x, 0, z), null);
            return f ? f.is_checkpoint : null;
        }

        const string ToLockedCheckpoint = "d d d w w w w w w w";   // lvl_3: over the open checkpoint (4,5) to the locked one (4,8)

        [Fact]
        public void CheckpointsSaveTheSpotAndAfterADeathTheLevelGoesOnFromThere()
        {
            Load("lvl_3");
            Run(ToLockedCheckpoint.Split(' ').Take(7).ToArray());
            Assert.Equal("game_level", Screen);   // the open one saved at once
            Assert.True(GameController.Player.use_checkpoint);
            Assert.Equal(new Vector3(4, 0, 5), GameController.Player.checkpoint);
            Assert.Null(CheckpointAt(4, 5));
            Run("d d d w w a w s".Split(' '));   // the spider shoots the victim (7,9)
            Run("tap 6 6", "tap 4 8", "a", "a", "a");   // a mops, the spider, then to (4,8)
            Assert.Equal("checkpoint_screen", Screen);
            Assert.Empty(Game.level.VICTIMS);
            Assert.Contains("button 'checkpoint_coins' is not interactable", Run("press checkpoint_coins"));   // 0 coins
            Run("press checkpoint_ad");
            Assert.Equal("game_level", Screen);
            Assert.Contains("analytics: ad_rewarded_checkpoint", Out);
            Assert.Equal(new Vector3(4, 0, 8), GameController.Player.checkpoint);
            Assert.Contains("PL_opened_checkpoints_level_0", Prefs);
            Run("s", "s");
            Assert.Equal("dead_screen", Screen);
            Run("press continue");
            Assert.Equal(new Vector3(4, 0, 8), HeroCell);
            Assert.Equal(2, Life);
            Assert.Null(CheckpointAt(4, 8));
            Assert.Null(CheckpointAt(4, 5));   // consumed with the one it was linked to
            Assert.Equal("ene", ObjAt(3, 2).name);
            Assert.Empty(Game.level.VICTIMS);   // dead when the checkpoint was taken: dead again
            Assert.Equal(3, Game.level.ENES.Count);
        }

        [Fact]
        public void ALockedCheckpointIsPaidWithCoinsAndStaysOpenOnTheNextVisit()
        {
            Start();
            Run("call GameController.goto_main_menu", "press buy_coins", "press watch_ad", "press coins_back");
            Assert.Equal(7, Coins);
            Load("lvl_3");
            Assert.False(CheckpointAt(4, 8).opened);
            Run(ToLockedCheckpoint.Split(' '));
            Assert.True(GameController.Interface.checkpoint_screen.coin.interactable);
            Run("press checkpoint_coins");
            Assert.Equal("game_level", Screen);
            Assert.Equal(4, Coins);
            Assert.Equal(new Vector3(4, 0, 8), GameController.Player.checkpoint);
            Run("press pause", "press pause_restart");   // restart_level starts the level afresh
            Assert.Equal(new Vector3(1, 0, 1), HeroCell);
            Assert.False(GameController.Player.use_checkpoint);
            Assert.True(CheckpointAt(4, 8).opened);
            Assert.True(CheckpointAt(4, 8).open_mesh.activeSelf);
            Start();   // a new run reads the opened checkpoint back
            Run("call GameController.load_level lvl_3");
            Assert.True(CheckpointAt(4, 8).opened);
        }
    }
}
