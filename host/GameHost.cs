// The host's command runner: registers the scenes, drives the engine's frames from typed commands and
// prints the game's state. Program and the tests both use it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Fields and methods here share state only through Engine, GameController's statics and the
    /// live scene objects, so one GameHost at a time is assumed by everything below; each command
    /// leaves the game settled before its report is built.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Upper bound for one RunFrames call: 900 frames at FrameTime is 900 × 0.0333 ≈ 30 s of
        /// game time, after which the report is printed even if the game is still busy.
        /// </summary>
        public const int MaxFrames = 900;

        /// <summary>One frame, 1/30 s; not exactly 1/30, so that an event phase never lands exactly on a threshold
        /// that the events compare from both sides.</summary>
        public const float FrameTime = 0.0333f;
        /// <summary>
        /// Even when Settled is true before the first frame, RunFrames runs at least three frames
        /// so a key press or button invoke has time to take effect.
        /// </summary>
        const int MinFrames = 3;

        /// <summary>
        /// Object and floor names drawn by Grid; names not listed fall back to their first letter
        /// in lower case. "trigger" and "trigger_autodestroy" share 't', so the grid key shows
        /// whichever of the two was drawn last.
        /// </summary>
        static readonly Dictionary<string, char> Letters = new Dictionary<string, char>
        {
            ["hero"] = 'H', ["wall"] = '#', ["wall_crack"] = '%', ["box"] = 'B', ["iron_box"] = 'I', ["barrel"] = 'O',
            ["bang_tank"] = 'T', ["cactus"] = 'Y', ["door"] = 'D', ["door_block"] = 'd', ["door_break"] = 'K',
            ["gate"] = 'G', ["hider"] = 'h', ["rnd_obj"] = '?', ["battery"] = 'b', ["dummy"] = 'u', ["coin"] = '$',
            ["health"] = '+', ["grenade"] = 'g', ["jetpack"] = 'j', ["shotgun"] = 'f', ["shotgun_powerUP"] = 'F',
            ["victim"] = 'v', ["mops"] = 'm', ["spider"] = 's', ["sucker"] = 'x', ["kraken"] = 'k', ["boss1"] = 'X',
            ["hole"] = 'o', ["trigger"] = 't', ["trigger_autodestroy"] = 't', ["battery_place"] = '_',
            ["charging_place"] = 'c', ["burning_place"] = '*', ["broken_place"] = ',', ["dailypoint_place"] = 'p',
            ["daily_pump"] = 'P', ["evacuation_point"] = 'E', ["check_point"] = 'C',
        };

        /// <summary>A fresh engine and game on the data folder; a seed makes Random's sequence repeat (tests); printFps
        /// turns set_fps's frame counter on.</summary>
        public GameHost(string dataDir, int? seed = null, bool printFps = false)
        {
            // GameScene.Build copies this flag into set_fps.print_fps, so it has to be set before
            // the GAME scene is built.
            GameScene.PrintFps = printFps;
            Engine.Reset(dataDir);
            // Frames advance by this fixed step rather than measured time, which together with the
            // seed makes a command script replay the same way.
            Time.deltaTime = FrameTime;
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Directory.CreateDirectory(Path.Combine(Engine.DataPath, "screenshots"));
            // Scenes are built by these functions when loaded by name; Start loads "loading" and
            // the splash then loads "GAME".
            Engine.RegisterScene("loading", LoadingScene.Build);
            Engine.RegisterScene("GAME", GameScene.Build);
            Levels.Register();
        }

        public bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>Loads the splash scene and runs frames until the game has settled.</summary>
        public string Start()
        {
            Engine.LoadNow("loading", false);
            RunFrames();
            return Report("");
        }

        /// <summary>Runs one typed command and the frames that follow it; returns what it printed.</summary>
        public string Run(string line)
        {
            // Runs of spaces are ignored, so "tap  3  4" works; a blank line does nothing and
            // prints no report.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string said;
            try
            {
                said = Execute(words);
            }
            catch (Exception e)
            {
                // Methods run through MethodInfo.Invoke throw wrapped in
                // TargetInvocationException, so the inner exception is unwrapped to show the
                // game's own message; a bad number or a missing word from a command lands here
                // too.
                said = "error: " + (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e).Message;
            }
            // After quit no state is printed, only what the command said.
            return Engine.QuitRequested ? said : Report(said);
        }

        string Execute(string[] words)
        {
            // Command names are case-insensitive; arg is null when only the command was typed.
            string cmd = words[0].ToLowerInvariant();
            string arg = words.Length > 1 ? words[1] : null;
            switch (cmd)
            {
                // Each key press is one press followed by frames until the game settles, so "w"
                // moves one step and reports the result.
                case "w": case "a": case "s": case "d": case "k": case "tab": case "esc":
                case "up": case "down": case "left": case "right":
                    Input.PressKey(Key(cmd));
                    RunFrames();
                    return "";
                case "swipe":
                    return Swipe(arg);
                case "rotate":
                    // TurnDevice returns false when the orientation does not change; the frames
                    // run in both cases.
                    string held = Engine.TurnDevice() ? "" : "the screen holds its orientation";
                    RunFrames();
                    return held;
                case "tap":
                    // tap needs both cell coordinates; a missing third word throws and is reported
                    // as an error by Run.
                    return Tap(int.Parse(arg, CultureInfo.InvariantCulture), int.Parse(words[2], CultureInfo.InvariantCulture));
                case "press":
                    return Press(arg);
                case "call":
                    // Everything after the target is joined back into one string, so call passes
                    // at most one argument.
                    return Call(arg, words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                case "set":
                    return Set(arg, string.Join(" ", words.Skip(2)));
                case "wait":
                    // wait runs exactly N frames (1 by default) with no settle check, letting a
                    // script stop the game mid-animation.
                    for (int i = 0; i < int.Parse(arg ?? "1", CultureInfo.InvariantCulture); i++) Engine.Frame();
                    return "";
                case "show":
                    return "";
                case "quit":
                    Engine.QuitRequested = true;
                    return "";
                default:
                    return "unknown command: " + words[0];
            }
        }

        /// <summary>
        /// The default arm is only reached for "right", because Execute passes just the listed key
        /// names.
        /// </summary>
        static KeyCode Key(string cmd)
        {
            switch (cmd)
            {
                case "w": return KeyCode.W;
                case "a": return KeyCode.A;
                case "s": return KeyCode.S;
                case "d": return KeyCode.D;
                case "k": return KeyCode.K;
                case "tab": return KeyCode.Tab;
                case "esc": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                default: return KeyCode.RightArrow;
            }
        }

        /// <summary>A finger dragged on the control on screen: in swipe mode the swiper drags the joystick's stick past its
        /// threshold; in D-pad mode the finger is held on the pad's circle toward the direction from its centre.</summary>
        string Swipe(string direction)
        {
            Vector3 dir;
            switch (direction)
            {
                case "up": dir = new Vector3(0, 1, 0); break;
                case "down": dir = new Vector3(0, -1, 0); break;
                case "left": dir = new Vector3(-1, 0, 0); break;
                case "right": dir = new Vector3(1, 0, 0); break;
                default: return "swipe up|down|left|right";
            }
            GameUi._game_level controls = GameController.Interface ? GameController.Interface.game_level : null;
            // The D-pad wins when both controls could be present; the swiper path is only tried
            // when the D-pad is hidden.
            if (controls != null && controls.D_pad.activeInHierarchy) return HoldDpad(dir);
            joystick stick = GameController.Joystick;
            if (controls == null || !controls.swiper.activeInHierarchy || !stick) return "no swiper or D-pad on screen";
            // The drag starts at half the screen width and 30% of its height; with GameScene's
            // arrow_trashold of 20 each step is 15 px, so over i = 0..4 the stick sits at 0, 15,
            // 30, 45 and 60 and first passes the threshold at i = 2.
            Vector3 centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.3f, 0);
            float step = stick.arrow_trashold * 0.75f;
            for (int i = 0; i <= 4; i++)
            {
                Input.SetMouse(true, centre + dir * (step * i));
                stick.stick.localPosition = dir * (step * i);
                Engine.Frame();
            }
            // The finger lifts at the last drag point, so the release sees the full 4-step offset.
            Input.SetMouse(false, centre + dir * (step * 4));
            RunFrames();
            return "";
        }

        /// <summary>The finger down on the D-pad's circle (its "dpad" trigger calls start_circle), held for a few frames
        /// and lifted (its "dpad_release" trigger calls end_circle).</summary>
        string HoldDpad(Vector3 dir)
        {
            DPadInput pad = GameController.Joystick.Dpad;
            // The finger is placed 100 px from the pad's screen centre in the swipe direction,
            // using the camera that renders the UI.
            Vector3 centre = RectTransformUtility.WorldToScreenPoint(GameController.Cam, pad.transform.position);
            Vector3 finger = centre + dir * 100f;
            // The mouse goes down before the press trigger and up before the release trigger, as a
            // real touch would, with five frames held in between.
            Input.SetMouse(true, finger);
            PressWired("dpad");
            for (int i = 0; i < 5; i++) Engine.Frame();
            Input.SetMouse(false, finger);
            PressWired("dpad_release");
            RunFrames();
            return "";
        }

        static void PressWired(string name)
        {
            // First throws when no active button has that name; through Run this becomes an
            // "error:" line.
            UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();
        }

        /// <summary>The mouse pressed at the screen point of cell x,z, as the game's tap area does.</summary>
        string Tap(int x, int z)
        {
            Camera cam = Camera.main;
            if (!cam) return "no main camera";
            // Cell x,z is the world point (x, 0, z), so a grid cell and a world unit are the same
            // size.
            Vector3 point = cam.WorldToScreenPoint(new Vector3(x, 0, z));
            Input.SetMouse(true, point);
            // The joystick's press handler is called directly in the frame the mouse is down, then
            // one frame runs before the release.
            GameController.Joystick._press_real();
            Engine.Frame();
            Input.SetMouse(false, point);
            RunFrames();
            return "";
        }

        string Press(string name)
        {
            // Only active buttons are found; among buttons sharing a name the first one returned
            // is used.
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            if (!button) return "no button '" + name + "' on screen";
            if (!button.interactable) return "button '" + name + "' is not interactable";
            button.onClick.Invoke();
            RunFrames();
            return "";
        }

        static Type GameType(string name)
        {
            // Game types are looked up by their full name in the game's assembly; engine types are
            // matched by their short name only.
            return typeof(GameController).Assembly.GetType(name) ?? typeof(UnityEngine.Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
        }

        static UnityEngine.Object Find(string typeName, out string error)
        {
            error = null;
            Type type = GameType(typeName);
            if (type == null) { error = "no component type '" + typeName + "'"; return null; }
            // Only the first active instance of the type is used, so with several instances there
            // is no choice of which one.
            UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(type);
            if (!found) error = "no active " + typeName + " in the scene";
            return found;
        }

        string Call(string target, string arg)
        {
            int dot = target == null ? -1 : target.IndexOf('.');
            if (dot < 0) return "call Component.method [arg]";
            UnityEngine.Object obj = Find(target.Substring(0, dot), out string error);
            if (error != null) return error;
            string name = target.Substring(dot + 1);
            // Methods wired as a product's reward are refused, so a test cannot grant a purchase
            // without the store.
            if (Purchased(obj, name)) return name + " is what a completed purchase does: only the store calls it";
            int count = arg == null ? 0 : 1;
            // The argument count comes from whether an argument was typed, and the first public
            // instance method with that name and count is taken.
            MethodInfo method = obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
            if (method == null) return "no public method " + target + " with " + count + " argument(s)";
            object[] args = count == 0 ? new object[0] : new[] { Parse(arg, method.GetParameters()[0].ParameterType) };
            method.Invoke(obj, args);
            RunFrames();
            return "";
        }

        string Set(string target, string value)
        {
            int dot = target == null ? -1 : target.IndexOf('.');
            if (dot < 0) return "set Component.field value";
            UnityEngine.Object obj = Find(target.Substring(0, dot), out string error);
            if (error != null) return error;
            // Private fields are included, but only instance fields; properties are not reachable
            // with set.
            FieldInfo field = obj.GetType().GetField(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null) return "no field " + target;
            // The checkpoint unlock is refused on player for the same reason as purchase rewards
            // in Call.
            if (obj is player && field.Name == "unlock_checkpoints") return field.Name + " is what a completed purchase sets: only the store sets it";
            field.SetValue(obj, Parse(value, field.FieldType));
            RunFrames();
            return "";
        }

        /// <summary>Whether the method is a purchase's reward, wired to a product's OnSuccess: billing stays in force.</summary>
        static bool Purchased(UnityEngine.Object target, string method)
        {
            Purchaser store = GameController.Purchaser;
            // A method counts as a reward when any product's OnSuccess has a persistent call with
            // this exact target and method name; with GameScene's wiring, "call
            // player.purchase_char 2" is refused.
            return store && store.products.Any(p => p.OnSuccess.PersistentCalls.Any(c => c.target == target && c.methodName == method));
        }

        static object Parse(string text, Type type)
        {
            if (type == typeof(string)) return text;
            // Enum names match case-insensitively; other types go through Convert with the
            // invariant culture, so "1.5" reads the same under any locale.
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs frames until nothing is queued or moving, at most MaxFrames.</summary>
        public int RunFrames()
        {
            int frames = 0, still = 0;
            string last = null;
            while (frames < MaxFrames && !Engine.QuitRequested)
            {
                // The ambient volume is sampled before and after the frame; while it is still
                // fading, the frame counts as busy and the still counter restarts.
                float music = Music();
                Engine.Frame();
                frames++;
                // The ambient music fades in or out to its end first.
                if (Music() != music) { still = 0; continue; }
                string now = Waiting();
                // still counts consecutive frames with the same non-null queue head; 30 identical
                // frames (about 1 s) are taken as the game waiting for the player, and RunFrames
                // stops there.
                still = now != null && now == last ? still + 1 : 0;
                last = now;
                if (frames >= MinFrames && (Settled() || still >= 30)) break;
            }
            return frames;
        }

        static float Music()
        {
            // Before GameController exists the music counts as silent and unchanged, so the
            // loading scene does not hold RunFrames up.
            return GameController.GAME ? GameController.GAME.audio.ambient.volume : 0f;
        }

        /// <summary>The queue's head when it waits for an answer: parked at one phase, or behind a screen that
        /// takes the player's input (the finish screen leaves the lift at the head); null otherwise.</summary>
        static string Waiting()
        {
            if (!GameController.Events || GameController.Events.EventQueue == null || GameController.Events.EventQueue.Count == 0) return null;
            events._events head = GameController.Events.EventQueue[0];
            string screen = GameController.Interface ? GameController.Interface.cur_group : "";
            // Any screen outside this list is taken to be waiting for input: the screen name goes
            // into the string instead of the phase, so a phase still moving underneath it does not
            // reset the still count.
            bool input = Array.IndexOf(new[] { "", "game_level", "cinematic", "cutscene_01", "main_menu" }, screen) < 0;
            return head.name + " " + GameController.Events.EventQueue.Count + " " + (input ? screen : head.phase.ToString(CultureInfo.InvariantCulture));
        }

        static bool Settled()
        {
            // Scene loads in flight, unstarted objects or a missing GameController or events
            // object all mean the game is not ready.
            if (Engine.PendingSceneOps > 0 || Engine.Unstarted || !GameController.GAME || !GameController.Events) return false;
            if (GameController.Events.EventQueue != null && GameController.Events.EventQueue.Count > 0) return false;
            // These private GameController counters are read by reflection; a positive value means
            // a level preparation or end phase is still pending.
            if (Pending("prepare_level_request") || Pending("first_end_phase")) return false;
            // A screen asked for with GameUi.delay_show_group opens a few frames later (after an interstitial ad).
            if (GameController.Interface && (int)typeof(GameUi).GetField("delay_show_group_int", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameController.Interface) > 0) return false;
            // A cutscene plays its scenes on until one waits for the player's tap (its hand shown).
            cutscene intro = UnityEngine.Object.FindObjectOfType<cutscene>();
            if (intro && !GameController.Interface.cutscene_hend.activeSelf) return false;
            // In a cinematic the game starts its own turns until it ends (or the hero is gone).
            if (GameController.GAME.level.cinematic_mod && GameController.GAME.level.heroT) return false;
            Transform hero = GameController.GAME.level.heroT;
            // With a hero present, the game is settled only once its transform is within 0.01 of
            // heroO's target position, that is, its move has finished.
            return !hero || (hero.position - GameController.GAME.level.heroO.ToPosition).magnitude < 0.01f;
        }

        static bool Pending(string counter)
        {
            // Reads a private int field by name from the live GameController; nonzero means
            // pending.
            FieldInfo field = typeof(GameController).GetField(counter, BindingFlags.Instance | BindingFlags.NonPublic);
            return (int)field.GetValue(GameController.GAME) > 0;
        }

        string Report(string said)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(said)) sb.AppendLine(said);
            for (int i = 0; i < Engine.Happenings.Count; i++)
            {
                int same = 1;
                // Runs of identical happenings collapse into one line: "hit, hit, hit, coin"
                // prints "hit (x3)" then "coin".
                while (i + 1 < Engine.Happenings.Count && Engine.Happenings[i + 1] == Engine.Happenings[i]) { i++; same++; }
                sb.AppendLine("  " + Engine.Happenings[i] + (same > 1 ? " (x" + same + ")" : ""));
            }
            // Cleared after printing, so each report shows only what happened since the last one.
            Engine.Happenings.Clear();
            sb.Append(State());
            return sb.ToString();
        }

        /// <summary>The screen, level, coins, hero, event queue and the level's grid as text.</summary>
        public string State()
        {
            var sb = new StringBuilder();
            GameController game = GameController.GAME;
            // Until both GameController and GameUi exist only "loading..." is printed.
            if (!game || !GameController.Interface)
            {
                sb.AppendLine("loading...");
                return sb.ToString();
            }
            AudioSource music = game.audio.ambient;
            sb.AppendLine("screen: " + GameController.Interface.cur_group + "   level: " + game.level.name
                + "   coins: " + GameController.decod(GameController.Player.coins) + "   size: " + Screen.width + "x" + Screen.height
                + "   music: " + (music.volume > 0 ? "on" : "off"));
            Text counter = GameController.FpsSettings ? GameController.FpsSettings.FpsText : null;
            if (counter && counter.gameObject.activeInHierarchy && !string.IsNullOrEmpty(counter.text)) sb.AppendLine("counter: " + counter.text);
            // Only interactable buttons are listed, matching what Press accepts.
            var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable).Select(b => b.name);
            sb.AppendLine("buttons: " + string.Join(" ", buttons));
            cutscene intro = UnityEngine.Object.FindObjectOfType<cutscene>();
            // cur_scene is zero-based, so it is printed plus one.
            if (intro) sb.AppendLine("cutscene: scene " + (intro.cur_scene + 1) + " of " + intro.scenes.Count
                + (GameController.Interface.cutscene_hend.activeSelf ? ", waiting for a tap" : ""));
            var hints = UnityEngine.Object.FindObjectsOfType<tutor>().Select(t => t.name).ToArray();
            if (hints.Length > 0) sb.AppendLine("hints: " + string.Join(" ", hints));
            var queue = GameController.Events.EventQueue;
            if (queue != null && queue.Count > 0)
                sb.AppendLine("queue: " + queue[0].name + " (" + queue.Count + " queued)");
            PlayerController hero = game.level.heroS;
            if (game.level.heroT && hero)
            {
                Vector3 p = game.level.heroT.position;
                // The selected item gets a '*', a positive modifier count is appended and disabled
                // items end in " off", for example "*shotgun 1/3 +2".
                var items = hero.items.Select((it, i) => (i == hero.cur_item ? "*" : "") + it.name + " " + it.count + "/" + it.maxcount
                    + (it.modifer_count > 0 ? " +" + it.modifer_count : "") + (it.enable ? "" : " off"));
                sb.AppendLine("hero: " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.z) + "   life: " + game.level.heroO.life
                    + "/" + hero.max_life + "   items: " + string.Join(", ", items));
                sb.Append(Grid(game));
            }
            // Entries ending in ": " are labels with no value and are skipped.
            foreach (string drawn in GUI.drawn)
                if (!drawn.EndsWith(": ")) sb.AppendLine("gui " + drawn);
            return sb.ToString();
        }

        static string Grid(GameController game)
        {
            var grid = game.level.grid;
            var sb = new StringBuilder();
            var used = new SortedDictionary<char, string>();
            // Rows run from the highest z down so that up on screen is up in the text; each row
            // starts with its z padded to three places.
            for (int z = grid.GetLength(1) - 1; z >= 0; z--)
            {
                sb.Append(z.ToString().PadLeft(3)).Append(' ');
                for (int x = 0; x < grid.GetLength(0); x++)
                {
                    GameController.GridCell cell = grid[x, z];
                    string name = null;
                    if (cell != null)
                    {
                        // The first active object in the cell wins over any floor object; inactive
                        // ones are skipped, and an empty cell prints '.'.
                        LevelObject obj = cell.objs.FirstOrDefault(o => o && o.gameObject.activeInHierarchy);
                        Fobj floor = cell.Fobjs.FirstOrDefault(f => f && f.gameObject.activeInHierarchy);
                        name = obj ? obj.name : floor ? floor.name : null;
                    }
                    char c = name == null ? '.' : Letters.TryGetValue(name, out char l) ? l : char.ToLowerInvariant(name[0]);
                    if (name != null) used[c] = name;
                    sb.Append(c);
                }
                sb.AppendLine();
            }
            sb.Append("    ");
            // The footer prints x modulo 10, so columns 10 and 20 read as 0.
            for (int x = 0; x < grid.GetLength(0); x++) sb.Append(x % 10);
            sb.AppendLine();
            // The key is sorted by letter because used is a SortedDictionary, and each letter
            // shows the last name drawn with it.
            sb.AppendLine("key: " + string.Join(", ", used.Select(u => u.Key + " " + u.Value)));
            return sb.ToString();
        }
    }
}
