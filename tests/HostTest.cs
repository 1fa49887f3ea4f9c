using System;
using System.IO;
using System.Windows.Forms;
using GTA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace braraNor.Tests
{
    /// <summary>
    /// Starts each test from a fresh world with braraNor.Main running, as the example does.
    /// </summary>
    public abstract class HostTest
    {
        protected HostTest()
        {
            StartIn(AppDomain.CurrentDomain.BaseDirectory);
        }

        protected static void StartIn(string folder)
        {
            World.Reset();
            Environment.CurrentDirectory = folder;
            Script.Start(new Main());
        }

        /// <summary>
        /// Starts Main in a new folder, with the given scripts/braraNor.ini, or none for null.
        /// </summary>
        protected static void StartWithSettings(string ini)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(folder, "scripts"));
            if (ini != null) File.WriteAllText(Path.Combine(folder, "scripts", "braraNor.ini"), ini);
            StartIn(folder);
        }

        // Each key goes down in a frame of its own, and the game goes on for one frame more.
        protected static void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Script.Frame(key);
                Script.Frame();
            }
        }

        protected static void Aim(Ped ped)
        {
            Game.Player.Target = ped;
            Script.Frame();
        }

        protected static Ped Place(float distance, Gender gender = Gender.Male)
        {
            return World.CreatePed(gender, distance);
        }

        protected static Ped TakeHostage(float distance)
        {
            Ped ped = Place(distance);
            Aim(ped);
            Press(Keys.B);
            Game.Player.Target = null;
            return ped;
        }

        protected static bool IsPicked(Ped ped)
        {
            return World.Shown.Contains(ped + ": anim missminuteman_1ig_2/handsup_base (loop)");
        }

        protected static string Menu
        {
            get { return string.Join("\n", World.Drawn); }
        }

        /// <summary>
        /// Moves the options menu's cursor to the option and presses Return on it.
        /// </summary>
        protected static void Choose(HostageOptions option)
        {
            for (int i = 0; i < 8 && World.Drawn.FindIndex(line => line.StartsWith(">")) - 2 != (int)option; i++)
                Press(Keys.Down);
            World.Shown.Clear();
            Press(Keys.Return);
        }

        protected static void OpenOptions(int number)
        {
            Press(Keys.F10);
            for (int i = 1; i < number; i++) Press(Keys.Down);
            Press(Keys.Return);
        }

        protected static int IndexOf(string shown)
        {
            return World.Shown.FindIndex(line => line.EndsWith(shown));
        }
    }
}
