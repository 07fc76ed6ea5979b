// Stand-in for Infragistics.Win.UltraWinToolbars: tools, toolbars and a manager that shows them as a WinForms ToolStrip in its top dock area.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition
    {
        Top,
        Bottom,
        Left,
        Right,
        Floating
    }

    public enum RuntimeCustomizationOptions
    {
        Default,
        None
    }

    public enum ToolDisplayStyle
    {
        Default,
        ImageOnlyOnToolbars,
        TextOnlyAlways,
        ImageAndText
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    /// <summary>The tool that was clicked.</summary>
    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }

    /// <summary>The small-image appearance of a tool.</summary>
    public class AppearancesSmall
    {
        public Appearance Appearance { get; set; }
    }

    /// <summary>What all instances of a tool with one key share.</summary>
    public class SharedProps
    {
        public AppearancesSmall AppearancesSmall { get; } = new AppearancesSmall();
        public string Caption { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public bool Enabled { get; set; } = true;
        public string ToolTipText { get; set; }
        public bool Visible { get; set; } = true;
    }

    /// <summary>A tool, known by its key.</summary>
    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
        public SharedProps SharedProps { get; } = new SharedProps();
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key)
        {
        }
    }

    /// <summary>A tool that drops down a menu of tools.</summary>
    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key)
        {
        }

        public ToolsCollection Tools { get; } = new ToolsCollection();
    }

    public class ToolsCollection : Collection<ToolBase>
    {
        public ToolBase this[string key]
        {
            get { return this.FirstOrDefault(t => t.Key == key); }
        }

        public void AddRange(ToolBase[] tools)
        {
            foreach (ToolBase tool in tools)
            {
                Add(tool);
            }
        }
    }

    /// <summary>A toolbar: the tools it shows, by key.</summary>
    public class UltraToolbar
    {
        public UltraToolbar(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
        public string Text { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public Point FloatingLocation { get; set; }
        public Size FloatingSize { get; set; }
        public ToolsCollection NonInheritedTools { get; } = new ToolsCollection();
        public int ToolRowCount { get; set; }
    }

    public class ToolbarsCollection : Collection<UltraToolbar>
    {
        public void AddRange(UltraToolbar[] toolbars)
        {
            foreach (UltraToolbar toolbar in toolbars)
            {
                Add(toolbar);
            }
        }
    }

    public class ToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public TextPlacement CaptionPlacement { get; set; }
        public ToolDisplayStyle ToolDisplayStyle { get; set; }
    }

    /// <summary>
    /// Holds the tools and toolbars of a form; once initialised, shows each toolbar as a ToolStrip in
    /// the top dock area and raises ToolClick with the shared tool of the key clicked.
    /// </summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly List<UltraToolbarsDockArea> myDockAreas = new List<UltraToolbarsDockArea>();

        public UltraToolbarsManager()
        {
        }

        public UltraToolbarsManager(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public event ToolClickEventHandler ToolClick;

        public int DesignerFlags { get; set; }
        public Control DockWithinContainer { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        /// <summary>
        /// LockToolbars, ShowQuickCustomizeButton, RuntimeCustomizationOptions and DesignerFlags
        /// are stored only; unlike the real manager, this stub never reads them, so toolbars cannot
        /// be moved and no quick customize button is drawn.
        /// </summary>
        public bool LockToolbars { get; set; }
        public UltraToolbar MiniToolbar { get; } = new UltraToolbar("MiniToolbar");
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public bool ShowQuickCustomizeButton { get; set; }
        public ToolbarsCollection Toolbars { get; } = new ToolbarsCollection();
        public ToolbarSettings ToolbarSettings { get; } = new ToolbarSettings();
        public ToolsCollection Tools { get; } = new ToolsCollection();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            // Only a top dock area is filled, and every toolbar goes there whatever its docked
            // row, column or floating settings, unlike the real manager, which docks toolbars on
            // any side or floats them; with no top area registered, nothing is shown.
            UltraToolbarsDockArea top = myDockAreas.FirstOrDefault(a => a.DockedPosition == DockedPosition.Top);
            if (top == null)
            {
                return;
            }

            top.Controls.Clear();
            foreach (UltraToolbar toolbar in Toolbars.Reverse())
            {
                ToolStrip strip = new ToolStrip { Name = toolbar.Key, Text = toolbar.Text, GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
                foreach (ToolBase tool in toolbar.NonInheritedTools)
                {
                    strip.Items.Add(CreateItem(tool));
                }

                top.Controls.Add(strip);
            }

            top.Height = top.Controls.Cast<Control>().Sum(c => c.Height);
        }

        internal void AddDockArea(UltraToolbarsDockArea area)
        {
            myDockAreas.Add(area);
        }

        /// <summary>The item of one tool; its caption and image come from the manager's tool of that key.</summary>
        private ToolStripItem CreateItem(ToolBase tool)
        {
            ToolBase shared = Tools[tool.Key] ?? tool;
            ToolDisplayStyle style = shared.SharedProps.DisplayStyle != ToolDisplayStyle.Default ? shared.SharedProps.DisplayStyle : ToolbarSettings.ToolDisplayStyle;
            Appearance appearance = shared.SharedProps.AppearancesSmall.Appearance;
            ToolStripItem item;
            PopupMenuTool menu = shared as PopupMenuTool;
            if (menu != null)
            {
                ToolStripDropDownButton dropDown = new ToolStripDropDownButton();
                foreach (ToolBase child in menu.Tools)
                {
                    dropDown.DropDownItems.Add(CreateItem(child));
                }

                item = dropDown;
            }
            else
            {
                item = new ToolStripButton();
                item.Click += (sender, e) => OnToolClick(new ToolClickEventArgs(shared));
            }

            item.Name = shared.Key;
            item.Text = shared.SharedProps.Caption ?? shared.Key;
            item.ToolTipText = shared.SharedProps.ToolTipText;
            item.Enabled = shared.SharedProps.Enabled;
            item.Visible = shared.SharedProps.Visible;
            item.Image = appearance == null ? null : appearance.Image as Image;
            // ImageOnlyOnToolbars gets both image and text here, as every style but TextOnlyAlways
            // does, whereas the real suite shows only the image on toolbars for that style.
            item.DisplayStyle = style == ToolDisplayStyle.TextOnlyAlways ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
            if (ToolbarSettings.CaptionPlacement == TextPlacement.BelowImage)
            {
                item.TextImageRelation = TextImageRelation.ImageAboveText;
            }

            return item;
        }

        protected virtual void OnToolClick(ToolClickEventArgs e)
        {
            ToolClick?.Invoke(this, e);
        }
    }

    /// <summary>The area along one side of the form where the manager's toolbars dock.</summary>
    public class UltraToolbarsDockArea : Panel
    {
        private DockedPosition myPosition;
        private UltraToolbarsManager myManager;

        public DockedPosition DockedPosition
        {
            get { return myPosition; }
            set
            {
                myPosition = value;
                Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom
                    : value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right : DockStyle.None;
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return myManager; }
            set
            {
                myManager = value;
                if (value != null)
                {
                    value.AddDockArea(this);
                }
            }
        }
    }
}
