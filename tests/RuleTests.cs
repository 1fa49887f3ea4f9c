/*
 * Checks the rules under the jobs: which aimed-at peds may be picked, which options a pose
 * enables, how names are formed, and how Hostage's static Free, Terminate and Remove treat an
 * index into Main.hostage_List. Some tests build Hostage objects directly instead of going through
 * keys.
 */
using System.Linq;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace braraNor.Tests
{
    // The rules that the jobs rest on.
    public class RuleTests : HostTest
    {
        [Theory]
        [InlineData("too far")]
        [InlineData("limit reached")]
        [InlineData("not human")]
        [InlineData("in a vehicle")]
        [InlineData("dead")]
        [InlineData("already held")]
        [InlineData("player in a vehicle")]
        public void A_ped_is_not_picked_when(string condition)
        {
            // 10.5 m is just past the default reach of 10 m; every other case places the ped at 5
            // m and breaks one other condition.
            Ped ped = Place(condition == "too far" ? 10.5f : 5);
            switch (condition)
            {
                case "limit reached":
                    // Ten hostages are added straight to the list, each at 20 m, so the limit is
                    // reached without taking any.
                    for (int i = 0; i < 10; i++) Main.hostage_List.Add(new Hostage(Place(20)));
                    break;
                case "not human": ped.IsHuman = false; break;
                case "in a vehicle": ped.InVehicle = true; break;
                case "dead": ped.Kill(); break;
                case "already held": Main.hostage_List.Add(new Hostage(ped)); break;
                case "player in a vehicle": Game.Player.Character.InVehicle = true; break;
            }
            Aim(ped);
            Assert.False(IsPicked(ped));
            Assert.DoesNotContain(World.Shown, line => line.StartsWith("notification"));
        }

        [Fact]
        public void Options_follow_the_pose_in_branch_order()
        {
            // A new hostage kneels: following beats kneeling.
            Hostage following = new Hostage(Place(5));
            following.Follow();
            // These hostages are never added to Main.hostage_List; Update is called directly
            // before the Can flags are read.
            following.Update();
            Assert.False(following.CanStandUp);
            // Kneeling beats hands up.
            Hostage kneeling = new Hostage(Place(5));
            kneeling.HandsUp();
            kneeling.Update();
            Assert.True(kneeling.CanStandUp);
            // Hands up beats standing.
            Hostage handsUp = new Hostage(Place(5));
            handsUp.StandUp();
            handsUp.HandsUp();
            handsUp.Update();
            Assert.False(handsUp.CanGoOnKnees);
        }

        [Theory]
        [InlineData(Gender.Male)]
        [InlineData(Gender.Female)]
        public void A_hostage_gets_a_first_name_and_a_surname(Gender gender)
        {
            Hostage hostage = new Hostage(Place(5, gender));
            Assert.Matches("^[A-Z][a-z]+ [A-Z][A-Za-z]+$", hostage.Name);
        }

        [Fact]
        public void Free_Terminate_and_Remove_act_on_the_given_index()
        {
            Ped[] peds = { Place(5), Place(6), Place(7), Place(8) };
            foreach (Ped ped in peds) Main.hostage_List.Add(new Hostage(ped));
            // Free(1) lets peds[1] go and drops it, so peds[2] moves to index 1. Terminate(1)
            // kills peds[2] and drops it too, leaving peds[0] and peds[3]. Remove(1) then drops
            // peds[3] without killing it.
            Hostage.Free(1);
            Assert.Equal("flee from player", peds[1].Activity);
            Hostage.Terminate(1);
            Assert.True(peds[2].IsDead);
            Hostage.Remove(1);
            Assert.Equal(new[] { peds[0] }, Main.hostage_List.Select(hostage => hostage.Pedestrian));
            Assert.False(peds[3].IsDead);
        }

        [Fact]
        public void Return_on_a_disabled_option_does_nothing()
        {
            Ped ped = TakeHostage(5);
            OpenOptions(1);
            foreach (HostageOptions option in new[] { HostageOptions._FOLLOW, HostageOptions._KNEES, HostageOptions._GROUND, HostageOptions._TOGGLE_HANDS_UP })
            {
                Choose(option);
                Assert.Empty(World.Shown);
            }
            // A new Ped's group is 0, so Follow Player did not put the hostage in the player's
            // group, and its checkbox stays unchecked.
            Assert.Equal(0, ped.Group);
            Assert.Contains("[ ] Follow Player", Menu);
        }
    }
}
