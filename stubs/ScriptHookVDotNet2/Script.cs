// Stand-in for the game's .NET script host (API version 2): the base class of a script, and the
// host's own part that runs one script frame by frame.
using System;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
        static Script running;

        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        public int Interval { get; set; }

        /// <summary>
        /// Pauses the calling script while the game goes on: game time passes and frames end.
        /// </summary>
        public static void Wait(int ms)
        {
            World.Pass(ms);
        }

        /// <summary>
        /// The host starts the script: from now on each frame reaches it.
        /// </summary>
        public static void Start(Script script)
        {
            running = script;
        }

        /// <summary>
        /// One frame: the keys that went down in it are raised as KeyDown, then Tick.
        /// </summary>
        public static void Frame(params Keys[] keys)
        {
            World.Drawn.Clear();
            World.Pressed.AddRange(keys);
            foreach (Keys key in keys)
            {
                if (running.KeyDown != null) running.KeyDown(running, new KeyEventArgs(key));
            }
            if (running.Tick != null) running.Tick(running, EventArgs.Empty);
            World.Pressed.Clear();
        }
    }
}
