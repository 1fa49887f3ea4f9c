/*
 * Wraps a captured ped and tracks its hostage pose (kneeling, lying, standing, hands up,
 * following) with flags that decide which actions are allowed next. Main's tick calls Update on
 * each listed hostage, which keeps the ped persistent and recomputes the permission flags from the
 * pose flags in a fixed priority. Action methods change the pose by playing native animations,
 * some pausing the script with Wait between a one-shot transition clip and a looping clip. Latch
 * fields keep paired calls such as Follow and StopFollow from repeating. A random name is fixed at
 * construction, and the static Free, Terminate and Remove work on Main.hostage_List by index.
 */
using System.Collections.Generic;
using GTA;
using GTA.Native;
using GTA.Math;

namespace braraNor
{
    public class Hostage : Script
    {
        /// <summary>
        /// The game ped this hostage wraps; every action below works on whatever ped this holds at
        /// call time, including one swapped in through Pedestrian.
        /// </summary>
        private Ped pedestrian;

        /// <summary>
        /// Pose flags, set by the action methods and read by ManageOptions; DefaultValues
        /// overwrites these initializers in the constructor.
        /// </summary>
        private bool isFollowing = false,
                                  isStanding = false,
                                  isOnKnees = false,
                                  isOnGround = false,
                                  isHandsUp = false,
                                  isFree = false;
        /// <summary>
        /// Permission flags, recomputed on every Update. GetOnKnees, GetOnGround and StandUp check
        /// their own flag; Follow and HandsUp do not read canFollow or canPutHandsUp, so those two
        /// act only where a caller reads CanFollow or CanPutHandsUp.
        /// </summary>
        private bool canFollow,
                                  canStandUp,
                                  canGoOnKnees,
                                  canGoOnGround,
                                  canPutHandsUp;
        /// <summary>
        /// hasBlip is the public mirror read by Free and Main's tick. follow, blip and hands are
        /// latches that start true and flip on the first Follow, CreateBlip or HandsUp, so a
        /// repeated call does nothing until StopFollow, RemoveBlip or StopHandsUp flips them back.
        /// </summary>
        private bool hasBlip = false,
                                  follow = true,
                                  blip = true,
                                  hands = true;

        //Get/Set
        public Ped Pedestrian
        {
            get
            {
                return pedestrian;
            }
            set
            {
                pedestrian = value;
            }
        }
        /// <summary>
        /// Setting this changes only the flag; group membership and the follow latch change only in
        /// Follow and StopFollow.
        /// </summary>
        public bool IsFollowing
        {
            get
            {
                return isFollowing;
            }
            set
            {
                isFollowing = value;
            }
        }
        public bool IsStanding
        {
            get
            {
                return isStanding;
            }
        }
        public bool IsOnKnees
        {
            get
            {
                return isOnKnees;
            }
        }
        public bool IsOnGround
        {
            get
            {
                return isOnGround;
            }
        }
        public bool IsHandsUp
        {
            get
            {
                return isHandsUp;
            }
        }
        public bool IsFree
        {
            get
            {
                return isFree;
            }
        }

        /// <summary>
        /// A value written to any Can property can be replaced on the next Update, since
        /// ManageOptions reassigns the permission flags from the pose flags.
        /// </summary>
        public bool CanFollow
        {
            get
            {
                return canFollow;
            }
            set
            {
                canFollow = value;
            }
        }
        public bool CanStandUp
        {
            get
            {
                return canStandUp;
            }
            set
            {
                canStandUp = value;
            }
        }
        public bool CanGoOnKnees
        {
            get
            {
                return canGoOnKnees;
            }
            set
            {
                canGoOnKnees = value;
            }
        }
        public bool CanGoOnGround
        {
            get
            {
                return canGoOnGround;
            }
            set
            {
                canGoOnGround = value;
            }
        }
        public bool CanPutHandsUp
        {
            get
            {
                return canPutHandsUp;
            }
            set
            {
                canPutHandsUp = value;
            }
        }

        /// <summary>
        /// Writing this does not touch the blip or its latch; Free and Main's tick call RemoveBlip
        /// only when it reads true, so clearing it makes them skip the removal.
        /// </summary>
        public bool HasBlip
        {
            get
            {
                return hasBlip;
            }
            set
            {
                hasBlip = value;
            }
        }
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
        }
        
        //Methods
        public Hostage(Ped ped)
        {
            // Assigned first because ReturnName reads this ped's gender to pick a first name.
            this.pedestrian = ped;
            // Starts as kneeling with canStandUp and canGoOnKnees true, which lets Main call
            // GetOnKnees right after construction and play the kneel clip before the first Update
            // clears canGoOnKnees.
            DefaultValues();
            name = ReturnName();
        }

        /// <summary>
        /// isOnKnees starts true before any animation has played; on the first Update the kneeling
        /// branch of ManageOptions leaves only canStandUp true.
        /// </summary>
        private void DefaultValues()
        {
            isFollowing = false;
            isStanding = false;
            isOnKnees = true;
            isOnGround = false;
            isHandsUp = false;
            isFree = false;
            canFollow = false;
            canStandUp = true;
            canGoOnKnees = true;
            canGoOnGround = false;
            canPutHandsUp = false;
        }

        /// <summary>
        /// Called by Main each tick for every listed hostage; re-asserting IsPersistent keeps the
        /// game from despawning the ped while it is held.
        /// </summary>
        public void Update()
        {
            this.pedestrian.IsPersistent = true;
            ManageOptions();
        }


        /// <summary>
        /// Priority order: following, then kneeling or lying, then hands up, then standing; the
        /// first true flag wins. Example: after StandUp then GetOnKnees, isStanding and isOnKnees
        /// are both true and the kneeling branch applies, so only canStandUp stays true. With no
        /// pose flag set nothing changes.
        /// </summary>
        private void ManageOptions()
        {
            if (isFollowing)
            {
                canStandUp = false;
                canGoOnKnees = false;
                canGoOnGround = false;
                canPutHandsUp = false;
            }
            else if (isOnKnees || isOnGround)
            {
                canFollow = false;
                canStandUp = true;
                canGoOnKnees = false;
                canGoOnGround = false;
                canPutHandsUp = false;
            }
            else if (isHandsUp)
            {
                // Hands up leaves canPutHandsUp as it was and clears the other four.
                canFollow = false;
                canStandUp = false;
                canGoOnKnees = false;
                canGoOnGround = false;
            }
            else if (isStanding)
            {
                // The only branch here that opens up following, lying down and hands up.
                canFollow = true;
                canStandUp = false;
                canGoOnKnees = true;
                canGoOnGround = true;
                canPutHandsUp = true;
            }
        }


        /// <summary>
        /// Joins the ped to the player's group through natives so it follows the player; clearing
        /// tasks first drops the looping pose clip. The latch makes this run once until StopFollow.
        /// </summary>
        public void Follow()
        {
            if (follow)
            {
                isFollowing = true;

                int group = Function.Call<int>(Hash.GET_PED_GROUP_INDEX, Game.Player.Character);

                pedestrian.Task.ClearAllImmediately();

                Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, pedestrian, group);

                follow = false;
            }

        }
        /// <summary>
        /// Leaves the player's group and then plays the idle loop through StandStill so the ped
        /// holds a pose; does nothing unless Follow ran since the last StopFollow.
        /// </summary>
        public void StopFollow()
        {
            if (!follow)
            {
                isFollowing = false;

                int group = Function.Call<int>(Hash.GET_PED_GROUP_INDEX, Game.Player.Character);

                pedestrian.Task.ClearAllImmediately();

                Function.Call(Hash.REMOVE_PED_FROM_GROUP, pedestrian, group);

                StandStill();

                follow = true;
            }

        }

        /// <summary>
        /// Adds one non-flashing map blip; the latch blocks a second until RemoveBlip.
        /// </summary>
        public void CreateBlip()
        {
            if (blip)
            {
                hasBlip = true;
                this.pedestrian.AddBlip();
                this.pedestrian.CurrentBlip.IsFlashing = false;
                blip = false;
            }
        }
        /// <summary>
        /// Removes the ped's current blip only if CreateBlip added one since the last removal.
        /// </summary>
        public void RemoveBlip()
        {
            if (!blip)
            {
                hasBlip = false;
                this.pedestrian.CurrentBlip.Remove();
                blip = true;
            }
        }


        /// <summary>
        /// Plays a looping idle clip (the true argument) and re-asserts persistence; StopFollow,
        /// StopHandsUp and StandUp end here.
        /// </summary>
        public void StandStill()
        {
            this.pedestrian.IsPersistent = true;
            this.pedestrian.Task.PlayAnimation("missmurder", "idle", 1.0F, -1, true, 0.0f);
        }
        /// <summary>
        /// Clears current tasks and loops the hands-up clip; repeated calls do nothing until
        /// StopHandsUp resets the latch.
        /// </summary>
        public void HandsUp()
        {
            if (hands)
            {
                isHandsUp = true;
                this.pedestrian.Task.ClearAllImmediately();
                this.pedestrian.Task.PlayAnimation("missminuteman_1ig_2", "handsup_base", 1.0F, -1, true, 0.0f);
                hands = false;
            }
        }
        /// <summary>
        /// Needs both the latch and isHandsUp, then returns the ped to the idle loop.
        /// </summary>
        public void StopHandsUp()
        {
            if (!hands && isHandsUp)
            {
                isHandsUp = false;
                this.pedestrian.Task.ClearAllImmediately();
                StandStill();
                hands = true;
            }
        }

        /// <summary>
        /// Two stages: a one-shot transition clip, a 2.5 second Wait that pauses this script while
        /// it plays, then a looping kneel clip. isOnKnees is set only after the wait. canGoOnKnees
        /// is cleared up front, and after construction only the standing branch of ManageOptions
        /// sets it true again.
        /// </summary>
        public static void GetOnKnees(Hostage hostage)
        {
            if (hostage.canGoOnKnees)
            {
                hostage.canGoOnKnees = false;
                hostage.pedestrian.IsPersistent = true;
                hostage.pedestrian.Task.PlayAnimation("random@getawaydriver", "idle_2_hands_up", 1.0F, -1, false, 0.0f);
                Wait(2500);
                hostage.isOnKnees = true;
                hostage.pedestrian.Task.PlayAnimation("random@arrests@busted", "idle_c", 1.0F, -1, true, 0.0f);
            }
        }
        /// <summary>
        /// Same two-stage sequence as GetOnKnees for lying down. canGoOnGround starts false and
        /// only the standing branch of ManageOptions sets it, so a fresh hostage must stand up
        /// first.
        /// </summary>
        public static void GetOnGround(Hostage hostage)
        {
            if (hostage.canGoOnGround)
            {
                hostage.canGoOnGround = false;
                hostage.pedestrian.IsPersistent = true;
                hostage.pedestrian.Task.PlayAnimation("busted", "idle_2_hands_up", 1.0F, -1, false, 0.0f);
                Wait(2500);
                hostage.isOnGround = true;
                hostage.pedestrian.Task.PlayAnimation("missfbi5ig_0", "lyinginpain_loop_steve", 1.0F, -1, true, 0.0f);
            }
        }

        /// <summary>
        /// If both lying and kneeling flags are set, the ground get-up plays first and then the
        /// kneeling get-up, each followed by a 2.5 second wait, so one call can pause the script
        /// for 5 seconds. isStanding is set afterwards for ManageOptions to read.
        /// </summary>
        public void StandUp()
        {
            if (canStandUp)
            {
                if (isOnGround)
                {
                    isOnGround = false;
                    this.pedestrian.IsPersistent = true;
                    this.pedestrian.Task.PlayAnimation("get_up@cuffed", "back_to_default", 1.0F, -1, false, 0.0f);
                    Wait(2500);
                }
                if (isOnKnees)
                {
                    isOnKnees = false;
                    this.pedestrian.IsPersistent = true;
                    this.pedestrian.Task.PlayAnimation("random@arrests", "kneeling_arrest_get_up", 1.0F, -1, false, 0.0f);
                    Wait(2500);
                }
                isStanding = true;
                StandStill();
            }
            return;
        }

        /// <summary>
        /// Joins the names with a char space; an empty first name leaves the result starting with
        /// that space.
        /// </summary>
        private string ReturnName()
        {
            return GenerateFirstname() + ' ' + GenerateSurname();
        }
        /// <summary>
        /// Main.Rand excludes its upper bound. ReturnGender gives an empty string for a missing
        /// ped, which matches neither case and leaves name empty.
        /// </summary>
        private string GenerateFirstname()
        {
            int number = Main.Rand(0, 30);
            string ped_gender = Main.ReturnGender(pedestrian);

            string name = string.Empty;

            switch(ped_gender)
            {
                case "Male":
                    switch(number)
                    {
                        case 0: name = "Aaron"; break;
                        case 1: name = "Adam"; break;                
                        case 2: name = "Aiden"; break;
                        case 3: name = "Barry"; break;
                        case 4: name = "Bastian"; break;
                        case 5: name = "Brendon"; break;
                        case 6: name = "Arthur"; break;
                        case 7: name = "Duncan"; break;
                        case 8: name = "Fred"; break;
                        case 9: name = "Lee"; break;
                        case 10: name = "Will"; break;
                        case 11: name = "Thomas"; break;
                        case 12: name = "Aldrin"; break;
                        case 13: name = "Morgan"; break;
                        case 14: name = "Leonel"; break;
                        case 15: name = "Raheem"; break;
                        case 16: name = "Julio"; break;
                        case 17: name = "Zac"; break;
                        case 18: name = "Stan"; break;
                        case 19: name = "Ted"; break;
                        case 20: name = "Dave"; break;
                        case 21: name = "Homer"; break;
                        case 22: name = "Leo"; break;
                        case 23: name = "Garry"; break;
                        case 24: name = "Saul"; break;
                        case 25: name = "Phil"; break;
                        case 26: name = "Sebastien"; break;
                        case 27: name = "Pete"; break;
                        case 28: name = "Luis"; break;
                        case 29: name = "Jaxsen"; break;
                        case 30: name = "Carry"; break;
                    }
                    break;
                case "Female":
                    switch(number)
                    {
                        case 0: name = "Alicia"; break;
                        case 1: name = "Julia"; break;                
                        case 2: name = "Karen"; break;
                        case 3: name = "Angie"; break;
                        case 4: name = "Rosa"; break;
                        case 5: name = "Emily"; break;
                        case 6: name = "Tammy"; break;
                        case 7: name = "Leslie"; break;
                        case 8: name = "Elsa"; break;
                        case 9: name = "Jazmine"; break;
                        case 10: name = "Carrie"; break;
                        case 11: name = "Candy"; break;
                        case 12: name = "Piper"; break;
                        case 13: name = "Maggie"; break;
                        case 14: name = "Mila"; break;
                        case 15: name = "Belinda"; break;
                        case 16: name = "Alexa"; break;
                        case 17: name = "Ashley"; break;
                        case 18: name = "Megan"; break;
                        case 19: name = "Maya"; break;
                        case 20: name = "Jancis"; break;
                        case 21: name = "Nia"; break;
                        case 22: name = "Emanuela"; break;
                        case 23: name = "Estelle"; break;
                        case 24: name = "Carol"; break;
                        case 25: name = "Daisy"; break;
                        case 26: name = "Paige"; break;
                        case 27: name = "Dana"; break;
                        case 28: name = "Becky"; break;
                        case 29: name = "Julia"; break;
                        case 30: name = "Jansen"; break;
                    }
                    break;
            }

            return name;
        }
        /// <summary>
        /// Rand(0, 60) yields 0 to 59 and each has a case, so the surname is never empty.
        /// </summary>
        private string GenerateSurname()
        {
            int number = Main.Rand(0, 60);

            string name = string.Empty;

            switch(number)
            {
                case 0: name = "Downs"; break;
                case 1: name = "Hines"; break;
                case 2: name = "Blair"; break;
                case 3: name = "Dyer"; break;
                case 4: name = "Strickland"; break;
                case 5: name = "Lyons"; break;
                case 6: name = "Pacheco"; break;
                case 7: name = "Nicholson"; break;
                case 8: name = "Raymond"; break;
                case 9: name = "Benitez"; break;
                case 10: name = "Guzman"; break;
                case 11: name = "Fletcher"; break;
                case 12: name = "Galloway"; break;
                case 13: name = "Flowers"; break;
                case 14: name = "Holt"; break;
                case 15: name = "Krueger"; break;
                case 16: name = "Burns"; break;
                case 17: name = "Walls"; break;
                case 18: name = "Ellison"; break;
                case 19: name = "Vincent"; break;
                case 20: name = "Thornton"; break;
                case 21: name = "Hampton"; break;
                case 22: name = "Browning"; break;
                case 23: name = "Werner"; break;
                case 24: name = "Walton"; break;
                case 25: name = "Lozano"; break;
                case 26: name = "McCann"; break;
                case 27: name = "Valenzuela"; break;
                case 28: name = "Cox"; break;
                case 29: name = "King"; break;
                case 30: name = "Caldwell"; break;
                case 31: name = "Rodgers"; break;
                case 32: name = "Stanley"; break;
                case 33: name = "Holmes"; break;
                case 34: name = "Murphy"; break;
                case 35: name = "Hansen"; break;
                case 36: name = "Irwin"; break;
                case 37: name = "Newton"; break;
                case 38: name = "Kennedy"; break;
                case 39: name = "Fritz"; break;
                case 40: name = "Mitchell"; break;
                case 41: name = "Cameron"; break;
                case 42: name = "Moore"; break;
                case 43: name = "Wilkerson"; break;
                case 44: name = "Boyer"; break;
                case 45: name = "Marshall"; break;
                case 46: name = "Reid"; break;
                case 47: name = "Williamson"; break;
                case 48: name = "Preston"; break;
                case 49: name = "Woods"; break;
                case 50: name = "Esparza"; break;
                case 51: name = "Cohen"; break;
                case 52: name = "Jimenez"; break;
                case 53: name = "Hamilton"; break;
                case 54: name = "Mathews"; break;
                case 55: name = "Willis"; break;
                case 56: name = "Carlson"; break;
                case 57: name = "Johnson"; break;
                case 58: name = "Watson"; break;
                case 59: name = "Henderson"; break;
            }
            return name;
        }
        
        
        //Static methods
        public static void Free(int index)
        {
            // Frees the hostage at this index: removes its blip, takes it out of the player's
            // group, makes the ped flee from the player, then drops it from the list. An index
            // outside the list throws; a ped that no longer exists leaves the entry in place.
            if (Main.hostage_List[index] != null && Main.hostage_List[index].pedestrian.Exists())
            {
                if (Main.hostage_List[index].HasBlip) Main.hostage_List[index].RemoveBlip();
                Main.hostage_List[index].StopFollow();
                // Clears the idle loop StopFollow just started so the flee task replaces it.
                Main.hostage_List[index].pedestrian.Task.ClearAllImmediately();
                Main.hostage_List[index].pedestrian.Task.FleeFrom(Game.Player.Character);
                // Dropping persistence lets the game reclaim the ped once it leaves the list.
                Main.hostage_List[index].pedestrian.IsPersistent = false;
                Remove(index);
            }
        }
        /// <summary>
        /// Same lookup as Free, but kills the ped and skips StopFollow, so group membership is not
        /// changed here.
        /// </summary>
        public static void Terminate(int index)
        {
            if (Main.hostage_List[index] != null && Main.hostage_List[index].pedestrian.Exists())
            {
                if (Main.hostage_List[index].HasBlip) Main.hostage_List[index].RemoveBlip();
                Main.hostage_List[index].pedestrian.Kill();
                Main.hostage_List[index].pedestrian.IsPersistent = false;
                Remove(index);
            }
        }

        /// <summary>
        /// Scans for i equal to index and removes that object with List.Remove; an index outside 0
        /// to Count-1 matches no i and removes nothing. Later entries shift down but i has passed
        /// index, so one entry goes.
        /// </summary>
        public static void Remove(int index)
        {
            for (int i = 0; i < Main.hostage_List.Count; i++)
            {
                if (index == i && Main.hostage_List[i] != null)
                    Main.hostage_List.Remove(Main.hostage_List[index]);
            }
        }
    }
}
