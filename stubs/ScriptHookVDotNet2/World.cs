// Stand-in for the game itself: its peds, its time, its controls and what it shows. The example
// and the tests place peds and read what is shown through World.
using System.Collections.Generic;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public enum Control
    {
        FrontendUp,
        FrontendDown,
        FrontendAccept,
        FrontendCancel
    }

    public static class World
    {
        // A fleeing ped runs this many metres a second.
        const float fleeSpeed = 5f;

        public static Player Player;
        public static List<Ped> Peds;
        // Notifications, sounds and the peds' new animations or tasks, until the host reads them.
        public static List<string> Shown;
        // Text drawn in the current frame.
        public static List<string> Drawn;
        public static List<Keys> Pressed;

        static World()
        {
            Reset();
        }

        /// <summary>
        /// A fresh world: the player alone, standing at the origin in a group of its own.
        /// </summary>
        public static void Reset()
        {
            Peds = new List<Ped>();
            Shown = new List<string>();
            Drawn = new List<string>();
            Pressed = new List<Keys>();
            Player = new Player(new Ped(0, Gender.Male, new Vector3()));
            Player.Character.IsPlayer = true;
            Player.Character.Group = 1;
        }

        public static Ped CreatePed(Gender gender, float distance)
        {
            Ped ped = new Ped(Peds.Count + 1, gender, new Vector3(distance, 0f, 0f));
            Peds.Add(ped);
            return ped;
        }

        /// <summary>
        /// Game time passes: frames end, so no control is just pressed any more, and each fleeing
        /// ped runs away from the player.
        /// </summary>
        public static void Pass(int ms)
        {
            Pressed.Clear();
            Vector3 from = Player.Character.Position;
            foreach (Ped ped in Peds)
            {
                float distance = ped.Position.DistanceTo(from);
                if (!ped.Fleeing || ped.IsDead || distance == 0f) continue;
                float scale = (distance + fleeSpeed * ms / 1000f) / distance;
                Vector3 p = ped.Position;
                ped.Position = new Vector3(from.X + (p.X - from.X) * scale, from.Y + (p.Y - from.Y) * scale, from.Z + (p.Z - from.Z) * scale);
            }
        }

        internal static bool IsPressed(Control control)
        {
            switch (control)
            {
                case Control.FrontendUp: return Pressed.Contains(Keys.Up);
                case Control.FrontendDown: return Pressed.Contains(Keys.Down);
                case Control.FrontendAccept: return Pressed.Contains(Keys.Return);
                default: return Pressed.Contains(Keys.Back) || Pressed.Contains(Keys.Escape);
            }
        }
    }

    public static class Game
    {
        public static Player Player
        {
            get { return World.Player; }
        }

        public static void PlaySound(string soundFile, string soundSet)
        {
            World.Shown.Add("sound: " + soundFile + " (" + soundSet + ")");
        }

        public static bool IsControlJustPressed(Control control)
        {
            return World.IsPressed(control);
        }
    }

    public class Player
    {
        public Player(Ped character)
        {
            Character = character;
        }

        public Ped Character { get; private set; }

        // What the player aims at; null when the aim is lowered.
        public Entity Target { get; set; }

        public bool IsAiming
        {
            get { return Target != null; }
        }

        public Entity GetTargetedEntity()
        {
            return Target;
        }
    }

    public static class UI
    {
        public static void Notify(string message, bool blinking)
        {
            World.Shown.Add("notification: " + message);
        }

        public static void DrawText(string text)
        {
            World.Drawn.Add(text);
        }
    }
}
