/*
 * Builds a WPF visual tree for an interview Screen and returns it as a Grid. GenerateDialog and
 * GenerateDialogDebugMode first push per-screen settings into the static TextProcessor,
 * PainterUtil and EasyStepScreenProcessor, then run the screen through
 * EasyStepScreenProcessor.ProcessScreen. They then paint the processed screen into a single named
 * StackPanel, either as a user control built from a XAML string or through PaintScreen (title,
 * content grid, inline form, engine buttons). Because those settings are static and shared with
 * every other painter, they must be set before processing and painting, and
 * PainterUtil.ResetContentWidth runs only after painting has finished. PaintScreen also updates
 * the optional-form properties, which callers read once a dialog is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Serialization;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Forms;
using Grid = System.Windows.Controls.Grid;
using Run = System.Windows.Documents.Run;
using TextBlock = System.Windows.Controls.TextBlock;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class InterviewPainter
    {

        #region Methods

        /// <summary>
        /// ZoomLevel is set through its property so the value 1 also reaches PainterUtil.ZoomLevel;
        /// the optional form starts with no name, not shown, but visible.
        /// </summary>
        public InterviewPainter()
        {
            ZoomLevel = 1;
            OptionalFormName = "";
            ShowOptionalForm = false;
            OptionalFormVisible = true;
        }

        /// <summary>
        /// Builds a UI dialog based on the content of the given Screen object
        /// </summary>
        /// <param name="inScreen"></param>
        /// <returns></returns>
        public object GenerateDialog(Screen inScreen)
        {
            // The EasyStep check uses the incoming screen, before processing; binding checks in
            // TextProcessor are switched on only for EasyStep screens.
            var isEasyStep = inScreen.UIType == ScreenUIType.EasyStep;
            TextProcessor.CheckBindings = isEasyStep;
            PainterUtil.IsEasyStep = isEasyStep;
            PainterUtil.InterviewVersion = inScreen.InterviewVersion;
            PainterUtil.ScreenWidth = inScreen.Width;

            // These statics are reset on every normal call because GenerateDialogDebugMode sets
            // them to true and a caller's evaluator, which would otherwise carry over into this
            // painting.
            EasyStepScreenProcessor.IsInDebugMode = false;
            EasyStepScreenProcessor.ConditionEvaluator = null;

            // Painting uses the processed screen, while the original inScreen is still passed to
            // PaintScreen for the minimum-height calculation.
            var screen = EasyStepScreenProcessor.ProcessScreen(inScreen);

            if (isEasyStep)
            {
                // serialize the easy step screen
                var xs = new XmlSerializer(screen.GetType());
                var sb = new StringBuilder();
                TextWriter x = new StringWriter(sb, System.Globalization.CultureInfo.InvariantCulture);
                xs.Serialize(x, screen);

                string easyStepXml = sb.ToString();
            }

            var mainGrid = new Grid();

            // The StackPanel is the only child added to mainGrid here (AddDogEarInfo may add
            // more); every painted element ends up inside it.
            StackPanel sp = new StackPanel();
            DockPanel.SetDock(sp, Dock.Top);
            mainGrid.Children.Add(sp);
            PainterUtil.SetNameScope(sp);
            // ShowCells is copied into the static PainterUtil before any painting so that the cell
            // painters called below see the current setting.
            PainterUtil.ShowCells = ShowCells;

            sp.Name = "interviewStackPanel";
            sp.Focusable = false;
            // The panel width comes from the shared PainterUtil.DialogWidth; the engine-button
            // panel in PaintScreen uses the same width.
            sp.Width = PainterUtil.DialogWidth;
            sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            sp.Margin = new System.Windows.Thickness(5,5,5,5);

            if (ShowCells)
            {
                // The flag is true for an incoming EasyStep screen or for a processed screen of
                // type UserControl, because UIType is checked on both objects.
                bool showInformationAboutEasyStep = isEasyStep || (screen.UIType == ScreenUIType.UserControl);

                InterviewInfoPainter.AddDogEarInfo(mainGrid, (int)sp.Width, showInformationAboutEasyStep);
            }

            // A UserControl screen gets only the hosted control: no title, grid, form or engine
            // buttons, and no toggle-panel bindings.
            if(screen.UIType == ScreenUIType.UserControl)
            {
                PaintUserControl(screen, sp);
            }
            else
            {
                PaintScreen(screen, sp, inScreen);
                // Toggle-panel bindings are applied only after PaintScreen has added all children
                // to the panel.
                PainterUtil.SetTogglePanelBindings(sp);
            }

            //set the new screen on load behavior
            FocusOnLoadBehavior.SetFocusOnLoad(sp, true);

            // Runs last because PainterUtil holds static width state that the next painted screen
            // would otherwise inherit.
            PainterUtil.ResetContentWidth();

            return mainGrid;
        }


        // this shouldn't be duplicated...see sections debug mode painter vs non debug mode painter
        //
        /// <summary>
        /// Builds a UI dialog based on the content of the given Screen object.
        /// </summary>
        /// <param name="inScreen"></param>
        /// <returns></returns>
        public object GenerateDialogDebugMode(Screen inScreen, Predicate<string> conditionEvaluator)
        {
            var isEasyStep = inScreen.UIType == ScreenUIType.EasyStep;
            // Unlike GenerateDialog, binding checks are always off in debug mode, even for
            // EasyStep screens.
            TextProcessor.CheckBindings = false;
            PainterUtil.IsEasyStep = isEasyStep;
            PainterUtil.InterviewVersion = inScreen.InterviewVersion;
            PainterUtil.ScreenWidth = inScreen.Width;

            // The evaluator stays in the static processor until the next GenerateDialog call
            // resets it.
            EasyStepScreenProcessor.IsInDebugMode = true;
            EasyStepScreenProcessor.ConditionEvaluator = conditionEvaluator;

            var screen = EasyStepScreenProcessor.ProcessScreen(inScreen);

            if (isEasyStep)
            {
                // serialize the easy step screen
                var xs = new XmlSerializer(screen.GetType());
                var sb = new StringBuilder();
                TextWriter x = new StringWriter(sb, System.Globalization.CultureInfo.InvariantCulture);
                xs.Serialize(x, screen);

                string easyStepXml = sb.ToString();
            }

            var mainGrid = new Grid();

            StackPanel sp = new StackPanel();
            DockPanel.SetDock(sp, Dock.Top);
            mainGrid.Children.Add(sp);
            PainterUtil.SetNameScope(sp);
            PainterUtil.ShowCells = ShowCells;

            sp.Name = "interviewStackPanel";
            sp.Focusable = false;
            sp.Width = PainterUtil.DialogWidth;
            sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            sp.Margin = new System.Windows.Thickness(5, 5, 5, 5);

            if(ShowCells)
            {
                InterviewInfoPainter.AddDogEarInfo(mainGrid, (int)sp.Width, isEasyStep || (screen.UIType == ScreenUIType.UserControl));
            }
            
            if(screen.UIType == ScreenUIType.UserControl)
            {
                // The debug variant builds the control with a DebugTime view execution context
                // instead of the default one.
                PaintUserControlDebug(screen, sp);
            }
            else
            {
                // Toggle-panel bindings are not applied on this path.
                PaintScreen(screen, sp, inScreen);
            }
            
            FocusOnLoadBehavior.SetFocusOnLoad(sp, true);

            PainterUtil.ResetContentWidth();

            return mainGrid;
        }


        /// <summary>
        /// Builds a placeholder for an EasyStep screen that cannot be painted: a fixed 600-wide
        /// panel with a red rounded border. It shows "not implemented" plus the file name when
        /// easyStepFile is non-empty, and a generic error message without a name when it is null or
        /// empty, followed by a single Back button.
        /// </summary>
        public object PaintUnknownEasyStepScreen(string easyStepFile)
        {
            StackPanel sp = new StackPanel();
            sp.Name = "interviewStackPanel";
            sp.Width = 600;
            sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            sp.Margin = new System.Windows.Thickness(5, 5, 5, 5);

            Grid master = new Grid();
            master.Children.Add(sp);

            var myBorder = new Border();
            sp.Children.Add(myBorder);
            myBorder.CornerRadius = new CornerRadius(8);
            myBorder.BorderBrush = System.Windows.Media.Brushes.Red;
            myBorder.BorderThickness = new System.Windows.Thickness(3);
            myBorder.Padding = new System.Windows.Thickness(10);
            myBorder.Margin = new System.Windows.Thickness(10);

            var sb = new System.Windows.Controls.TextBlock();

            Run messageRun = new Run();

            if (!string.IsNullOrEmpty(easyStepFile))
            {
                messageRun.Text = "EasyStep screen not implemented yet.";
            }
            else
            {
                messageRun.Text = "Some error occured.";
            }

            sb.Inlines.Add(messageRun);
            sb.Inlines.Add(new System.Windows.Documents.LineBreak());
            sb.Inlines.Add(new System.Windows.Documents.LineBreak());

            if (!string.IsNullOrEmpty(easyStepFile))
            {
                Run fileRun = new Run();
                fileRun.Text = easyStepFile;
                sb.Inlines.Add(fileRun);
            }

            sb.Inlines.Add(new System.Windows.Documents.LineBreak());
            sb.Inlines.Add(new System.Windows.Documents.LineBreak());

            myBorder.Child = sb;

            // A one-button EngineButtons model is built by hand so the regular
            // EngineButtonsPainter can paint the Back button the same way as on normal screens.
            var eb = new EngineButtons();
            var b = new EngineButton();
            b.Type = Screens.EngineButtonType.Back;
            b.TextList.Add("Back");
            eb.EngineButtonList.Add(b);
            var engBtnPainter = new EngineButtonsPainter();
            engBtnPainter.PaintButtons(sp, eb);

            return master;
        }


        #endregion Methods



        #region Properties

        /// <summary>
        /// Read at the start of each GenerateDialog call, where it is copied into PainterUtil and
        /// decides whether dog-ear info is added.
        /// </summary>
        public bool ShowCells { get; set; }

        /// <summary>
        /// Indicate whether to show tool tips on debug screens
        /// </summary>
        public bool ShowDebugToolTips
        {
            // Has no storage of its own; it reads and writes the static PainterUtil value, so it
            // affects every painter in the process.
            get { return PainterUtil.ShowDebugToolTips; }
            set { PainterUtil.ShowDebugToolTips = value; }
        }

        /// <summary>
        /// Backing field for ZoomLevel; a later direct change to PainterUtil.ZoomLevel is not
        /// reflected here.
        /// </summary>
        private double myZoomLevel;
        public double ZoomLevel
        {
            set
            {
                myZoomLevel = value;
                // Every assignment is mirrored into the static PainterUtil.ZoomLevel, which the
                // element painters read.
                PainterUtil.ZoomLevel = myZoomLevel;
            }
            get { return myZoomLevel; }
        }

        /// <summary>
        /// Set to false for an inline form and to true for a docked form with an address; in every
        /// other case it keeps its value from earlier screens.
        /// </summary>
        public bool ShowOptionalForm { get; set; }

        /// <summary>
        /// Holds the trimmed ShortName of a docked form's FormContext; other screens leave it
        /// unchanged.
        /// </summary>
        public string OptionalFormName { get; set; }

        /// <summary>
        /// Cleared only when a non-EasyStep screen shows its form inline.
        /// </summary>
        public bool OptionalFormVisible { get; set; }

        #endregion



        #region Helpers

        /// <summary>
        /// Builds a XAML element whose x:Class is "ControlHost, Assembly" and whose attributes are
        /// the raw ControlProperties text. Double quotes there are turned into single quotes to
        /// match the quoting of the template, so Mode="Edit" becomes Mode='Edit'.
        /// </summary>
        private void PaintUserControl(Screen screen, StackPanel sp)
        {
            var xamlString =
                string.Format("<EZUserControl xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' x:Class='{0}, {1}' {2}/>",
                    screen.ControlHost, 
                    screen.Assembly,
                    (string.IsNullOrEmpty(screen.ControlProperties) ? string.Empty : screen.ControlProperties.Replace('"','\'')));

            // Only a TypeReferenceLoadException is caught: it is logged as three warnings and
            // painting continues with no control, while any other exception reaches the caller.
            object ezUserControl = null;
            try
            {
                ezUserControl = DeclaredBuilder.ObjectFromString(xamlString);
            }
            catch (TypeReferenceLoadException ex)
            {
                var errorMsg = string.Format("Failed to build Easy Step user control: {0}, {1}",
                    screen.ControlHost,
                    screen.Assembly);

                Logger.Instance().Log(LogLevel.Warn, errorMsg);
                Logger.Instance().Log(LogLevel.Warn, "Exception details:");
                Logger.Instance().Log(LogLevel.Warn, ex);
            }

            // A result that is null or not a UserControl is dropped, leaving the panel empty.
            var control = ezUserControl as UserControl;
            if(control != null)
            {
                sp.Children.Add(control);
            }
        }

        // Duplicate of the above, but the xamlString passes a DebugTime ViewExecutionContext to the control.
        //
        private void PaintUserControlDebug(Screen screen, StackPanel sp)
        {
            // WARNING...since this can be hard to tell, this ViewExecutionContext can only contain the constant DebugTime.  If it contains, say, EasyStepXAML, or DebugTime and something else
            // then this won't work.
            //
            var xamlString =
                string.Format("<EZUserControl xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' xmlns:bd='urn:DeclaredBuilderDefinition' x:Class='{0}, {1}' {2}>" +
                    "<bd:node-builder><type-definition type='Intuit.Dalvevik.Map.ViewModel.ViewExecutionContext, Intuit.Dalvevik.Map'/></bd:node-builder>" +
                    "<bd:ctor><bd:ViewExecutionContext>DebugTime</bd:ViewExecutionContext></bd:ctor></EZUserControl>",
                    screen.ControlHost, 
                    screen.Assembly,
                    (string.IsNullOrEmpty(screen.ControlProperties) ? string.Empty : screen.ControlProperties.Replace('"', '\'')));

            // Failure handling matches PaintUserControl: type-load errors are logged and leave the
            // panel empty.
            object ezUserControl = null;
            try
            {
                ezUserControl = DeclaredBuilder.ObjectFromString(xamlString);
            }
            catch (TypeReferenceLoadException ex)
            {
                var errorMsg = string.Format("Failed to build Easy Step user control: {0}, {1}",
                    screen.ControlHost,
                    screen.Assembly);

                Logger.Instance().Log(LogLevel.Warn, errorMsg);
                Logger.Instance().Log(LogLevel.Warn, "Exception details:");
                Logger.Instance().Log(LogLevel.Warn, ex);
            }

            var control = ezUserControl as UserControl;
            if (control != null)
            {
                sp.Children.Add(control);
            }
        }

        /// <summary>
        /// With a title graphic, the graphic and then the title are added and the subtitle is
        /// skipped; without one, the title is followed by the subtitle. Each Add helper does
        /// nothing for empty text.
        /// </summary>
        private void PaintScreen(Screen screen, StackPanel sp, Screen inScreen)
        {
            if (screen.HasTitleGraphic)
            {
                AddTitleGraphic(sp, screen.TitleGraphic);
                AddTitle(sp, screen.Title);
            }
            else
            {
                AddTitle(sp, screen.Title);
                AddSubTitle(sp, screen.Subtitle);
            }
            
            Logger.Instance().Log(LogLevel.Trace, "============================PaintScreen============================================");
            // Trace output names the screen by title, else by subtitle, else reports an empty
            // title.
            if (!string.IsNullOrEmpty(screen.Title))
            {
                Logger.Instance().Log(LogLevel.Trace, "==> Paint Screen: " +  screen.Title);
            }
            else if (!string.IsNullOrEmpty(screen.Subtitle))
            {
                Logger.Instance().Log(LogLevel.Trace, "==> Paint Screen: Empty title - SubTitle: " + screen.Subtitle);
            }
            else
            {
                Logger.Instance().Log(LogLevel.Trace, "==> Paint Screen: Empty title");
            }
            

            GridPainter gp = new GridPainter(new Cell() { Row = -1, Col = -1, Span = -1 });
            System.Windows.Controls.Grid grid = null;

            // A screen without a Grid gets no content grid, and the inline-form branch below then
            // has no grid to adjust.
            if (screen.Grid != null)
            {
                grid = (Grid)gp.PaintGrid(sp, screen.Grid);
                grid.Margin = new System.Windows.Thickness(PainterUtil.ContentMargin,0,0,0);

                // The minimum height is derived from the original inScreen, not from the processed
                // screen.
                PainterUtil.SetMinHeight(inScreen, grid);

                sp.Children.Add(grid);

                // align any TextBlocks that need aligning based on image size
                TextAlignmentBehavior.SetAlignTextOnLoad(grid, true);
            }

            // PainterUtil.IsEasyStep was set from the incoming screen in GenerateDialog, so inline
            // forms are painted only for non-EasyStep screens; the optional-form flags are cleared
            // because the form now appears inside the panel.
            if(!PainterUtil.IsEasyStep && (screen.FormDisplayState == ScreenFormDisplayState.Inline))
            {
                OptionalFormVisible = false;
                ShowOptionalForm = false;

                var newFormUI = InlineFormPainter.PaintFormContent(screen);
                sp.Children.Add(newFormUI);

                if (grid != null)
                {
                    // Removes the minimum height applied above so the inline form follows directly
                    // after the grid content.
                    grid.MinHeight = 0;
                }
            }

            if (screen.FormDisplayState == ScreenFormDisplayState.Docked)
            {
                // A docked form is only recorded when its context has a non-empty address.
                if ((screen.FormContext != null) && (!string.IsNullOrEmpty(screen.FormContext.Address)))
                {
                    ShowOptionalForm = true;
                    OptionalFormName = screen.FormContext.ShortName.Trim();
                }
            }

            if (screen.EngineButtons != null)
            {
                // Painting during easy step debug mode - causing double back key to appear in injected player cell
                // would be nice to be able to add buttons from easy step ui model but we don't show buttons when rendering 
                // easy step pages with our player anyway, so make sure we're not rendering the player before painting buttons.
                //
                if (screen.Grid == null ||
                    screen.Grid.Items == null ||
                    screen.Grid.Items.Count() <= 0 ||
                    !(screen.Grid.Items[0] is Cell) ||
                    ((Cell)screen.Grid.Items[0]).Items == null ||
                    ((Cell)screen.Grid.Items[0]).Items.Count() <= 0 ||
                    !(((Cell)screen.Grid.Items[0]).Items[0] is ExternalContent) ||
                    ((((Cell)screen.Grid.Items[0]).Items[0] as ExternalContent).SystemName != "player"))
                {
                    // Needs at least one button in the array; an empty EngineButton array adds no
                    // button panel.
                    if (screen.EngineButtons != null && screen.EngineButtons.EngineButton != null && screen.EngineButtons.EngineButton.Length > 0)
                    {
                        StackPanel buttonSP = new StackPanel();
                        buttonSP.Name = "engineButtonPanel";
                        buttonSP.Width = PainterUtil.DialogWidth;
                        buttonSP.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        EngineButtonsPainter ebp = new EngineButtonsPainter();
                        ebp.PaintButtons(buttonSP, screen.EngineButtons);
                        DockPanel.SetDock(buttonSP, Dock.Bottom);
                        sp.Children.Add(buttonSP);
                    }
                }
            }
        }

        /// <summary>
        /// The text is handed to ImagePainter.PaintImage as the image reference, and the resulting
        /// element gets a 14-unit bottom margin.
        /// </summary>
        private void AddTitleGraphic(StackPanel s, String text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            ImagePainter imagePainter = new ImagePainter(null, null);

            var titleGraphic = imagePainter.PaintImage(text);
            titleGraphic.Name = "titleGraphic";
            titleGraphic.Margin = new System.Windows.Thickness(0,0,0,14);

            titleGraphic.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            s.Children.Add(titleGraphic);
        }
        
        private void AddTitle(StackPanel s, String text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            TextBlock titleTB = new TextBlock();
            // The title goes through TextProcessor.ProcessText, whose binding check depends on the
            // EasyStep flag set in GenerateDialog; subtitles are shown as given.
            titleTB.Text = TextProcessor.ProcessText(text);
            titleTB.TextWrapping = TextWrapping.Wrap;
            titleTB.Name = "titleTextBlock";
            titleTB.Margin = new System.Windows.Thickness(0, 0, 0, 15);

            Style textBlockStyle = InterviewDisplayStyles.Instance.GetStyle(17);

            /* 
             * If the style can't be found, the default will be applied.
             */
            if (textBlockStyle != null)
            {
                titleTB.Style = textBlockStyle;
            }

            s.Children.Add(titleTB);
        }

        private void AddSubTitle(StackPanel s, String text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            TextBlock subtitleTB = new TextBlock();
            // Unlike the title, the subtitle text is used without TextProcessor and is indented 8
            // units from the left.
            subtitleTB.Text = text;
            subtitleTB.TextWrapping = TextWrapping.Wrap;
            subtitleTB.Name = "subtitleTextBlock";

            Style textBlockStyle = InterviewDisplayStyles.Instance.GetStyle(7);
            subtitleTB.Margin = new System.Windows.Thickness(8, 0, 0, 12);

            /* 
             * If the style can't be found, the default will be applied.
             */
            if (textBlockStyle != null)
            {
                subtitleTB.Style = textBlockStyle;
            }

            s.Children.Add(subtitleTB);
        }

        #endregion
    }
}
