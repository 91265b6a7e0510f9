// The player: does what Unity and a person at the screen would. It builds the scene on a clean
// engine, activates it and runs frames of 1/60 s of game time; each command is a tap, drag or swipe,
// after which 1 s of game time passes and the screen is printed: every visible text, the board seen
// from above with its frame, exit, blocks and hint hand, and the sounds played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// Drives the scene frame by frame. Each command changes input or calls a bound handler, and
    /// the caller then gets the printed screen.
    /// </summary>
    public class ScenePlayer
    {
        /// <summary>
        /// Sixty frames make one second of game time, so Wait(1) runs Step 60 times.
        /// </summary>
        public const float FrameTime = 1f / 60;
        public readonly Scene scene;
        /// <summary>
        /// handLast is the hint hand's position in the previous frame. handMove is its last small,
        /// nonzero step, which keeps the direction of its slide after it stops or jumps.
        /// </summary>
        Vector3 handLast, handMove;

        public ScenePlayer()
        {
            // The engine is reset before the scene is built, so nothing left from an earlier run
            // steps with it.
            Engine.Reset();
            // The singleton fields are non-public, so they are set to null through reflection.
            // GetField returns null if the field is missing, and the SetValue call would then
            // throw.
            foreach (var type in new[] { typeof(SingletonMonobehaviour<Manager>), typeof(SingletonMonobehaviour<UIManager>) })
                type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            scene = new Scene();
            scene.root.SetActive(true);
        }

        /// <summary>The first screen, 1 s after the start.</summary>
        public string Start() => Wait(1);

        public string Wait(float seconds)
        {
            // Seconds are rounded to whole frames with Math.Round, which rounds halves to even.
            // 0.01 s gives 0.6, so 1 frame; 1/120 s gives 0.5, so 0 frames and only a printed
            // screen. Negative values run no frames.
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
            return Screen();
        }

        void Step()
        {
            Engine.Step(FrameTime);
            var hand = scene.manager.HintHand.position;
            var moved = hand - handLast;
            // Only steps between 1e-4 and 0.5 units count. Larger ones are jumps, such as the hand
            // going back to its start, and would flip the printed direction.
            if (moved.magnitude > 1e-4 && moved.magnitude < 0.5f) handMove = moved;
            handLast = hand;
        }

        /// <summary>Carries out one command and returns what is said of it and the screen after 1 s.</summary>
        public string Do(string command)
        {
            // Splits at most once: "drag C up" gives "drag" and "C up". An empty command leaves no
            // words, so the empty key falls through to "unknown command".
            var words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = words.Length > 1 ? words[1].Trim() : "";
            string said;
            int frames = 0;
            switch (words.Length > 0 ? words[0] : "")
            {
                case "wait":
                    // Returns at once, so wait adds no extra second of its own.
                    return float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds >= 0 ? Wait(seconds) : "wait needs seconds\n";
                case "drag":
                    said = Drag(arg, ref frames);
                    break;
                case "swipe":
                    // Both directions start at (540, 960) and move 150 px.
                    said = arg == "left" || arg == "right" ? Press(new Vector3(540, 960, 0), new Vector3(arg == "left" ? -150 : 150, 0, 0), ref frames) : "swipe left or right\n";
                    break;
                case "level":
                    // A level can be tapped only if it is in AllLevelItem and its page is the one
                    // in view; otherwise Tap receives a null target and reports it as not on
                    // screen.
                    said = int.TryParse(arg, out var level) && scene.manager.AllLevelItem != null && scene.manager.AllLevelItem.TryGetValue(level, out var item)
                        ? Tap("level " + level, OnShownPage(item) ? item.gameObject : null, () => scene.ui.LevelPageToPlay(item))
                        : "level " + arg + " is not on screen\n";
                    break;
                case "type":
                    said = Tap("the text field", scene.feedback.gameObject, () => scene.feedback.text = arg);
                    break;
                default:
                    // The words are joined again, so two-word buttons such as "music off" match
                    // their keys.
                    var key = string.Join(" ", words);
                    said = scene.buttons.TryGetValue(key, out var button) ? Tap(key, button.target, button.click) : "unknown command: " + command + "\n";
                    break;
            }
            // The press frames count toward the second: after a drag, 1 - 3/60 = 0.95 s, which is
            // 57 more frames, 60 in all.
            return said + Wait(1 - frames * FrameTime);
        }

        string Tap(string what, GameObject target, Action click)
        {
            // Hidden or zero-scaled objects anywhere up the chain block the tap, as they would for
            // a person.
            if (target == null || !Visible(target.transform)) return what + " is not on screen\n";
            Engine.Call(click);
            return "";
        }

        // "drag C up|down|left|right": press on block C, move 60 px, release, a frame apart.
        string Drag(string arg, ref int frames)
        {
            var parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var moves = new Dictionary<string, Vector3> { ["up"] = new Vector3(0, 60, 0), ["down"] = new Vector3(0, -60, 0), ["left"] = new Vector3(-60, 0, 0), ["right"] = new Vector3(60, 0, 0) };
            if (parts.Length != 2 || parts[0].Length != 1 || !moves.ContainsKey(parts[1])) return "drag needs a block and up, down, left or right\n";
            // Blocks are named by their single char. The first active block with that char is
            // used.
            var stage = Blocks().FirstOrDefault(s => s.charValue == parts[0][0]);
            if (stage == null) return "block " + parts[0] + " is not on screen\n";
            // The point is the center of the top face. A 2x2 block at (1, 0, 2) gives (1.5, 0.5,
            // 2.5), which the main camera turns into a screen point.
            var center = stage.transform.position + new Vector3((stage.width - 1) * 0.5f, 0.5f, (stage.height - 1) * 0.5f);
            return Press(Camera.main.WorldToScreenPoint(center), moves[parts[1]], ref frames);
        }

        string Press(Vector3 from, Vector3 move, ref int frames)
        {
            // Press, move and release each get their own frame, so the game sees a mouse-down, a
            // drag and a mouse-up in separate updates.
            Input.SetMouse(true, from);
            Step();
            Input.SetMouse(true, from + move);
            Step();
            Input.SetMouse(false, from + move);
            Step();
            frames = 3;
            return "";
        }

        /// <summary>
        /// Only active children count, which leaves out the inactive size templates.
        /// </summary>
        IEnumerable<Stage> Blocks() => scene.manager.StageParent.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Stage>());

        // Active and not at zero scale; what is on screen is that, all the way up.
        static bool Shown(Transform t) => t.gameObject.activeSelf && t.localScale.x != 0 && t.localScale.y != 0;

        static bool Visible(Transform t)
        {
            // Walks up to the top, the scene root included, so a hidden ancestor hides everything
            // below it.
            for (; t != null; t = t.parent)
                if (!Shown(t)) return false;
            return true;
        }

        // Level pages sit side by side in the scroll view; the scrollbar tells which is in view.
        Transform ShownPage()
        {
            var pages = scene.pageContent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
            // The scrollbar value scales onto the page index. With 3 pages and value 0.6,
            // Round(1.2) gives index 1, the second page.
            return pages.Count == 0 ? null : pages[(int)Math.Round(scene.scrollbar.value * (pages.Count - 1))];
        }

        bool OnShownPage(LevelItem item) => item.transform.parent == ShownPage();

        public string Screen()
        {
            var screen = new StringBuilder();
            Transform lastParent = null;
            void Texts(Transform t)
            {
                // Texts that share a parent print on one line two spaces apart, and a new parent
                // starts a new line.
                if (!Shown(t)) return;
                if (t == scene.pageContent)
                {
                    Page(screen);
                    // After the level grid, lastParent is cleared so that the next text starts its
                    // own line.
                    lastParent = null;
                    return;
                }
                var text = TextOf(t);
                if (text != "")
                {
                    screen.Append(t.parent == lastParent ? "  " : screen.Length > 0 ? "\n" : "").Append(text);
                    lastParent = t.parent;
                }
                foreach (Transform child in t) Texts(child);
                // Checked after the children, so the mark ends the day's line. A day scaled above
                // 1.001 is marked "今天".
                if (Array.IndexOf(scene.qianDao.days, t) >= 0 && t.localScale.x > 1.001f) screen.Append("  <- 今天");
            }
            Texts(scene.canvas);
            screen.Append('\n');
            Board(screen);
            if (AudioSource.Played.Count > 0) screen.Append("声音: ").AppendLine(string.Join(", ", AudioSource.Played));
            // Cleared after printing, so each screen lists only the sounds played since the one
            // before.
            AudioSource.Played.Clear();
            if (scene.audio.bgmSource.isPlaying) screen.AppendLine("音乐: 播放中");
            return screen.ToString();
        }

        static string TextOf(Transform t)
        {
            var text = t.GetComponent<Text>();
            var field = t.GetComponent<InputField>();
            var toggle = t.GetComponent<Toggle>();
            // A text faded to alpha 0.01 or less prints nothing. An input field replaces the text
            // with its own in brackets, and a toggle adds its box in front.
            var shown = text != null && text.color.a > 0.01f ? text.text : "";
            if (field != null) shown = "[" + field.text + "]";
            if (toggle != null) shown = (toggle.isOn ? "[x] " : "[ ] ") + shown;
            return shown;
        }

        void Page(StringBuilder screen)
        {
            var page = ShownPage();
            if (page == null) return;
            for (int row = 0; row < 4; row++)
            {
                // Each shown item prints the texts of its shown children, joined with no spaces,
                // such as "[1★★]". A row with no shown items prints nothing.
                var cells = Enumerable.Range(row * 4, 4).Select(i => page.GetChild(i)).Where(Visible)
                    .Select(item => "[" + string.Concat(item.Cast<Transform>().Where(Visible).Select(TextOf)) + "]").ToList();
                if (cells.Count > 0) screen.Append(screen.Length > 0 ? "\n" : "").Append(string.Join(" ", cells));
            }
        }

        // The board from above, top row first: # wall, . free cell, a block's char on its cells; the
        // gap in the bottom wall is the exit.
        void Board(StringBuilder screen)
        {
            var manager = scene.manager;
            var blocks = Blocks().ToList();
            // Nothing is printed when there are no blocks and the frame is hidden.
            if (blocks.Count == 0 && !manager.fram.gameObject.activeInHierarchy) return;
            var cells = new Dictionary<(int, int), char>();
            if (manager.fram.gameObject.activeInHierarchy)
                foreach (Transform wall in manager.fram.transform)
                    if (wall.gameObject.activeSelf) cells[(Round(wall.position.x), Round(wall.position.z))] = '#';
            foreach (var block in blocks)
                for (int x = 0; x < block.width; x++)
                    for (int y = 0; y < block.height; y++)
                        cells[(Round(block.transform.position.x) + x, Round(block.transform.position.z) + y)] = block.charValue;
            // y runs from colum down to -1, and x from -1 to row, to take in the wall ring. With
            // row 4 and colum 5 that makes 7 lines of up to 6 chars. Out-of-board cells are spaces
            // and are trimmed from the line end, so the bottom wall's exit shows as a gap.
            for (int y = manager.colum; y >= -1; y--)
            {
                var line = new StringBuilder();
                for (int x = -1; x <= manager.row; x++)
                    line.Append(cells.TryGetValue((x, y), out var c) ? c : x >= 0 && x < manager.row && y >= 0 && y < manager.colum ? '.' : ' ');
                screen.AppendLine(line.ToString().TrimEnd());
            }
            if (blocks.Any(b => b.passLevelEffect.gameObject.activeInHierarchy)) screen.AppendLine("过关特效!");
            if (manager.HintHand.gameObject.activeInHierarchy && handMove.magnitude > 0)
            {
                var dir = handMove.normalized;
                // The hand's point is stepped back 0.49 along its motion to find the cell it
                // started from, and the block on that cell is named.
                var start = manager.HintHand.position - dir * 0.49f;
                var under = blocks.FirstOrDefault(b => Round(start.x) - Round(b.transform.position.x) is var dx && dx >= 0 && dx < b.width
                    && Round(start.z) - Round(b.transform.position.z) is var dy && dy >= 0 && dy < b.height);
                // The larger axis decides the direction; a tie counts as horizontal.
                var way = Math.Abs(dir.x) >= Math.Abs(dir.z) ? (dir.x > 0 ? "右" : "左") : (dir.z > 0 ? "上" : "下");
                screen.AppendLine("提示手势: " + (under != null ? under.charValue + " " : "") + "向" + way);
            }
        }

        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4. Positions here are
        /// expected near whole numbers.
        /// </summary>
        static int Round(float f) => (int)Math.Round(f);
    }
}
