/*
 * A tab bar user control that, outside the designer, resolves an IOutline from the Ioc container
 * and wraps it in a MainTabBarViewModel as its data context. After every layout pass it adds up
 * the rendered widths of the ListBoxItem elements inside mainTab and publishes the total through
 * the ItemsWidth dependency property, so bindings can follow the tabs' combined width.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Map.ViewModel;
using System.ComponentModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    public partial class MainTabBar : UserControl
    {
        /// <summary>
        /// Registered with null metadata, so the default value is 0.0 until the first layout pass
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty ItemsWidthProperty = DependencyProperty.Register(
              "ItemsWidth",
              typeof(double),
              typeof(MainTabBar), null);

        public MainTabBar()
        {
            this.InitializeComponent();

            // In design mode no container is set up, so resolution and view model creation are
            // skipped.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                IOutline outline = Ioc.TryResolve<IOutline>();
                // If no IOutline is registered, DataContext stays unset and the bound tabs show
                // nothing.
                if (outline != null)
                {
                    MainTabBarViewModel mainTabBarViewModel = new MainTabBarViewModel(outline);
                    this.DataContext = mainTabBarViewModel;
                }
            }
        }

        public double ItemsWidth
        {
            get { return (double)GetValue(ItemsWidthProperty); }
            set { SetValue(ItemsWidthProperty, value); }
        }

        /// <summary>
        /// Recomputed on each layout update; for example, items 80, 120 and 100 wide give
        /// ItemsWidth 300.
        /// </summary>
        private void mainTab_LayoutUpdated(object sender, EventArgs e)
        {
            FindVisualDescendents<ListBoxItem> findVisual = new FindVisualDescendents<ListBoxItem>();
            List<ListBoxItem> listBoxItems = findVisual.Find(mainTab);
            double itemsWidth = 0;
            foreach (ListBoxItem item in listBoxItems)
            {
                itemsWidth += item.ActualWidth;
            }
            this.ItemsWidth = itemsWidth;
        }
    }

}
