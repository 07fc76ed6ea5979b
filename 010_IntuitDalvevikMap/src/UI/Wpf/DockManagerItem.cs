/*
 * A WPF content control for one item in a dock layout. It holds its layout and tab state in
 * dependency properties, turns a left-button press, move and release into a drag, and reports
 * selection and drag changes as bubbling routed events. A press on the caption captures the mouse;
 * moves past 15 pixels set IsDragged and update DragLocation, and the change callbacks of both
 * raise routed events for ancestors to handle. Releasing the button or losing capture ends the
 * drag. The mouse handlers read the template parts found in OnApplyTemplate. ICommand calls are
 * passed on to Content when it is a command.
 */
namespace Intuit.Dalvevik.Map.UI.Wpf
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;

   
    /// <summary>
    /// Implements ICommand only by passing calls on to its Content, so the item can stand where a
    /// command is expected and run whatever command it displays.
    /// </summary>
    public class DockManagerItem : ContentControl, ICommand
    {
     
        /// <summary>
        /// Arbitrary header object, null by default; no callback or layout flag, so changing it
        /// only updates whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
                                                                        "Header",
                                                                        typeof(Object),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Selected is raised only when the value turns true, so deselecting raises nothing.
        /// Setting true while already true also raises nothing, since change callbacks fire only on
        /// a real change.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
                                                                        "IsSelected",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                                                                               new PropertyChangedCallback(OnSelectedChanged)));

        /// <summary>
        /// Changes invalidate the parent's measure so the parent lays its children out again; the
        /// NaN default is kept until someone sets a value.
        /// </summary>
        public static readonly DependencyProperty DefaultDockWidthProperty = DependencyProperty.Register(
                                                                        "DefaultDockWidth",
                                                                        typeof(Double),
                                                                        typeof(DockManagerItem),
                                                                        new FrameworkPropertyMetadata(Double.NaN,
                                                                                   FrameworkPropertyMetadataOptions.AffectsParentMeasure));

        /// <summary>
        /// Same as DefaultDockWidth: NaN by default, and a change re-measures the parent.
        /// </summary>
        public static readonly DependencyProperty DefaultDockHeightProperty = DependencyProperty.Register(
                                                                        "DefaultDockHeight",
                                                                        typeof(Double),
                                                                        typeof(DockManagerItem),
                                                                        new FrameworkPropertyMetadata(Double.NaN,
                                                                        FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        /// <summary>
        /// The key stays private so only this class can write IsDragged. A change both re-measures
        /// the parent and raises IsDraggedChanged.
        /// </summary>
        private static readonly DependencyPropertyKey IsDraggedPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                        "IsDragged",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new FrameworkPropertyMetadata(false,
                                                                                   FrameworkPropertyMetadataOptions.AffectsParentMeasure,
                                                                                   new PropertyChangedCallback(OnIsDraggedChanged)));
        /// <summary>
        /// Public identifier for reading and binding; writing needs the private key.
        /// </summary>
        public static readonly DependencyProperty IsDraggedProperty = IsDraggedPropertyKey.DependencyProperty;

        /// <summary>
        /// Window-relative top-left of the item during a drag, (0,0) by default. Each change
        /// re-measures the parent and raises DragLocationChanged.
        /// </summary>
        private static readonly DependencyPropertyKey DragLocationPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                        "DragLocation",
                                                                        typeof(Point),
                                                                        typeof(DockManagerItem),
                                                                        new FrameworkPropertyMetadata(new Point(0, 0),
                                                                                   FrameworkPropertyMetadataOptions.AffectsParentMeasure,
                                                                                   new PropertyChangedCallback(OnDragLocationChanged)));
        public static readonly DependencyProperty DragLocationProperty = DragLocationPropertyKey.DependencyProperty;

        /// <summary>
        /// Turning this on ends any drag in progress, and a popup item neither selects nor captures
        /// on press; while captured, a move drags the whole window instead.
        /// </summary>
        public static readonly DependencyProperty IsPopupProperty = DependencyProperty.Register(
                                                                        "IsPopup",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(false,
                                                                                   new PropertyChangedCallback(OnIsPopupChanged)));

        /// <summary>
        /// Set from inside the assembly only; when true, a press that would select the item does
        /// nothing.
        /// </summary>
        private static readonly DependencyPropertyKey IsMoreTabGroupPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                        "IsMoreTabGroup",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsMoreTabGroupProperty = IsMoreTabGroupPropertyKey.DependencyProperty;

        /// <summary>
        /// Collapsed by OnMoreTabItemSelected once an entry is chosen.
        /// </summary>
        public static readonly DependencyProperty IsMoreTabExpandedProperty = DependencyProperty.Register(
                                                                        "IsMoreTabExpanded",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(false));

        /// <summary>
        /// Null until set from inside the assembly; the getter returns whatever collection was
        /// assigned.
        /// </summary>
        private static readonly DependencyPropertyKey MoreTabsPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                        "MoreTabs",
                                                                        typeof(ObservableCollection<MoreItemData>),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(null));
        public static readonly DependencyProperty MoreTabsProperty = MoreTabsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsMoreTabPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                        "IsMoreTab",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsMoreTabProperty = IsMoreTabPropertyKey.DependencyProperty;

        /// <summary>
        /// Each item handles this command through its own binding and then runs it again on its
        /// visual parent, so a choice moves up the visual tree one level per item.
        /// </summary>
        public static RoutedCommand MoreTabItemSelectedRoutedCommand = new RoutedCommand("MoreTabItemSelected", typeof(DockManagerItem));

       
        /// <summary>
        /// Row and RowIndex are plain doubles starting at 0 with no callback or layout flag, so
        /// setting them does not by itself trigger a new layout.
        /// </summary>
        public static readonly DependencyProperty RowProperty = DependencyProperty.Register(
                                                                        "Row",
                                                                        typeof(Double),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(0.0d));

        public static readonly DependencyProperty RowIndexProperty = DependencyProperty.Register(
                                                                        "RowIndex",
                                                                        typeof(Double),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(0.0d));

        /// <summary>
        /// Unlike the other tab values, a change here re-measures the parent, since it switches the
        /// item between tab and non-tab layout.
        /// </summary>
        public static readonly DependencyProperty IsTabProperty = DependencyProperty.Register(
                                                                        "IsTab",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsParentMeasure));

        /// <summary>
        /// Plain double starting at 0; no callback or layout flag.
        /// </summary>
        public static readonly DependencyProperty TabItemIndexProperty = DependencyProperty.Register(
                                                                        "TabItemIndex",
                                                                        typeof(Double),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(0.0d));

        /// <summary>
        /// Raises TabSelected only on a change to true, and re-measures the parent on every change.
        /// </summary>
        public static readonly DependencyProperty IsTabSelectedProperty = DependencyProperty.Register(
                                                                        "IsTabSelected",
                                                                        typeof(Boolean),
                                                                        typeof(DockManagerItem),
                                                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsParentMeasure,
                                                                                   new PropertyChangedCallback(OnTabSelectedChanged)));

        /// <summary>
        /// Starts as a zero Thickness; no callback or layout flag.
        /// </summary>
        public static readonly DependencyProperty TabOffsetProperty = DependencyProperty.Register(
                                                                        "TabOffset",
                                                                        typeof(Thickness),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(new Thickness()));

        /// <summary>
        /// Defaults to 40; no callback or layout flag.
        /// </summary>
        public static readonly DependencyProperty MoreTabWidthProperty = DependencyProperty.Register(
                                                                        "MoreTabWidth",
                                                                        typeof(Double),
                                                                        typeof(DockManagerItem),
                                                                        new UIPropertyMetadata(40.0d));

        /// <summary>
        /// All four routed events bubble, so a parent panel or window can handle them for every
        /// item with one handler.
        /// </summary>
        public static readonly RoutedEvent DragLocationChangedEvent = EventManager.RegisterRoutedEvent(
                                                                        "DragLocationChanged",
                                                                        RoutingStrategy.Bubble,
                                                                        typeof(RoutedEventHandler),
                                                                        typeof(DockManagerItem));

        public static readonly RoutedEvent IsDraggedChangedEvent = EventManager.RegisterRoutedEvent(
                                                                        "IsDraggedChanged",
                                                                        RoutingStrategy.Bubble,
                                                                        typeof(RoutedEventHandler),
                                                                        typeof(DockManagerItem));

        public static readonly RoutedEvent TabSelectedEvent = EventManager.RegisterRoutedEvent(
                                                                        "TabSelected",
                                                                        RoutingStrategy.Bubble,
                                                                        typeof(RoutedEventHandler),
                                                                        typeof(DockManagerItem));

        public static readonly RoutedEvent SelectedEvent = EventManager.RegisterRoutedEvent(
                                                                        "Selected",
                                                                        RoutingStrategy.Bubble,
                                                                        typeof(RoutedEventHandler),
                                                                        typeof(DockManagerItem));

        /// <summary>
        /// Both template parts stay null until OnApplyTemplate runs or when the template lacks
        /// them; GetTemplateChild returns null for a missing name.
        /// </summary>
        private FrameworkElement _TabElement;
        private FrameworkElement _CaptionElement;
        /// <summary>
        /// Pointer position at press time in window coordinates; the base for the drag threshold
        /// and DragLocation.
        /// </summary>
        private Point _DragStartPoint;
        /// <summary>
        /// Pointer position at press time relative to the item; subtracted so the item's top-left,
        /// not its corner, follows the pointer.
        /// </summary>
        private Point _LocalDragStartPoint;
        
               
        /// <summary>
        /// The binding lives on the instance, so the command is handled here when it is run from
        /// inside the item's template, before being passed on up.
        /// </summary>
        public DockManagerItem()
        {
            base.CommandBindings.Add(new CommandBinding(MoreTabItemSelectedRoutedCommand, OnMoreTabItemSelected));
        }
        
        /// <summary>
        /// Closes the list first, then runs the same command with the same parameter on the visual
        /// parent. The parent must be an IInputElement or the cast throws.
        /// </summary>
        protected void OnMoreTabItemSelected(object sender, ExecutedRoutedEventArgs e)
        {
            IsMoreTabExpanded = false;
            MoreTabItemSelectedRoutedCommand.Execute(e.Parameter, (IInputElement) VisualTreeHelper.GetParent(this));
        }
        public Object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool) GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Static callback required by the property system; it forwards to the instance that
        /// changed.
        /// </summary>
        private static void OnSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                ((DockManagerItem) d).RaiseSelected();
            }
        }

        public double DefaultDockWidth
        {
            get { return (double) GetValue(DefaultDockWidthProperty); }
            set { SetValue(DefaultDockWidthProperty, value); }
        }

        public double DefaultDockHeight
        {
            get { return (double) GetValue(DefaultDockHeightProperty); }
            set { SetValue(DefaultDockHeightProperty, value); }
        }

        public Boolean IsDragged
        {
            get { return (Boolean) GetValue(IsDraggedProperty); }
            protected set { SetValue(IsDraggedPropertyKey, value); }
        }

        private static void OnIsDraggedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DockManagerItem) d).RaiseIsDraggedChanged();
        }

        public Point DragLocation
        {
            get { return (Point) GetValue(DragLocationProperty); }
            protected set { SetValue(DragLocationPropertyKey, value); }
        }

        private static void OnDragLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DockManagerItem) d).RaiseDragLocationChanged();
        }

        public Boolean IsPopup
        {
            get { return (Boolean) GetValue(IsPopupProperty); }
            set { SetValue(IsPopupProperty, value); }
        }

        private static void OnIsPopupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DockManagerItem) d).IsPopupChanged((bool) e.OldValue, (bool) e.NewValue);
        }

        /// <summary>
        /// Becoming a popup ends any drag: clearing IsDragged raises IsDraggedChanged if it was
        /// true. Leaving popup mode does nothing here.
        /// </summary>
        private void IsPopupChanged(bool oldValue, bool newValue) {
                if (newValue)
                {
                    IsDragged = false;
                }
        }

        public Boolean IsMoreTabGroup
        {
            get { return (Boolean) GetValue(IsMoreTabGroupProperty); }
            internal set { SetValue(IsMoreTabGroupPropertyKey, value); }
        }

        public Boolean IsMoreTabExpanded
        {
            get { return (Boolean) GetValue(IsMoreTabExpandedProperty); }
            set { SetValue(IsMoreTabExpandedProperty, value); }
        }

        public ObservableCollection<MoreItemData> MoreTabs
        {
            get { return (ObservableCollection<MoreItemData>) GetValue(MoreTabsProperty); }
            internal set { SetValue(MoreTabsPropertyKey, value); }
        }

        public Boolean IsMoreTab
        {
            get { return (Boolean) GetValue(IsMoreTabProperty); }
            internal set { SetValue(IsMoreTabPropertyKey, value); }
        }

        /// <summary>
        /// The part names are fixed template identifiers, so they are marked as not to be
        /// localized.
        /// </summary>
        [Localizable(false)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
           
            // A part of some other type makes the cast throw; a missing part just leaves the field
            // null.
            _TabElement = (FrameworkElement) GetTemplateChild("PART_Tab");
            _CaptionElement = (FrameworkElement) GetTemplateChild("PART_Caption");           
        }

        internal FrameworkElement TabElement
        {
            get { return _TabElement; }
        }

        internal FrameworkElement CaptionElement
        {
            get { return _CaptionElement; }
        }

        public double Row
        {
            get { return (Double) GetValue(RowProperty); }
            set { SetValue(RowProperty, value); }
        }

        public double RowIndex
        {
            get { return (Double)GetValue(RowIndexProperty); }
            set { SetValue(RowIndexProperty, value); }
        }

        public bool IsTab
        {
            get { return (Boolean) GetValue(IsTabProperty); }
            internal set { SetValue(IsTabProperty, value); }
        }

        public double TabItemIndex
        {
            get { return (Double) GetValue(TabItemIndexProperty); }
            set { SetValue(TabItemIndexProperty, value); }
        }

        public bool IsTabSelected
        {
            get { return (Boolean) GetValue(IsTabSelectedProperty); }
            set { SetValue(IsTabSelectedProperty, value); }
        }

        private static void OnTabSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                ((DockManagerItem) d).RaiseTabSelected();
            }
        }

        public Thickness TabOffset
        {
            get { return (Thickness) GetValue(TabOffsetProperty); }
            set { SetValue(TabOffsetProperty, value); }
        }

        public double MoreTabWidth
        {
            get { return (Double) GetValue(MoreTabWidthProperty); }
            set { SetValue(MoreTabWidthProperty, value); }
        }

        /// <summary>
        /// Decides between a drag start and a selection. A press on the tab of a tab item selects
        /// the tab and then the item. With dragging enabled, a caption press only starts a drag and
        /// does not select the item. A press elsewhere on the item, or on the caption while
        /// dragging is disabled, selects it unless it is a more-tab group.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

			// Ignored while a drag already holds the mouse, and for popups, which move their
			// window instead.
			if (!IsMouseCaptured && !IsPopup)
			{
			    var selfSelect = true;
			    // TabElement is read only when IsTab is true, so non-tab templates may leave out
			    // PART_Tab.
			    if( IsTab && TabElement.IsMouseOver)
                {
                    IsTabSelected = true;
			        selfSelect = false;
                }
			    // PART_Caption is read on every press that gets this far, so the template is
			    // expected to supply it.
			    if( !CaptionElement.IsMouseOver)
                {
                    selfSelect = false;
                }

                // Example: IsDragEnabled false with a caption press falls to the else branch and
                // selects the item. IsDragEnabled defaults to false, so dragging is off until it
                // is set.
                if (selfSelect && IsDragEnabled) 
                {
                    DependencyObject parent = VisualTreeHelper.GetParent(this);
                    // Only a DockManagerPanel parent with at least two children starts a drag;
                    // with one child or another parent the press neither captures nor selects.
                    if (parent is DockManagerPanel && ((DockManagerPanel)parent).Children.Count > 1)
                    {
                        _DragStartPoint = e.GetPosition(Window.GetWindow(this));
                        _LocalDragStartPoint = e.GetPosition(this);
                        // Capture sends the following moves and the release here even after the
                        // pointer leaves the item.
                        CaptureMouse();
                    }
			    }
			    else if (!IsMoreTabGroup)
			    {
				    IsSelected = true;
			    }
			}
        }

        /// <summary>
        /// Acts only while this item holds the mouse, which happens only after a drag start in the
        /// press handler.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (IsMouseCaptured)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(this);

                // Capture is released first so the window's own move loop can take the mouse; the
                // release also clears IsDragged through OnIsMouseCapturedChanged.
                if (IsPopup)
                {
                    ReleaseMouseCapture();
                    Window.GetWindow(this).DragMove();
                }
                else
				{
					// Example: pressed at (100,100), pointer at (109,112) gives length 15, which
					// is not above the threshold; at (110,112) the length is about 15.6 and the
					// drag begins.
					Vector delta = e.GetPosition(Window.GetWindow(this)) - _DragStartPoint;
					if (delta.Length > 15)
					{
						IsDragged = true;
					}
				
					// Once set, IsDragged stays true even if the pointer comes back within 15
					// pixels; only losing capture clears it.
					if (IsDragged)
					{
						// Start plus delta is the current pointer position. Example: press at
						// window (200,150), local (30,10), pointer now (260,170); delta (60,20)
						// has length about 63, and DragLocation becomes (230,160).
						Point dragLocation = _DragStartPoint + delta;
						dragLocation.Offset(-_LocalDragStartPoint.X, -_LocalDragStartPoint.Y);	
						// Setting an equal point raises nothing; a new point re-measures the
						// parent and raises DragLocationChanged.
						DragLocation = dragLocation;
					}
				}
            }
        }
        
        /// <summary>
        /// Any loss of capture ends the drag, whether from a button release, a popup move or the
        /// system taking the mouse away.
        /// </summary>
        protected override void OnIsMouseCapturedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsMouseCapturedChanged(e);

            if (!IsMouseCaptured)
            {
                IsDragged = false;
            }          
        }

		/// <summary>
		/// Ends a drag or a pending drag start. A press that did not capture leaves nothing to do
		/// here.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) 
		{
			base.OnMouseLeftButtonUp(e);

			if (IsMouseCaptured) 
			{
                ReleaseMouseCapture();
                IsDragged = false;
			}
		}

        /// <summary>
        /// Each Raise helper sends a bubbling event with this item as source; they are called only
        /// from the property change callbacks.
        /// </summary>
        private void RaiseDragLocationChanged()
        {
            RaiseEvent(new RoutedEventArgs(DockManagerItem.DragLocationChangedEvent, this));
        }

        /// <summary>
        /// Standard CLR wrapper so handlers can be attached with += or in XAML.
        /// </summary>
        public event RoutedEventHandler DragLocationChanged
        {
            add { AddHandler(DragLocationChangedEvent, value); }
            remove { RemoveHandler(DragLocationChangedEvent, value); }
        }

        /// <summary>
        /// Raised for both directions, start and end of a drag.
        /// </summary>
        private void RaiseIsDraggedChanged()
        {
            RaiseEvent(new RoutedEventArgs(DockManagerItem.IsDraggedChangedEvent, this));
        }

        public event RoutedEventHandler IsDraggedChanged
        {
            add { AddHandler(IsDraggedChangedEvent, value); }
            remove { RemoveHandler(IsDraggedChangedEvent, value); }
        }

        /// <summary>
        /// Raised only when IsTabSelected turns true.
        /// </summary>
        private void RaiseTabSelected()
        {
            RaiseEvent(new RoutedEventArgs(DockManagerItem.TabSelectedEvent, this));
        }

        public event RoutedEventHandler TabSelected
        {
            add { AddHandler(TabSelectedEvent, value); }
            remove { RemoveHandler(TabSelectedEvent, value); }
        }

        /// <summary>
        /// Raised only when IsSelected turns true.
        /// </summary>
        private void RaiseSelected()
        {
            RaiseEvent(new RoutedEventArgs(DockManagerItem.SelectedEvent, this));
        }

        public event RoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        /// <summary>
        /// Plain CLR properties, not dependency properties, so they cannot be styled, animated or
        /// used as binding targets.
        /// </summary>
        public string Key { get; set; }
        public bool IsDragEnabled { get; set; }

        #region ICommand Members

        /// <summary>
        /// False when Content is not a command; otherwise the content's own answer for the same
        /// parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            var command = Content as ICommand;
            return (command != null && command.CanExecute(parameter));
        }
        /// <summary>
        /// Both accessors discard the handler, so command sources get no change notice from this
        /// item and re-query only on their own.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Does nothing when Content is not a command; it does not check CanExecute first.
        /// </summary>
        public void Execute(object parameter)
        {
            var command = Content as ICommand;
            if (command != null)
            {
                command.Execute(parameter);
            }
        }
        #endregion
    }
}
