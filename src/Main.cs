/*
 * Drives hostage taking from a script ticking at a 1 ms interval, with limits and keys read from
 * an ini file at construction. Each tick updates and prunes the shared static hostage_List, then
 * looks for an aimed ped that passes a set of checks; while aim holds, TakeHostage turns it toward
 * the player, notifies, and loops a hands-up clip. KeyPress then wraps the ped in a Hostage and
 * kneels it, or sends it fleeing, and Reset clears the capture whenever aim is lost.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace braraNor
{
    public class Main : Script
    {
        /// <summary>
        /// Static so Hostage's static methods can index it; created in the constructor, so those
        /// methods need a Main instance first.
        /// </summary>
        public static List<Hostage> hostage_List;
		PMenu menu;
		
		private ScriptSettings settings;
		
		/// <summary>
		/// MaxHostages caps the list size and AimDistanceM is the largest DistanceTo value at which
		/// an aimed ped qualifies; both default to 10.
		/// </summary>
		private int maxHostages,
					    distance;
		
		public static Keys key_Menu,
						   key_Take,
						   key_Free;
		
		Ped ped_Current;
		
		//Variables
		private bool current_Started = false,
                     isTakingHostage = false,
					 tasks = false,
		             knees = false,
		             flee = false,
                     isAiming = false,
                     hasTakenHostage = false,
					 done = false;
		
		public static bool canTakeHostage = true;
		
		public Main()
		{
			hostage_List = new List<Hostage>();
			
			Tick += Update;
            Interval = 1;
			KeyDown += KeyPress;
			
			settings = ScriptSettings.Load("scripts/braraNor.ini"); 
			
			maxHostages = settings.GetValue<int>("SETTINGS", "MaxHostages", 10);
			distance = settings.GetValue<int>("SETTINGS", "AimDistanceM", 10);
			
			key_Menu = settings.GetValue<Keys>("KEYS", "MenuKey", Keys.F10);
			key_Take = settings.GetValue<Keys>("KEYS", "TakeHostage", Keys.B);
			key_Free = settings.GetValue<Keys>("KEYS", "FreeHostage", Keys.N);

			menu = new PMenu();
		}


		//Events

		void KeyPress(object sender, KeyEventArgs e)
		{
            // Take and free keys count only after TakeHostage has run its one-time setup for the
            // current ped.
            if (isTakingHostage && !knees && !done)
            {
                if(tasks)
                {
                    if (e.KeyCode == key_Take)
                    {
						Hostage hostage = new Hostage(ped_Current);
						Hostage.GetOnKnees(hostage);
						hostage_List.Add(hostage);
						// current_Started stays true, so next tick TakeHostage gets null,
						// isTargetingPed fails, and Reset clears the capture without making anyone
						// flee.
						ped_Current = null;
                    }
                    else if (e.KeyCode == key_Free)
                    {
                        // flee makes the next TakeHostage call run Reset, which issues FleeFrom;
                        // the 4 second Wait pauses the script meanwhile.
                        flee = true;

                        ped_Current.Task.ReactAndFlee(Game.Player.Character);
                        Wait(4000);
                    }
                }
            }
			if(e.KeyCode == key_Menu)
			{
				if(!menu.open) menu.Open();
				else menu.Close();
				Wait(100);
			}
			menu.KeyPress(sender,e);
			
		}

		//Methods

		static Random rand = new Random();

		/// <summary>
		/// Random.Next excludes max, so Rand(0, 60) returns 0 to 59.
		/// </summary>
		public static int Rand(int min, int max)
		{
			return rand.Next(min, max);
		}
		/// <summary>
		/// An empty string, for a missing ped or a failed read, matches neither name list.
		/// </summary>
		public static string ReturnGender(Ped ped)
		{
			try
			{
				if(ped.Exists())
				{
					if(ped.Gender == Gender.Female) //Female
					{
						return "Female";
					}
					else return "Male"; //Male
				}
				else return string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		bool isPedInList(Ped ped)
		{
			if(hostage_List.Count > 0)
			{
				for (int i = 0; i < hostage_List.Count; i++)
				{
					if (hostage_List[i].Pedestrian == ped) return true;
				}
				return false;
			}
			else return false;
		}

		/// <summary>
		/// A dead hostage is removed, the menus close so they index no stale entry, and i steps
		/// back so the next entry is still updated this tick.
		/// </summary>
		void Update(object sender, EventArgs e)
		{
			menu.Update();
			for (int i = 0; i < hostage_List.Count; i++)
			{
				hostage_List[i].Update();
				
				if(hostage_List[i].Pedestrian.IsDead)
				{
					if(hostage_List[i].HasBlip)
						hostage_List[i].RemoveBlip();
					menu.Close();
					hostage_List.Remove(hostage_List[i]);
					i--;
				}
				
			}
			// GetTargetedPed returns null when the player is not aiming at a ped, and then
			// thisPed.Exists() throws. The empty catch turns that case into "no candidate this tick".
			try
			{
				Ped thisPed = GetTargetedPed(Game.Player); //Targeted ped
				
				// A candidate needs no capture in progress and a living, idle, unheld human
				// non-player within distance, with the player on foot and the list below
				// maxHostages.
				if(!current_Started && thisPed.Exists() && thisPed.IsAlive && !thisPed.IsGettingUp && !thisPed.IsInWater && !thisPed.IsInVehicle()
                   && !thisPed.IsOnFire && !thisPed.IsOnBike && !thisPed.IsShooting && !isPedInList(thisPed)
                   && !thisPed.IsInCombat && !thisPed.IsPlayer && thisPed.Position.DistanceTo(Game.Player.Character.Position) <= distance
                  && !Game.Player.Character.IsInVehicle() && hostage_List.Count < maxHostages
                  && thisPed.IsHuman)
				{
                    //Start new hostage
					current_Started = true;
					ped_Current = thisPed;
				}
					
                if(current_Started)
				{
					//Start managing
					TakeHostage(ped_Current);
				}
			}
			catch
			{
			}		
		}
		
		void TakeHostage(Ped ped)
		{
            // Checked every tick: losing aim on this ped sets flee and ends the capture.
            if (isTargetingPed(Game.Player, ped))
            {
                isTakingHostage = true;
            }
			else
			{
				flee = true;
			}
			
			if (isTakingHostage)
			{
                // One-time setup; the 500 ms Wait lets the turn start before the prompt and the
                // hands-up loop.
                if (!tasks)
                {
					tasks = true;
					ped_Current.IsPersistent = true;
					ped.BlockPermanentEvents = true;
                    ped.Task.ClearAllImmediately();
					ped.Task.ClearSecondary();
					ped.Task.TurnTo(Game.Player.Character);
					Wait(500);
					GTA.UI.Notify("Press ~r~" + key_Take + " ~w~to take this Pedestrian Hostage.\n\nTo let this Pedestrian go, press ~r~" + key_Free + "~w~.",true);
					Game.PlaySound("Text_Arrive_Tone", "Phone_SoundSet_Default");
					ped.Task.PlayAnimation("missminuteman_1ig_2", "handsup_base", 1.0F, -1, true, 0.0f);
                }
			}	
			if(flee)
				Reset(ped);
		}
		
		/// <summary>
		/// Makes the ped flee if it still exists, then clears every capture flag so Update can pick
		/// a new candidate.
		/// </summary>
		void Reset(Ped ped)
		{
			if(ped != null && ped.Exists())
			{
				ped.Task.ClearAllImmediately();
				ped.Task.FleeFrom(Game.Player.Character);
			}
			current_Started = false;
			ped_Current = null;
			ped = null;
			knees = false;
			flee = false;
			isAiming = false;
			hasTakenHostage = false;
			done = false;
            isTakingHostage = false;
		    tasks = false;
		}

		Ped GetTargetedPed(Player player)
		{
			// A vehicle or object that the player aims at is no ped, so it gives null.
			if(Game.Player.IsAiming && (player.GetTargetedEntity() as Ped)?.Exists() == true)
			{
				return player.GetTargetedEntity() as Ped;
			}
			else return null;
		}
		
		/// <summary>
		/// A non-ped target gives null from the as cast, p.Exists() then throws, and the catch
		/// returns false.
		/// </summary>
		bool isTargetingPed(Player player, Ped ped)
		{
			try
			{
				if(Game.Player.IsAiming)
				{
					Ped p = player.GetTargetedEntity() as Ped;
					
					if (p.Exists() && p == ped) return true;
					else return false;
				}
				else return false;
			}
			catch
			{
				return false;
			}
		}

		
		Ped pedGetOnKnees(Ped ped)
		{
			ped.IsPersistent = true;
			ped.Task.PlayAnimation("random@getawaydriver", "idle_2_hands_up", 1.0F, -1, false, 0.0f);
			Wait(2500);
			ped_Current.Task.PlayAnimation("random@arrests@busted", "idle_c", 1.0F, -1, true, 0.0f);
			return ped;
		}
		Ped pedGetUp(Ped ped)
		{
			ped.IsPersistent = true;
			ped.Task.PlayAnimation("random@arrests", "kneeling_arrest_get_up", 1.0F, -1, false, 0.0f);
			Wait(2500);
			ped_Current.Task.PlayAnimation("missminuteman_1ig_2", "handsup_base", 1.0F, -1, true, 0.0f);
			return ped;
		}		
	}
}
