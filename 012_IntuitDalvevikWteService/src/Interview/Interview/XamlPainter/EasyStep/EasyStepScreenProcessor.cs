using System;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using System.Reflection;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep
{
    public static class EasyStepScreenProcessor
    {
        public static bool IsInDebugMode { get; set; }

        public static Predicate<string> ConditionEvaluator { get; set; }

        /// <summary>
        /// Processes the screen.
        /// </summary>
        /// <param name="inScreen">The screen.</param>
        public static Screen ProcessScreen(Screen inScreen)
        {
            // Only EasyStep uses this so ignore all others
            if (inScreen.UIType != ScreenUIType.EasyStep)
            {
                // Screens that are not EasyStep are returned as the same instance without being
                // copied.
                return inScreen;
            }

            if (IsInDebugMode)
            {
                // Once set in debug mode, this override stays on ConditionProcessor for later
                // screens, even after debug mode is turned off. The init function is skipped in
                // debug mode.
                ConditionProcessor.Evaluator = ConditionEvaluator;
            }
            else
            {
                if (!String.IsNullOrEmpty(inScreen.Initialization))
                {
                    // The init function runs before any condition is evaluated, so conditions see
                    // the state it sets up.
                    ProcessInitFunction(inScreen.Initialization);
                }
            }

            // A new screen is built so that the input screen's conditional structure is left
            // untouched.
            Screen outScreen = new Screen();
            
            // Copy forwards
            outScreen.FormDisplayState = inScreen.FormDisplayState;
            outScreen.HasGenericButton = inScreen.HasGenericButton;
            outScreen.PageSize = inScreen.PageSize;
            outScreen.SuppressHistory = inScreen.SuppressHistory;
            outScreen.UIType = inScreen.UIType;
            
            // Evaluate the Title and title graphic ifs
            ProcessTitleGraphic(inScreen, outScreen);
            ProcessTitle(inScreen, outScreen);
            // Title, subtitle and buttons use the If, If1 and If2 properties respectively.
            ProcessSubtitle(inScreen, outScreen);
            
            // If there is a grid - process it
            if (inScreen.Grid != null)
            {
                Grid outGrid = new Grid();
                ProcessGrid(inScreen.Grid, outGrid);
                outScreen.Grid = outGrid;
            }

            // Now we need to process the engine buttons
            ProcessEngineButtons(inScreen, outScreen);
            
            return outScreen;
        }

        /// <summary>
        /// Processes the init function.
        /// </summary>
        /// <param name="initBinding">The init binding.</param>
        private static void ProcessInitFunction(string initBinding)
        {
            try
            {
                string functionName = "";
                string className = "";
                FunctionBindingParser.ParseFunctionBinding(initBinding, ref functionName, ref className);
                Type tt = System.Type.GetType(functionName);
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.InvokeMethod;
                // The result is ignored. The member must be static and take no parameters, and
                // failures are logged and reported rather than thrown.
                tt.InvokeMember(className, flags, null, null, null);
            }
            catch (Exception ex)
            {
                string message = string.Format("EasyStepScreenProcessor.ProcessInitFunction() - Failed to call map enter function: {0}", initBinding);

                // Log internal exception
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, message);
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, "Exception details:");
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, ex);
                
                // Show message
                ServiceMediator.CommandMediator.Publish(ServiceCommands.DebugAlertPrompt, null, new Map.UI.AlertEventArgs(message));
            }
        }

        /// <summary>
        /// Processes the engine buttons.
        /// </summary>
        /// <param name="inScreen">The in screen.</param>
        /// <param name="outScreen">The out screen.</param>
        private static void ProcessEngineButtons(Screen inScreen, Screen outScreen)
        {
            // IF the Engine Button is Conditional, Process it
            if (inScreen.If2 != null)
            {
                object engineButtons = ConditionProcessor.EvaluateIf(inScreen.If2);
                if (engineButtons == null)
                {
                    // A false condition with no Else removes the engine buttons. A result of any
                    // other type leaves them unset.
                    outScreen.EngineButtons = null;
                }
                else if (engineButtons is EngineButtons)
                {
                    outScreen.EngineButtons = engineButtons as EngineButtons;
                }
            }
                // Otherwise straight copy it
            else
            {
                outScreen.EngineButtons = inScreen.EngineButtons;
            }
        }

        /// <summary>
        /// Processes the title graphic.
        /// </summary>
        /// <param name="inScreen">The in screen.</param>
        /// <param name="outScreen">The out screen.</param>
        private static void ProcessTitleGraphic(Screen inScreen, Screen outScreen)
        {
            outScreen.TitleGraphic = inScreen.TitleGraphic;
            outScreen.HasTitleGraphic = inScreen.HasTitleGraphic;
        }

        /// <summary>
        /// Processes the title.
        /// </summary>
        /// <param name="inScreen">The in screen.</param>
        /// <param name="outScreen">The out screen.</param>
        private static void ProcessTitle(Screen inScreen, Screen outScreen)
        {
            // IF the Title is Conditional, Process it
            if (inScreen.If != null)
            {
                object title = ConditionProcessor.EvaluateIf(inScreen.If);
                if (title == null)
                {
                    // A false condition with no Else gives an empty title. A result that is not a
                    // string leaves the title unset.
                    outScreen.Title = "";
                }
                else if (title is string)
                {
                    outScreen.Title = title as string;
                }
            }
                // Otherwise straight copy it
            else
            {
                outScreen.Title = inScreen.Title;
            }
        }

        /// <summary>
        /// Processes the subtitle.
        /// </summary>
        /// <param name="inScreen">The in screen.</param>
        /// <param name="outScreen">The out screen.</param>
        private static void ProcessSubtitle(Screen inScreen, Screen outScreen)
        {
            // IF the Subtitle is Conditional, Process it
            if (inScreen.If1 != null)
            {
                object subtitle = ConditionProcessor.EvaluateIf(inScreen.If1);
                if (subtitle == null)
                {
                    // A false condition with no Else gives an empty subtitle. A result that is not
                    // a string leaves it unset.
                    outScreen.Subtitle = "";
                }
                else if (subtitle is string)
                {
                    outScreen.Subtitle = subtitle as string;
                }
            }
                // Otherwise straight copy it
            else
            {
                outScreen.Subtitle = inScreen.Subtitle;
            }
        }

        /// <summary>
        /// Processes the grid.
        /// </summary>
        /// <param name="inGrid">The in grid.</param>
        /// <param name="outGrid">The out grid.</param>
        private static void ProcessGrid(Grid inGrid, Grid outGrid)
        {
            foreach ( var item in inGrid.ItemsList)
            {
                if (item is Cell)
                {
                    ProcessCell(outGrid, item as Cell);
                }
                else if (item is If)
                {
                    object cell = ConditionProcessor.EvaluateIf(item as If);
                    // Conditional cells are added only when the chosen branch is a Cell; otherwise
                    // nothing is added.
                    if (cell != null && cell is Cell)
                    {
                        ProcessCell(outGrid, cell as Cell);
                    }
                }
            }
        }

        /// <summary>
        /// Processes the cell.
        /// </summary>
        /// <param name="g">The grid.</param>
        /// <param name="c">The cell.</param>
        private static void ProcessCell(Grid g, Cell c)
        {
            Cell outCell = new Cell { Row = c.Row, Col = c.Col, Span = c.Span, Width = c.Width, HAlign = c.HAlign, VAlign = c.VAlign, Items = c.Items };
            // A cell whose content is a conditional that resolves to nothing is left out entirely.
            // A cell with no items is still added.
            if (c.ItemsList != null && c.ItemsList.Count > 0)
            {
                object item = c.ItemsList[0];
                if (c.ItemsList[0] is If)
                {
                    item = ConditionProcessor.EvaluateIf(c.ItemsList[0] as If);
                    if (item == null)
                    {
                        return;
                    }
                }
                if (item is Grid)
                {
                    Grid subGrid = new Grid();
                    ProcessGrid(item as Grid, subGrid);
                    // A copy of the input cell holds the resolved content, so the input keeps its
                    // conditional for the next pass.
                    outCell.ItemsList[0] = subGrid;
                }
                else
                {
                    outCell.ItemsList[0] = item;
                }
            }
            g.ItemsList.Add(outCell);
        }
    }
}
