using System.Linq;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace braraNor.Tests
{
    // One test for each job of the mod.
    public class JobTests : HostTest
    {
        [Fact]
        public void Settings_are_read_from_the_ini_file()
        {
            // A ped at 15 m lies beyond the 10 m that the defaults allow (see the next test), so
            // picking it shows that AimDistanceM is read; MaxHostages=1 later keeps the 5 m ped
            // from being picked.
            StartWithSettings("[SETTINGS]\nMaxHostages=1\nAimDistanceM=20\n[KEYS]\nMenuKey=F9\nTakeHostage=T\nFreeHostage=Y\n");
            Ped ped = Place(15);
            Aim(ped);
            Assert.Contains(World.Shown, line => line.Contains("~r~T ") && line.Contains("~r~Y~"));
            // B, the default take key, is pressed before T, yet exactly one hostage results.
            Press(Keys.B, Keys.T);
            Assert.Single(Main.hostage_List);
            Ped other = Place(5);
            Aim(other);
            Assert.False(IsPicked(other));
            Press(Keys.F9);
            Assert.Contains(" - #1", Menu);
        }

        [Fact]
        public void Settings_fall_back_to_their_defaults_without_the_file()
        {
            StartWithSettings(null);
            // Without the file the reach is 10 m: a ped at 11 m is not picked, but one at exactly
            // 10 m is.
            Ped far = Place(11);
            Aim(far);
            Assert.False(IsPicked(far));
            Ped ped = Place(10);
            Aim(ped);
            Assert.Contains(World.Shown, line => line.Contains("~r~B ") && line.Contains("~r~N~"));
            Press(Keys.B, Keys.F10);
            Assert.Contains(" - #1", Menu);
        }

        [Fact]
        public void Aiming_at_a_ped_picks_it()
        {
            Ped ped = Place(5);
            Aim(ped);
            // IndexOf gives the first line ending with the text, so this checks that the ped turns
            // to the player before the hands-up loop starts.
            Assert.True(IndexOf("ped 1: turn to player") < IndexOf("handsup_base (loop)"));
            Assert.True(ped.BlockPermanentEvents);
            Assert.Contains(World.Shown, line => line.StartsWith("notification: Press ~r~B"));
            Assert.Contains("sound: Text_Arrive_Tone (Phone_SoundSet_Default)", World.Shown);
        }

        [Fact]
        public void Lowering_the_aim_lets_the_candidate_flee()
        {
            Ped first = Place(5), second = Place(6);
            Aim(first);
            // Lowering the aim sends the candidate fleeing and frees the slot, so another ped can
            // be picked.
            Aim(null);
            Assert.Equal("flee from player", first.Activity);
            Aim(second);
            Assert.True(IsPicked(second));
        }

        [Fact]
        public void The_take_key_makes_the_candidate_a_hostage()
        {
            Ped ped = Place(5);
            Aim(ped);
            Press(Keys.B);
            Assert.Same(ped, Main.hostage_List.Single().Pedestrian);
            Assert.Matches("^[A-Z][a-z]+ [A-Z][A-Za-z]+$", Main.hostage_List[0].Name);
            // The ped raises its hands and then kneels in the busted idle loop, which is where it
            // stays.
            Assert.True(IndexOf("random@getawaydriver/idle_2_hands_up") < IndexOf("random@arrests@busted/idle_c (loop)"));
            Assert.Equal("anim random@arrests@busted/idle_c (loop)", ped.Activity);
        }

        [Fact]
        public void The_free_key_lets_the_candidate_go()
        {
            Ped ped = Place(5), other = Place(6);
            Aim(ped);
            Press(Keys.N);
            // Freeing shows a react-and-flee task, but the last task set on the ped is the plain
            // flee from the player.
            Assert.Contains("ped 1: react and flee from player", World.Shown);
            Assert.Equal("flee from player", ped.Activity);
            Assert.Empty(Main.hostage_List);
            Aim(other);
            Assert.True(IsPicked(other));
        }

        [Fact]
        public void The_menu_key_opens_and_closes_the_hostage_menu()
        {
            Press(Keys.F10);
            Assert.Empty(World.Drawn);
            TakeHostage(5);
            TakeHostage(6);
            Press(Keys.F10);
            Assert.Contains("> " + Main.hostage_List[0].Name + " - #1", Menu);
            Assert.Contains("  " + Main.hostage_List[1].Name + " - #2", Menu);
            Press(Keys.F10);
            Assert.Empty(World.Drawn);
            // Back counts as the frontend cancel control, so it closes the menu that the F10 press
            // opened.
            Press(Keys.F10, Keys.Back);
            Assert.Empty(World.Drawn);
        }

        [Fact]
        public void Return_on_a_hostage_shows_its_options()
        {
            TakeHostage(5);
            OpenOptions(1);
            // Skip(2) drops the title and subtitle lines. A new hostage kneels, so only Stand Up,
            // Toggle Blip, Kill and Free are enabled.
            Assert.Equal(new[] { "> [ ] Follow Player (disabled)", "  Stand Up", "  Down on Knees (disabled)", "  Down on Ground (disabled)",
                "  [ ] Toggle Blip", "  [ ] Hands Up (disabled)", "  Kill", "  Free" }, World.Drawn.Skip(2));
            // Up from the first of 8 items wraps: CurrentSelection becomes (-1 % 8 + 8) % 8 = 7,
            // which is Free; Down then wraps 8 back to 0.
            Press(Keys.Up);
            Assert.StartsWith("> Free", World.Drawn.Last());
            Press(Keys.Down);
            Assert.StartsWith("> [ ] Follow Player", World.Drawn[2]);
        }

        [Fact]
        public void Follow_Player_joins_and_leaves_the_players_group()
        {
            Ped ped = TakeHostage(5);
            OpenOptions(1);
            // Follow Player is disabled while the hostage kneels, so it stands up first.
            Choose(HostageOptions._STAND);
            Choose(HostageOptions._FOLLOW);
            Assert.Equal(Game.Player.Character.Group, ped.Group);
            Choose(HostageOptions._FOLLOW);
            Assert.NotEqual(Game.Player.Character.Group, ped.Group);
            Assert.Equal("anim missmurder/idle (loop)", ped.Activity);
        }

        [Fact]
        public void The_pose_options_play_their_animations()
        {
            Ped ped = TakeHostage(5);
            OpenOptions(1);
            Choose(HostageOptions._STAND);
            Assert.True(IndexOf("kneeling_arrest_get_up") < IndexOf("missmurder/idle (loop)"));
            Assert.Contains("> Stand Up (disabled)\n  Down on Knees\n  Down on Ground", Menu);
            Choose(HostageOptions._GROUND);
            // Going to the ground from standing raises the hands first and then lies in the lying
            // loop; the cursor stays on the chosen item.
            Assert.True(IndexOf("busted/idle_2_hands_up") < IndexOf("missfbi5ig_0/lyinginpain_loop_steve (loop)"));
            Assert.Contains("  Stand Up\n  Down on Knees (disabled)\n> Down on Ground (disabled)", Menu);
            Choose(HostageOptions._STAND);
            Assert.True(IndexOf("get_up@cuffed/back_to_default") < IndexOf("missmurder/idle (loop)"));
            Choose(HostageOptions._KNEES);
            Assert.Equal("anim random@arrests@busted/idle_c (loop)", ped.Activity);
        }

        [Fact]
        public void Toggle_Blip_marks_the_hostage_and_removes_the_marker()
        {
            Ped ped = TakeHostage(5);
            OpenOptions(1);
            Choose(HostageOptions._TOGGLE_BLIP);
            Assert.False(ped.CurrentBlip.IsFlashing);
            Choose(HostageOptions._TOGGLE_BLIP);
            Assert.Null(ped.CurrentBlip);
        }

        [Fact]
        public void Hands_Up_raises_and_lowers_the_hands()
        {
            Ped ped = TakeHostage(5);
            OpenOptions(1);
            Choose(HostageOptions._STAND);
            Choose(HostageOptions._TOGGLE_HANDS_UP);
            Assert.Equal("anim missminuteman_1ig_2/handsup_base (loop)", ped.Activity);
            Choose(HostageOptions._TOGGLE_HANDS_UP);
            Assert.Equal("anim missmurder/idle (loop)", ped.Activity);
        }

        [Fact]
        public void Kill_kills_the_hostage_and_closes_the_menus()
        {
            Ped ped = TakeHostage(5);
            OpenOptions(1);
            // The blip is toggled on first so that Kill can be seen removing it.
            Choose(HostageOptions._TOGGLE_BLIP);
            Choose(HostageOptions._KILL);
            Assert.True(ped.IsDead);
            Assert.Null(ped.CurrentBlip);
            Assert.Empty(Main.hostage_List);
            Assert.Empty(World.Drawn);
        }

        [Fact]
        public void Free_lets_the_chosen_hostage_go_and_closes_the_menus()
        {
            Ped first = TakeHostage(5), second = TakeHostage(6);
            OpenOptions(2);
            // The second hostage is given a marker and made to follow, so Free can be seen undoing
            // both, while the first hostage stays held.
            Choose(HostageOptions._TOGGLE_BLIP);
            Choose(HostageOptions._STAND);
            Choose(HostageOptions._FOLLOW);
            Choose(HostageOptions._FREE);
            Assert.Equal("flee from player", second.Activity);
            Assert.Null(second.CurrentBlip);
            Assert.NotEqual(Game.Player.Character.Group, second.Group);
            Assert.Same(first, Main.hostage_List.Single().Pedestrian);
            Assert.Empty(World.Drawn);
        }

        [Fact]
        public void A_hostage_killed_otherwise_leaves_the_list()
        {
            Ped ped = TakeHostage(5);
            OpenOptions(1);
            Choose(HostageOptions._TOGGLE_BLIP);
            Assert.NotNull(ped.CurrentBlip);
            // Killed outside the menus: the next frame drops it from the list and removes its
            // marker, and by the frame after that no menu is drawn.
            ped.Kill();
            Script.Frame();
            Assert.Empty(Main.hostage_List);
            Assert.Null(ped.CurrentBlip);
            Script.Frame();
            Assert.Empty(World.Drawn);
        }
    }
}
