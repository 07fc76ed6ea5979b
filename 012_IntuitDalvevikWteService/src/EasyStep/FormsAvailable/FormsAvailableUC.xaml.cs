/*
 * Code-behind for the forms availability list. It creates a FormsAvailableViewModel, makes it the
 * DataContext, and on Loaded builds the list columns and the row of command buttons in code. The
 * constructors differ only in which view model constructor runs and whether IsHardStop is forced
 * off; passing true leaves the view model's own value. FAStatus and StateReview pass straight
 * through to the view model and must be set before Loaded, because DefineEngineButtons reads them
 * once when it builds the buttons. Every button sends its click to ActionCommand with a string
 * parameter naming the action.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FormsAvailable
{
    /// <summary>
    /// Interaction logic for FormsAvailableUC.xaml
    /// </summary>
    public partial class FormsAvailableUC : UserControl
    {
        /// <summary>
        /// The view model this control creates. It is also the DataContext, which
        /// DefineEngineButtons reads back.
        /// </summary>
        private FormsAvailableViewModel favm;

        public FormsAvailableUC(bool useHardStop)
        {
            InitializeComponent();

            favm = new FormsAvailableViewModel();

            // turn off hardstop if requested
            if (useHardStop == false)
            {
                // With useHardStop false the hard stop is always off, even when
                // FormStatus.HasHardStop reported one during view model construction. Passing true
                // keeps that computed value.
                favm.IsHardStop = false;
            }

            this.DataContext = favm;

            // Loaded builds the columns, the items source and the buttons.
            this.Loaded += new RoutedEventHandler(FormsAvailableUC_Loaded);
        }

        /// <summary>
        /// The parameterless and context-only constructors pass false, so only callers passing
        /// true, such as FormsAvailableStepFileUC, can show the Quit button.
        /// </summary>
        public FormsAvailableUC() : this(false)
        {
        }

        public FormsAvailableUC(ViewExecutionContext env) : this (env, false)
        {
        }

        public FormsAvailableUC(ViewExecutionContext env, bool useHardStop)
        {
            InitializeComponent();
            
            // The context constructor of the view model only passes env to its base, so the
            // collection, ShowBothDates and IsHardStop stay at their defaults unless set
            // afterwards.
            favm = new FormsAvailableViewModel(env);

            if (useHardStop == false)
            {
                favm.IsHardStop = false;
            }

            
            this.DataContext = favm;

            this.Loaded += new RoutedEventHandler(FormsAvailableUC_Loaded);
        }

        /// <summary>
        /// Pass-through to the view model. True turns Continue into Continue Where I Left Off and
        /// hides Update Now.
        /// </summary>
        public bool FAStatus
        {
            get
            {
                return favm.FAStatus;
            }

            set
            {
                favm.FAStatus = value;
            }
        }

        /// <summary>
        /// Pass-through to the view model. True replaces Update Now with Save &amp; Come Back Later
        /// when there is no hard stop.
        /// </summary>
        public bool StateReview
        {
            get
            {
                return favm.StateReview;
            }
            set
            {
                favm.StateReview = value;
            }
        }
      
        void FormsAvailableUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Grid View
            GridView theGridView = new GridView();
            // TryFindResource returns null for an absent key and the as casts give null for a
            // wrong type, so missing resources leave the GridView defaults.
            theGridView.ColumnHeaderContainerStyle = TryFindResource("gridViewHeaderStyle") as Style;
            theGridView.ColumnHeaderTemplate = TryFindResource("HeaderTemplateTransparent") as DataTemplate;

            // 'Columns' setup
            if (favm.ShowBothDates)
            {
                // ShowBothDates picks three columns (form, mail date, e-file date; widths
                // 235+180+140 = 555) over two (form and file date; widths 340+130 = 470).
                BothDateColumnView(ref theGridView);
            }
            else
            {
                SingleDateColumnView(ref theGridView);
            }

            // hook up 'stuff'
            FormsListView.ItemsSource = favm.FormsAvailableCollection;
            FormsListView.View = theGridView;

            // Actions
            DefineEngineButtons(favm.IsHardStop) ;

        }

        /// <summary>
        /// Each DisplayMemberBinding path is resolved against the items of
        /// FormsAvailableCollection; the headers and fixed widths are set only here.
        /// </summary>
        internal void BothDateColumnView(ref GridView theGridView)
        {

            // Firsts
            GridViewColumn gridViewColumn = new GridViewColumn();
            gridViewColumn.DisplayMemberBinding = new Binding("DisplayName");
            gridViewColumn.Header = "Form";
            gridViewColumn.Width = 235;
            theGridView.Columns.Add(gridViewColumn);

            // Second
            gridViewColumn = new GridViewColumn();
            gridViewColumn.DisplayMemberBinding = new Binding("PrintDate");
            gridViewColumn.Header = "Available To File By Mail";
            gridViewColumn.Width = 180;
            theGridView.Columns.Add(gridViewColumn);

            // Third
            gridViewColumn = new GridViewColumn();
            gridViewColumn.DisplayMemberBinding = new Binding("EFileDate");
            gridViewColumn.Header = "Available To E-File";
            gridViewColumn.Width = 140;
            theGridView.Columns.Add(gridViewColumn);
        }

        internal void SingleDateColumnView(ref GridView theGridView)
        {

            // Firsts
            GridViewColumn gridViewColumn = new GridViewColumn();
            gridViewColumn.DisplayMemberBinding = new Binding("DisplayName");
            gridViewColumn.Header = "Form";
            gridViewColumn.Width = 340;
            theGridView.Columns.Add(gridViewColumn);

            // Second
            gridViewColumn = new GridViewColumn();
            gridViewColumn.DisplayMemberBinding = new Binding("FileDate");
            gridViewColumn.Header = "Available To File";
            gridViewColumn.Width = 130;
            theGridView.Columns.Add(gridViewColumn);
        }

        internal void DefineEngineButtons(bool IsHardStop)
        {

            // One OneTime binding to ActionCommand is shared by every button. The command is
            // created once and reused, so one read is enough, and each button's CommandParameter
            // tells ExecuteAction which action to run.
            Binding bind = new Binding() { Path = new PropertyPath("ActionCommand"), Mode = BindingMode.OneTime };
            bind.Source = this.DataContext as FormsAvailableViewModel;

            // This local shadows the field and is read from DataContext, which both constructors
            // set to the field's view model.
            FormsAvailableViewModel favm = this.DataContext as FormsAvailableViewModel;


            // Back
            Button buttonback = new Button();
            buttonback.SetBinding(Button.CommandProperty, bind);
            if (favm != null)
            {
                buttonback.SetValue(Button.CommandParameterProperty, favm.kBackButtonCommandParameter);
            }

            buttonback.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            buttonback.Content = "Back";
            // Both styles are looked up once; a null result leaves a button with its default
            // style.
            Style ButtonStyle = (System.Windows.Style)buttonback.TryFindResource("interviewButtonStyle");
            Style BackButtonStyle = (System.Windows.Style)buttonback.TryFindResource("interviewBackButtonStyle");
            
            if (BackButtonStyle != null)
            {
                buttonback.Style = BackButtonStyle;
            }

            DockPanel.SetDock(buttonback, Dock.Left);
            EngineButtonPanel.Children.Add(buttonback);


            // Hard Stop?
            if (IsHardStop == true)
            {
                // AppClose
                Button buttonExit = new Button();
                // With a hard stop the only forward action is Quit and Come Back Later.
                // ExecuteAction handles its parameter like Continue, setting the Continue result
                // code.
                buttonExit.SetBinding(Button.CommandProperty, bind);
                if (favm != null)
                {
                    buttonExit.SetValue(Button.CommandParameterProperty, favm.kExitAppCommandParameter);
                }

                buttonExit.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

                    buttonExit.Content = "Quit and Come Back Later";
                if (ButtonStyle != null)
                {
                    buttonExit.Style = ButtonStyle;
                }

                DockPanel.SetDock(buttonExit, Dock.Right);
                EngineButtonPanel.Children.Add(buttonExit);
            }
            else
            {
                // Continue
                Button buttonContinue = new Button();
                buttonContinue.SetBinding(Button.CommandProperty, bind);
                if (favm != null)
                {
                    buttonContinue.SetValue(Button.CommandParameterProperty, favm.kContinueCommandParameter);
                }

                buttonContinue.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                buttonContinue.Content = "Continue";

                // FAStatus changes both the label and the parameter. The label becomes Continue
                // Where I Left Off, and the click returns to the last history item instead of
                // setting the Continue result code.
                if (favm.FAStatus)
                {
                    buttonContinue.Content += " Where I Left Off";
                    buttonContinue.SetValue(Button.CommandParameterProperty, favm.kContinueWhereILeftOffCommandParameter);
                }
                
                if (ButtonStyle != null)
                {
                    buttonContinue.Style = ButtonStyle;
                }

                DockPanel.SetDock(buttonContinue, Dock.Right);
                EngineButtonPanel.Children.Add(buttonContinue);


                // State Review - Save & Come Back Later
                if (StateReview == true)
                {
                    // State review adds Save & Come Back Later, which sets the Quit result code;
                    // otherwise Update Now is added in its place.
                    Button buttonComeBack = new Button();
                    buttonComeBack.SetBinding(Button.CommandProperty, bind);
                    if (favm != null)
                    {
                        buttonComeBack.SetValue(Button.CommandParameterProperty, favm.kSaveAndComeBackCommandParameter);
                    }

                    buttonComeBack.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    buttonComeBack.Content = "Save & Come Back Later";
                    if (ButtonStyle != null)
                    {
                        buttonComeBack.Style = ButtonStyle;
                    }

                    DockPanel.SetDock(buttonComeBack, Dock.Right);
                    EngineButtonPanel.Children.Add(buttonComeBack);
                }
                else
                {

                    // UpdateNow - we only want to show the button in the 1040 view not the State Review view
                    Button buttonUpdate = new Button();
                    buttonUpdate.SetBinding(Button.CommandProperty, bind);
                    if (favm != null)
                    {
                        buttonUpdate.SetValue(Button.CommandParameterProperty, favm.kUpdateNowCommandParameter);
                    }

                    // Visibility follows UpdateButtonVisibility, which is Collapsed when FAStatus
                    // is true, so Update Now only shows while FAStatus is false.
                    Binding bind1 = new Binding();
                    bind1.Path = new PropertyPath("UpdateButtonVisibility");
                    bind1.Source = this.DataContext as FormsAvailableViewModel;

                    buttonUpdate.SetBinding(Button.VisibilityProperty, bind1);

                    buttonUpdate.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    buttonUpdate.Content = "Update Now";
                    if (ButtonStyle != null)
                    {
                        buttonUpdate.Style = ButtonStyle;
                    }

                    DockPanel.SetDock(buttonUpdate, Dock.Right);
                    EngineButtonPanel.Children.Add(buttonUpdate);

                }

            }

        }

    }
}
