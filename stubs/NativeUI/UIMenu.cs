// Small working replacement for the NativeUI menu library: menus of items and checkboxes that
// handle their own controls and are drawn as text through the game stand-in.
using System.Collections.Generic;
using GTA;

namespace NativeUI
{
    public class UIMenuItem
    {
        public UIMenuItem(string text) : this(text, string.Empty)
        {
        }

        public UIMenuItem(string text, string description)
        {
            Text = text;
            Description = description;
            Enabled = true;
        }

        public string Text { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
    }

    public class UIMenuCheckboxItem : UIMenuItem
    {
        public UIMenuCheckboxItem(string text, bool check, string description) : base(text, description)
        {
            Checked = check;
        }

        public bool Checked { get; set; }
    }

    public class UIMenu
    {
        int index;

        public UIMenu(string title, string subtitle)
        {
            Title = title;
            Subtitle = subtitle;
            MenuItems = new List<UIMenuItem>();
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public bool MouseControlsEnabled { get; set; }
        public bool Visible { get; set; }
        public List<UIMenuItem> MenuItems { get; private set; }

        public int CurrentSelection
        {
            get { return index; }
            set { index = MenuItems.Count == 0 ? 0 : (value % MenuItems.Count + MenuItems.Count) % MenuItems.Count; }
        }

        public void AddItem(UIMenuItem item)
        {
            MenuItems.Add(item);
        }

        public void RefreshIndex()
        {
            index = 0;
        }

        /// <summary>
        /// Acts on the current item when it is enabled: a checkbox flips.
        /// </summary>
        public void SelectItem()
        {
            UIMenuItem item = MenuItems[CurrentSelection];
            UIMenuCheckboxItem box = item as UIMenuCheckboxItem;
            // Unlike NativeUI, this stub raises no events and plays no sound here. The real
            // SelectItem plays an error sound for a disabled item, fires the checkbox-change event
            // after flipping a checkbox, and fires the item-select event for a plain item; this
            // one only flips an enabled checkbox.
            if (item.Enabled && box != null) box.Checked = !box.Checked;
        }

        internal void ProcessControls()
        {
            if (Game.IsControlJustPressed(Control.FrontendUp)) CurrentSelection = CurrentSelection - 1;
            if (Game.IsControlJustPressed(Control.FrontendDown)) CurrentSelection = CurrentSelection + 1;
            if (Game.IsControlJustPressed(Control.FrontendAccept)) SelectItem();
            if (Game.IsControlJustPressed(Control.FrontendCancel)) Visible = false;
        }

        internal void Draw()
        {
            UI.DrawText(Title);
            UI.DrawText(Subtitle);
            for (int i = 0; i < MenuItems.Count; i++)
            {
                UIMenuItem item = MenuItems[i];
                UIMenuCheckboxItem box = item as UIMenuCheckboxItem;
                string check = box == null ? string.Empty : (box.Checked ? "[x] " : "[ ] ");
                UI.DrawText((i == CurrentSelection ? "> " : "  ") + check + item.Text + (item.Enabled ? string.Empty : " (disabled)"));
            }
        }
    }

    public class MenuPool
    {
        readonly List<UIMenu> menus = new List<UIMenu>();

        public void Add(UIMenu menu)
        {
            menus.Add(menu);
        }

        public bool IsAnyMenuOpen()
        {
            return menus.Exists(menu => menu.Visible);
        }

        public void CloseAllMenus()
        {
            foreach (UIMenu menu in menus) menu.Visible = false;
        }

        /// <summary>
        /// Runs every tick: each visible menu handles its own controls, then is drawn.
        /// </summary>
        public void ProcessMenus()
        {
            foreach (UIMenu menu in menus)
            {
                if (!menu.Visible) continue;
                menu.ProcessControls();
                if (menu.Visible) menu.Draw();
            }
        }
    }
}
