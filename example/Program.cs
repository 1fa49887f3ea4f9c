// The start: plays the game's script host for braraNor.Main. It reads one command a line, runs
// the frame it makes and the next, and prints what the game shows.
using System;
using System.Windows.Forms;
using GTA;

namespace braraNor
{
    class Program
    {
        const string usage = "commands: ped male|female METRES, aim N, aim (lowers it), key NAME, wait MS, die N";

        static void Main()
        {
            // The game runs in its own folder, with the mod's settings in scripts/ below it.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Script.Start(new braraNor.Main());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Keys[] keys;
                // Split is on single spaces, so "aim  2" gives an empty middle word, three words
                // in all, and the usage is printed.
                if (!Run(line.Trim().Split(' '), out keys))
                {
                    Console.WriteLine(usage);
                    continue;
                }
                // Only a command that succeeds runs frames: one with its key, if any, then one
                // without. Each frame clears Drawn, so Print shows what the second frame drew.
                Script.Frame(keys);
                Script.Frame();
                Print();
            }
        }

        static bool Run(string[] words, out Keys[] keys)
        {
            keys = new Keys[0];
            int number = 0;
            Keys key;
            Gender gender;
            // hasNumber needs exactly two words, and hasPed needs a number from 1 to the ped
            // count: with two peds "die 2" kills World.Peds[1] and "die 3" is rejected.
            bool hasNumber = words.Length == 2 && int.TryParse(words[1], out number);
            bool hasPed = hasNumber && number >= 1 && number <= World.Peds.Count;
            switch (words[0])
            {
                case "ped":
                    // "ped female 5" places a female ped 5 m along the x axis from the player, who
                    // stands at the origin, and prints it, for example "ped 1".
                    if (words.Length != 3 || !Enum.TryParse(words[1], true, out gender) || !int.TryParse(words[2], out number)) return false;
                    Console.WriteLine(World.CreatePed(gender, number));
                    return true;
                case "aim":
                    if (words.Length == 1) Game.Player.Target = null;
                    else if (hasPed) Game.Player.Target = World.Peds[number - 1];
                    return words.Length == 1 || hasPed;
                case "key":
                    if (words.Length != 2 || !Enum.TryParse(words[1], true, out key)) return false;
                    keys = new Keys[] { key };
                    return true;
                case "wait":
                    // A fleeing ped runs 5 m a second in World.Pass, so "wait 1000" takes one at 5
                    // m out to 10 m.
                    if (hasNumber) Script.Wait(number);
                    return hasNumber;
                case "die":
                    if (hasPed) World.Peds[number - 1].Kill();
                    return hasPed;
            }
            return false;
        }

        static void Print()
        {
            foreach (string shown in World.Shown) Console.WriteLine(shown);
            // Emptied after printing, so the next command shows only its own lines; Drawn needs no
            // clearing here, as each frame clears it.
            World.Shown.Clear();
            foreach (string drawn in World.Drawn) Console.WriteLine("  | " + drawn);
            foreach (Ped ped in World.Peds)
            {
                string group = ped.Group == Game.Player.Character.Group ? "player's group" : "no group";
                string marker = ped.CurrentBlip == null ? "no marker" : (ped.CurrentBlip.IsFlashing ? "marker, flashing" : "marker");
                Console.WriteLine("{0}: {1}, {2:0.0} m, {3}, {4}, {5}, {6}", ped, ped.Gender, ped.Position.DistanceTo(Game.Player.Character.Position), ped.IsDead ? "dead" : "alive", ped.Activity, group, marker);
            }
        }
    }
}
