/*
 * A StackPanel that clips its first child, a WindowsFormsHostEx, to the part of the panel visible
 * inside the nearest ScrollViewer. A hosted Win32 window ignores WPF clipping, so the visible
 * rectangle is applied as a native window region through SetWindowRgn. The region is recomputed on
 * every layout update and scroll change, converted to device pixels with the DPI scale read at
 * load, and cached so that an unchanged rectangle does not create a new region. While a region is
 * set, the host's Cropped flag is on, which changes how WindowsFormsHostEx positions its window.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class WebHolderPanel : StackPanel
    {
        [DllImport("User32.dll", SetLastError = true)]
        static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

        [DllImport("gdi32.dll")]
        static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect,
             int nRightRect, int nBottomRect);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool DeleteObject([In] IntPtr hObject);

        /// <summary>
        /// Holds the last region applied, in device pixels. The value -1 marks that no region is
        /// set, so the first SetClipRegion always applies.
        /// </summary>
        private int myLeft = -1;
        private int myTop = -1;
        private int myRight = -1;
        private int myBottom = -1;
        /// <summary>
        /// Holds the device pixels per DIP on the x axis, for example 1.5 at 144 DPI. It stays 1 if
        /// no presentation source exists at load.
        /// </summary>
        private double myScale = 1d;

        public WebHolderPanel()
        {
            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.LayoutUpdated += new EventHandler(OnLayoutUpdated);
        }

        private void SetWindowRegion()
        {
            ScrollViewer scrollViewer = VisualTreeHelpers.GetAncestorByType(this, typeof(ScrollViewer)) as ScrollViewer;
            Window window = Window.GetWindow(this);

            if (window != null && scrollViewer != null)
            {
                GeneralTransform toWindow = scrollViewer.TransformToAncestor(window);
                Point scrollViewerSize = new Point(scrollViewer.ViewportWidth, scrollViewer.ViewportHeight);
                Point scrollViewerUpLeft = new Point(0.0d, 0.0d);
                Rect scrollViewerRect = toWindow.TransformBounds(new Rect(scrollViewerUpLeft.X, scrollViewerUpLeft.Y,
                    scrollViewerSize.X, scrollViewerSize.Y));

                Point controlSize = new Point(this.RenderSize.Width, this.RenderSize.Height);
                Point controlUpLeft = new Point(0.0d, 0.0d);
                Rect controlRect = this.TransformToAncestor(window).TransformBounds(new Rect(controlUpLeft.X, controlUpLeft.Y,
                    controlSize.X, controlSize.Y));

                // Both rectangles are in window coordinates, so their intersection is the visible
                // part of the panel.
                Rect visibleRect = Rect.Intersect(scrollViewerRect, controlRect);
                // Offsets are relative to the panel and scaled to pixels, so at scale 1.5 a panel
                // scrolled 20 DIPs above the viewport top gets a top of 30.
                int left = (int)((visibleRect.Left - controlRect.Left) * myScale);
                int top = (int)((visibleRect.Top - controlRect.Top) * myScale);
                int right = left + (int)(visibleRect.Width * myScale);
                int bottom = top + (int)(visibleRect.Height * myScale);
                if (visibleRect.IsEmpty)
                {
                    // When the panel is fully scrolled out, an empty 0,0,0,0 region hides the
                    // whole host window.
                    SetClipRegion(0, 0, 0, 0);
                }
                else if (left != 0 || top != 0 || right != (int)this.RenderSize.Width || bottom != (int)this.RenderSize.Height)
                {
                    SetClipRegion(left, top, right, bottom);
                }
                else
                {
                    // The whole panel is visible, so the region is removed and Cropped goes back
                    // off.
                    ClearClipRegion();
                }
            }
        }

        private void SetClipRegion(int left, int top, int right, int bottom)
        {
            // Skipping identical rectangles matters because LayoutUpdated fires often, and each
            // call would otherwise create and hand over a new region.
            if (left == myLeft && top == myTop && right == myRight && bottom == myBottom)
            {
                return;
            }

            myLeft = left;
            myRight = right;
            myTop = top;
            myBottom = bottom;

            IntPtr rectRgn = CreateRectRgn(left, top, right, bottom);

            // The panel must have a child, and the host is expected to be that first child. If it
            // is not, the region is never applied and is deleted below.
            WindowsFormsHostEx windowsFormsHostEx = this.Children[0] as WindowsFormsHostEx;
            if (windowsFormsHostEx != null)
            {
                windowsFormsHostEx.Cropped = true;
                // After a successful SetWindowRgn the system owns the region, so it is only
                // deleted here when the call failed.
                if (SetWindowRgn(windowsFormsHostEx.Handle, rectRgn, true) != 0)
                {
                    return;
                }
            }

            DeleteObject(rectRgn);
        }

        private void ClearClipRegion()
        {
            // Resetting the cache lets the next SetClipRegion apply even if it repeats the old
            // rectangle.
            myLeft = -1;
            myRight = -1;
            myTop = -1;
            myBottom = -1;

            WindowsFormsHostEx windowsFormsHostEx = this.Children[0] as WindowsFormsHostEx;
            if (windowsFormsHostEx != null)
            {
                windowsFormsHostEx.Cropped = false;
                // A null region handle removes the window's region, so the host shows in full.
                SetWindowRgn(windowsFormsHostEx.Handle, IntPtr.Zero, true);
            }
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            SetWindowRegion();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes load setup run once, so the scale read and the ScrollChanged
            // subscription are not repeated if the panel is reloaded.
            this.Loaded -= OnLoaded;
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null)
            {
                // M11 is the horizontal DIP-to-pixel factor, and the same value is used to scale
                // vertical offsets.
                myScale = source.CompositionTarget.TransformToDevice.M11;
            }

            ScrollViewer scrollViewer = VisualTreeHelpers.GetAncestorByType(this, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += new ScrollChangedEventHandler(OnScrollChanged);
            }

            SetWindowRegion();
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            SetWindowRegion();
        }
    }
}
