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
        static GameController G { get { return GameController.GAME; } }
        static PlayerController Hero { get { return G.level.heroS; } }
        static int Life { get { return G.level.heroO.life; } }
        static PlayerController.HeroItem Item(string name) { return Hero.items[Hero.item_I(name)]; }
        static LevelObject ObjAt(int x, int z) { return G.get_obj(new Vector3(x, 0, z), null); }
        static Enemy EnemyAt(int x, int z) { return G.level.ENES.First(e => e.OBJ.ToPosition == new Vector3(x, 0, z)); }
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
            Start();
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
    }
}
