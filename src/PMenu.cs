/*
 * Builds and drives an in-game hostage menu with NativeUI: one main list of hostages plus one
 * options menu per hostage, all kept in a single MenuPool. Open rebuilds every menu from
 * Main.hostage_List, so indexes in the main list, in menu_Options and in hostage_List all point at
 * the same hostage. KeyPress sends Return presses to HandleOptions, which runs the chosen action
 * on that hostage and flips the checkboxes. Update applies the checkbox states to the hostage,
 * refreshes which items are enabled and lets the pool draw, so it has to keep being called while a
 * menu is shown.
 */
using System;
using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Windows.Forms;
using NativeUI;

namespace braraNor
{
    public class PMenu : Script
    {
        public UIMenu menu_Main;
        /// <summary>
        /// One options menu per hostage, sized and filled in Initialize; slot i belongs to
        /// Main.hostage_List[i].
        /// </summary>
        public UIMenu[] menu_Options;
        /// <summary>
        /// Set by Open and cleared by Update once the pool reports no visible menu; KeyPress
        /// ignores keys while it is false.
        /// </summary>
        public bool open;
        /// <summary>
        /// Index of the hostage whose options menu was last opened; it indexes both menu_Options
        /// and Main.hostage_List.
        /// </summary>
        private int selected;

        public bool IsOpen { get { return (pool_Menu.IsAnyMenuOpen()); } } // A public way to check if the menu is open or closed.

        // item assignments
        private UIMenuItem item_StandUp = new UIMenuItem("Stand Up", "Set the hostage to stand up if it's not already doing so.");
        /// <summary>
        /// These item objects are shared: the same instances are added to every options menu, so
        /// changing Enabled on one through any menu shows in all of them.
        /// </summary>
        private UIMenuItem item_OnKnees = new UIMenuItem("Down on Knees", "Force the hostage to get down on their knees.");
        private UIMenuItem item_OnGround = new UIMenuItem("Down on Ground", "Force the hostage to lay down on the ground.");
        private UIMenuItem item_Kill = new UIMenuItem("Kill", "Instantly terminate the hostage humanely.");
        private UIMenuItem item_Free = new UIMenuItem("Free", "Let the hostage go, no violence.");
        private UIMenuItem item_Back = new UIMenuItem("Back");

        /// <summary>
        /// Built here so that Close, IsOpen and Update have a pool to work on before the first
        /// Open; Initialize swaps in a new one.
        /// </summary>
        public MenuPool pool_Menu = new MenuPool();
        
        /// <summary>
        /// Registers no handlers of its own, so KeyPress and Update run only when other code calls
        /// them.
        /// </summary>
        public PMenu()
        {

        }

        private void Initialize()
        {
            pool_Menu = new MenuPool();
            // instantiate main menu (list of hostages)
            menu_Main = new UIMenu("Hostages V", "~b~Hostages V Interaction Menu"); // Sets the menu items and stuff.
            menu_Main.MouseControlsEnabled = false;
            // The array length is fixed at the hostage count right now; it is rebuilt on the next
            // Open, not when the list changes.
            menu_Options = new UIMenu[Main.hostage_List.Count];

            // add all hostages from the list to the main menu
            for (int i = 0; i < Main.hostage_List.Count; i++)
            {
                // The number is one-based, so index 0 shows as "Name - #1".
                String menuName = Main.hostage_List[i].Name + " - #" + (i+1); // add a number to make hostage identification easier
                menu_Main.AddItem(new UIMenuItem(menuName, "Open a menu of options for ~b~" + menuName + "~w~."));
            }
            
            // instantiate options menu (1 menu per hostage), then add menu item options to each one
            for (int i = 0; i < menu_Options.Count(); i++)
            {
                menu_Options[i] = new UIMenu("Hostages V", "~b~Hostages V Interaction Menu");
                // Added first, this checkbox is item 0 and starts from the hostage's current
                // IsFollowing value; later AddItem calls fill slots 1 to 7 in order.
                menu_Options[i].AddItem(new UIMenuCheckboxItem("Follow Player", Main.hostage_List[i].IsFollowing, "Toggle wether the hostage should follow the player.")); // follow player on/off
                menu_Options[i].AddItem(item_StandUp);
                menu_Options[i].AddItem(item_OnKnees);
                menu_Options[i].AddItem(item_OnGround);
                menu_Options[i].AddItem(new UIMenuCheckboxItem("Toggle Blip", Main.hostage_List[i].HasBlip, "Toggle wether the hostage should be marked on the map with a blip."));
                menu_Options[i].AddItem(new UIMenuCheckboxItem("Hands Up", Main.hostage_List[i].IsHandsUp, "Toggle hostage to put hands up."));
                menu_Options[i].AddItem(item_Kill);
                menu_Options[i].AddItem(item_Free);

                menu_Options[i].Visible = false;
                menu_Options[i].MouseControlsEnabled = false;
                // Sets the starting enabled state from the hostage's Can* properties so that
                // blocked actions start greyed out.
                DisableOptions(i, Main.hostage_List[i].CanFollow, Main.hostage_List[i].CanStandUp, Main.hostage_List[i].CanGoOnKnees, Main.hostage_List[i].CanGoOnGround, Main.hostage_List[i].CanPutHandsUp);

                // add the corresponding menu to the menu pool
                pool_Menu.Add(menu_Options[i]);
            }
            
            // Resets to the first hostage so Update never reads a slot left over from an earlier,
            // longer list.
            selected = 0;

            menu_Main.Visible = true;
            menu_Main.RefreshIndex();

            // add the main menu to the pool.
            pool_Menu.Add(menu_Main);
        }

        /// <summary>
        /// Does nothing when the hostage list is empty, so menu_Options is never built with length
        /// zero and open stays false.
        /// </summary>
        public void Open()
        {   
            // Open the menu only if a hostage exists!
            if (Main.hostage_List.Count < 1)
            {
            }
            else
            {
                // Closes anything already open before Initialize builds a new pool.
                Close(); // making sure it isn't open already.
                Initialize();
                open = true;
            }
        }

        public void Close()
        {
            pool_Menu.CloseAllMenus();
        }

        /// <summary>
        /// Handler shaped like a KeyDown event; it only forwards keys while open is set.
        /// </summary>
        public void KeyPress(object sender, KeyEventArgs e)
        {
            if (open)
                HandleOptions(e);
        }

        // this function must be called to close menu when it is left open by player
        public void Update()
        {
            // Clears open when the player has closed every menu, for example with Back, so later
            // Update and KeyPress calls skip the hostage logic.
            if (!pool_Menu.IsAnyMenuOpen())
                open = false;

            if (open)
            {
                // Item slots are fixed by the order of AddItem in Initialize, as HostageOptions
                // names them. Changing that order breaks these indexes and the casts to
                // UIMenuCheckboxItem.
                if ((menu_Options[selected].MenuItems[(int)HostageOptions._FOLLOW] as UIMenuCheckboxItem).Checked) // Follow player on/off options
                {
                    Main.hostage_List[selected].Follow();
                }
                else
                {
                    Main.hostage_List[selected].StopFollow();
                }

                if ((menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_BLIP] as UIMenuCheckboxItem).Checked) // Toggle blip
                {
                    Main.hostage_List[selected].CreateBlip();
                }
                else
                {
                    Main.hostage_List[selected].RemoveBlip();
                }

                if ((menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_HANDS_UP] as UIMenuCheckboxItem).Checked) // Toggle hands up
                {
                    Main.hostage_List[selected].HandsUp();
                }
                else
                {
                    Main.hostage_List[selected].StopHandsUp();
                }

                // The enabled flags are recomputed from the hostage on each Update, so the values
                // set by DisableOptions in HandleOptions hold only until the next Update unless
                // the hostage properties agree.
                if (Main.hostage_List[selected].CanFollow) menu_Options[selected].MenuItems[(int)HostageOptions._FOLLOW].Enabled = true;
                else menu_Options[selected].MenuItems[(int)HostageOptions._FOLLOW].Enabled = false;

                if (Main.hostage_List[selected].CanStandUp) menu_Options[selected].MenuItems[(int)HostageOptions._STAND].Enabled = true;
                else menu_Options[selected].MenuItems[(int)HostageOptions._STAND].Enabled = false;

                if (Main.hostage_List[selected].CanGoOnKnees) menu_Options[selected].MenuItems[(int)HostageOptions._KNEES].Enabled = true;
                else menu_Options[selected].MenuItems[(int)HostageOptions._KNEES].Enabled = false;

                if (Main.hostage_List[selected].CanGoOnGround) menu_Options[selected].MenuItems[(int)HostageOptions._GROUND].Enabled = true;
                else menu_Options[selected].MenuItems[(int)HostageOptions._GROUND].Enabled = false;

                if (Main.hostage_List[selected].CanPutHandsUp) menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_HANDS_UP].Enabled = true;
                else menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_HANDS_UP].Enabled = false;  
            }

            // Called whether or not open is set, so the pool still draws and handles its own
            // input.
            pool_Menu.ProcessMenus();
        }
        
        /// <summary>
        /// Each block below checks the same key event against one item index, and at most one can
        /// match because MenuSelectionKeyDown needs CurrentSelection to equal that index.
        /// </summary>
        private void HandleOptions(KeyEventArgs e)
        {
            if (MenuSelectionKeyDown(this, menu_Main, Keys.Return, menu_Main.CurrentSelection, e))
            {
                // CurrentSelection on the main list is the hostage index, because the list was
                // built in hostage_List order.
                selected = menu_Main.CurrentSelection;
                menu_Main.Visible = false;
                menu_Options[selected].Visible = true;
                menu_Options[selected].CurrentSelection = 0;
                // Wait pauses this script for 500 ms, and the return stops the same Return press
                // from going on to the options checks: the options menu is now visible with
                // selection 0, so without it the Follow checkbox would toggle right away.
                Wait(500);
                return;
            }

            /* selected hostage options */

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._FOLLOW, e)) // follow player on/off options
            {
                // Only flips the checkbox; the hostage starts or stops following on the next
                // Update, which reads Checked.
                if ((menu_Options[selected].MenuItems[(int)HostageOptions._FOLLOW] as UIMenuCheckboxItem).Checked)
                    (menu_Options[selected].MenuItems[(int)HostageOptions._FOLLOW] as UIMenuCheckboxItem).Checked = false;
                else
                    (menu_Options[selected].MenuItems[(int)HostageOptions._FOLLOW] as UIMenuCheckboxItem).Checked = true;
            }

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._STAND, e)) // hostage stand up
            {
                Main.hostage_List[selected].StandUp();
                // After standing, Stand Up is disabled and the other four are enabled.
                DisableOptions(selected, true, false, true, true, true);
            }

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._TOGGLE_BLIP, e)) // Toggle blip
            {
                if ((menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_BLIP] as UIMenuCheckboxItem).Checked)
                    (menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_BLIP] as UIMenuCheckboxItem).Checked = false;
                else
                    (menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_BLIP] as UIMenuCheckboxItem).Checked = true;
            }

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._TOGGLE_HANDS_UP, e))
            {
                if ((menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_HANDS_UP] as UIMenuCheckboxItem).Checked)
                    (menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_HANDS_UP] as UIMenuCheckboxItem).Checked = false;
                else
                    (menu_Options[selected].MenuItems[(int)HostageOptions._TOGGLE_HANDS_UP] as UIMenuCheckboxItem).Checked = true;
            }

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._KNEES, e)) // hostage to get on knees
            {
                Hostage.GetOnKnees(Main.hostage_List[selected]);
                // While on knees only Stand Up stays enabled; Follow, Knees, Ground and Hands Up
                // are disabled.
                DisableOptions(selected, false, true, false, false, false);
            }

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._GROUND, e)) // Hostage to lay on the ground
            {
                Hostage.GetOnGround(Main.hostage_List[selected]);
                DisableOptions(selected, false, true, false, false, false);
            }

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._KILL, e))
            {
                // Menus are closed before the hostage is terminated, so the next Update finds
                // nothing open and stops reading menu_Options for this index.
                pool_Menu.CloseAllMenus();
                // Passes the index into hostage_List, not the hostage object as GetOnKnees does.
                Hostage.Terminate(selected);
                Wait(500);
            }

            if (MenuSelectionKeyDown(this, menu_Options[selected], Keys.Return, (int)HostageOptions._FREE, e))
            {
                pool_Menu.CloseAllMenus();
                Hostage.Free(selected);
                Wait(500);
            }
        }

        /// <summary>
        /// The flags go in the order follow, stand, knees, ground, hands; blip, kill and free are
        /// left as they are.
        /// </summary>
        public void DisableOptions(int index, bool follow, bool stand, bool knees, bool ground, bool hands)
        {
            menu_Options[index].MenuItems[(int)HostageOptions._FOLLOW].Enabled = follow;
            menu_Options[index].MenuItems[(int)HostageOptions._STAND].Enabled = stand;
            menu_Options[index].MenuItems[(int)HostageOptions._KNEES].Enabled = knees;
            menu_Options[index].MenuItems[(int)HostageOptions._GROUND].Enabled = ground;
            menu_Options[index].MenuItems[(int)HostageOptions._TOGGLE_HANDS_UP].Enabled = hands;
        }

        /// <summary>
        /// Returns true and fires the item's select through SelectItem only if the pool is open,
        /// this menu is visible, the key matches, the cursor is on the given index and that item is
        /// enabled. Example: Return on an options menu with CurrentSelection 1 and Stand Up enabled
        /// gives true, while the same press with Stand Up disabled gives false.
        /// </summary>
        public static bool MenuSelectionKeyDown(PMenu pMenu, UIMenu menu, Keys key, int selection, KeyEventArgs e)
        {
            if (pMenu.IsOpen && menu.Visible && e.KeyCode == key && menu.CurrentSelection == selection && menu.MenuItems[selection].Enabled)
            {
                menu.SelectItem();
                return true;
            }
            return false;
        }
    }
}
