/*
 * These xUnit tests drive the interview services through the Ioc locator: conditions evaluated
 * over EasyStep values, EasyStep screen painting, generic step and button actions, the EIN lookup
 * feeding the W-2 import, entry point maps, outline keyword search and topic lists, and the
 * EasyStep history. Each test gets a fresh instance, so the constructor restarts the program and
 * reloads the meta configuration before it runs. The tests share process-wide state (Ioc
 * registrations, static paths and flags, event subscriptions). Each test puts back what it
 * replaces in a finally block, and Dispose puts back the generic actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Start;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.Outline.Outline.ViewModel;
using Intuit.Dalvevik.Wte.UseCase;
using LocalServers;
using Tests.Returns;
using Xunit;

namespace Tests.Interview
{
    /// <summary>
    /// Classes in the same xUnit collection never run in parallel, which matters because these
    /// tests change process-wide configuration and registrations.
    /// </summary>
    [Collection("ConfigManager")]
    public class InterviewJobsTests : IDisposable
    {
        // The start's generic actions, which two tests below swap for their own.
        private readonly IGenericActions myStartActions;

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test.
        /// </summary>
        public InterviewJobsTests()
        {
            Bootstrap.Start(AppDomain.CurrentDomain.BaseDirectory);
            // Other tests swap the process-wide configuration; these read the program's own.
            BaseConfigurationManager.TestOnlyResetInstance();
            // The meta configuration is read from Config\MetaConfig.xml under the output folder on
            // every construction; if the file is missing, File.ReadAllText throws and the test
            // fails before it starts.
            BaseConfigurationManager.MetaConfiguration = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "MetaConfig.xml"));
            // Captured after Bootstrap.Start so it holds the start's registration rather than one
            // left by a test.
            myStartActions = Ioc.Resolve<IGenericActions>();
        }

        public void Dispose()
        {
            // Two tests register their own GenericActions; re-registering the captured one keeps
            // their handlers from reaching later tests.
            Ioc.Register(myStartActions);
        }

        // The interview as the start registers it: TaxInterview over the engine's interview.
        private static IInterview RegisterInterview()
        {
            // A new interview for each test, so EasyStep values set by one test never reach
            // another.
            IInterview interview = new TaxInterview();
            // ConditionEvaluator and EasyStepScreenProcessor are given no interview, so the values
            // a test sets reach them only through this registration.
            Ioc.Register<IInterview>(interview);
            return interview;
        }

        private static string TempFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets its own folder
            // and repeated runs never collide.
            string dir = Path.Combine(Path.GetTempPath(), "interview-" + Guid.NewGuid().ToString("N"));
            // CreateDirectory also creates the parent folder, so one call makes both; the easystep
            // subfolder is where the topic list test puts its file.
            Directory.CreateDirectory(Path.Combine(dir, "easystep"));
            return dir;
        }

        [Fact]
        public void ScriptConditionsAreEvaluatedAgainstEasyStepProperties()
        {
            IInterview interview = RegisterInterview();
            // Values are stored as strings; the assertions below show that "1" counts as true and
            // "false" counts as false.
            interview.SetEasyStepValue("FilingStatus", "MFJ");
            interview.SetEasyStepValue("HasW2", "1");
            interview.SetEasyStepValue("IsAmended", "false");
            var evaluator = new ConditionEvaluator();

            // With FilingStatus "MFJ" and HasW2 "1", both sides are true.
            Assert.True(evaluator.EvaluateEquation("FilingStatus == 'MFJ' AND HasW2"));
            // IsAmended is "false", so its negation is true, and "MFJ" differs from 'Single'.
            Assert.True(evaluator.EvaluateEquation("!IsAmended AND FilingStatus != 'Single'"));
            // Both operands are false, so the OR is false.
            Assert.False(evaluator.EvaluateEquation("FilingStatus == 'Single' OR IsAmended"));
            Assert.True(evaluator.EvaluateEquation("3 > 2 AND 1 < 2"));
            // An empty equation counts as false, not as an error.
            Assert.False(evaluator.EvaluateEquation(""));
        }

        // AND and OR are taken left to right: a comparison between them is resolved with the AND
        // before the OR applies, "(false AND true) OR true".
        [Fact]
        public void AndBeforeAComparisonIsResolvedBeforeTheFollowingOr()
        {
            IInterview interview = RegisterInterview();
            interview.SetEasyStepValue("FilingStatus", "MFJ");
            interview.SetEasyStepValue("HasW2", "1");
            interview.SetEasyStepValue("IsAmended", "false");

            // If OR were taken first, the result would be false AND (true OR true), which is
            // false, so the true result shows the left-to-right order.
            Assert.True(new ConditionEvaluator().EvaluateEquation("IsAmended AND FilingStatus == 'MFJ' OR HasW2"));
        }

        [Fact]
        public void EasyStepScreenKeepsTheBranchItsConditionChooses()
        {
            IInterview interview = RegisterInterview();
            interview.SetEasyStepValue("IsMarried", "true");
            // These are static settings shared by the whole process, so the test sets them itself.
            EasyStepScreenProcessor.IsInDebugMode = false;
            ConditionProcessor.Evaluator = null;

            // The title's If holds both branches: "Your spouse" directly and, through its nested
            // Else, "You".
            var title = new If { Condition = "IsMarried" };
            title.ItemsList.Add("Your spouse");
            var otherwise = new Else();
            otherwise.ItemsList.Add("You");
            title.ItemsList.Add(otherwise);

            // While IsMarried is true, this If and the cell it holds are dropped from the painted
            // grid, which leaves one row.
            var hidden = new If { Condition = "!IsMarried" };
            hidden.ItemsList.Add(new Cell());
            // A cell whose content is a condition shows the branch it chooses on each pass.
            var name = new Cell();
            name.ItemsList.Add(title);
            var grid = new Grid();
            grid.ItemsList.Add(name);
            grid.ItemsList.Add(hidden);

            // The title and subtitle are conditions too; the subtitle's text shows only when the
            // person is not married.
            var screen = new Screen { UIType = ScreenUIType.EasyStep, If = title, If1 = new If { Condition = "!IsMarried" }, Grid = grid };
            screen.If1.ItemsList.Add("Subtitle");

            // The same screen object is painted again after the value changes, so painting has to
            // leave the source conditions intact.
            Screen painted = EasyStepScreenProcessor.ProcessScreen(screen);
            Assert.Equal("Your spouse", painted.Title);
            // The subtitle condition is false here, so the painted subtitle is empty rather than
            // null.
            Assert.Equal("", painted.Subtitle);
            Assert.Single(painted.Grid.ItemsList);
            Assert.Equal("Your spouse", ((Cell)painted.Grid.ItemsList[0]).ItemsList[0]);

            interview.SetEasyStepValue("IsMarried", "false");
            painted = EasyStepScreenProcessor.ProcessScreen(screen);
            Assert.Equal("You", painted.Title);
            // Once IsMarried is false, the hidden condition's cell joins the name cell, giving two
            // rows.
            Assert.Equal(2, painted.Grid.ItemsList.Count);
            Assert.Equal("You", ((Cell)painted.Grid.ItemsList[0]).ItemsList[0]);
        }

        [Fact]
        public void GenericStepActionRunsTheRegisteredHandler()
        {
            // A fresh GenericActions is registered before JumpToStep is created, so the jumpto
            // handler is found in these actions; Dispose restores the start's actions.
            Ioc.Register<IGenericActions>(new GenericActions());
            var jumpTo = new JumpToStep();
            var actions = Ioc.Resolve<IGenericActions>();

            // The named entry point "filing" resolves to a map file and an entry id.
            GenericStepResult named = actions.ExecuteStepAction("jumpto", new Dictionary<string, string> { { "namedentrypoint", "filing" } });
            Assert.True(named.Handled);
            Assert.Equal("easystep\\EP_FILING.xml", named.GenericLocation.MapId);
            Assert.Equal("FilingWelcome", named.GenericLocation.EntryId);

            // With the map and entry ids given directly, no name lookup is needed.
            GenericStepResult explicitIds = actions.ExecuteStepAction("jumpto", new Dictionary<string, string> { { "EPMapId", "easystep\\EP_STATE.xml" }, { "EPPointId", "StateStart" } });
            Assert.True(explicitIds.Handled);
            Assert.Equal("StateStart", explicitIds.GenericLocation.EntryId);

            // An unknown entry point name leaves the action unhandled rather than throwing.
            Assert.False(actions.ExecuteStepAction("jumpto", new Dictionary<string, string> { { "namedentrypoint", "nowhere" } }).Handled);

            // After Release, jumpto has no handler; the debug event below then reports the call as
            // an error on a generic step.
            jumpTo.Release();
            EasyStepDebugGenericActionEventArgs reported = null;
            EventHandler listener = (sender, args) => reported = (EasyStepDebugGenericActionEventArgs)args;
            ServiceMediator.EventMediator.Subscribe(EasyStepDebugTransactions.GenericAction, listener);
            try
            {
                Assert.False(actions.ExecuteStepAction("jumpto", new Dictionary<string, string> { { "namedentrypoint", "filing" } }).Handled);
                Assert.True(reported.IsError);
                Assert.True(reported.IsGenericStep);
            }
            finally
            {
                // Unsubscribing in finally keeps the listener from outliving the test even when an
                // assertion fails.
                ServiceMediator.EventMediator.Unsubscribe(EasyStepDebugTransactions.GenericAction, listener);
            }
        }

        [Fact]
        public void GenericButtonActionShowsTheFormItNames()
        {
            Ioc.Register<IGenericActions>(new GenericActions());
            // Creating the handlers makes gotoform available; they are released in finally.
            var handlers = new InterviewGenericHandlers();
            var actions = Ioc.Resolve<IGenericActions>();
            FormsDisplayEventArgs shown = null;
            EventHandler listener = (sender, args) => shown = args as FormsDisplayEventArgs;
            UseCaseMeditor.EventMediator.Subscribe(Commands.ShowFormAsync, listener);
            try
            {
                // The button action returns an empty string and raises ShowFormAsync carrying the
                // form address it was given.
                Assert.Equal(string.Empty, actions.ExecuteButtonAction("gotoform", 0, new Dictionary<string, string> { { "formid", "F1040[0]" } }));
                Assert.Equal("F1040[0]", shown.FormAddress);

                shown = null;
                // Without a formid, no form event is raised.
                actions.ExecuteButtonAction("gotoform", 0, new Dictionary<string, string>());
                Assert.Null(shown);
            }
            finally
            {
                UseCaseMeditor.EventMediator.Unsubscribe(Commands.ShowFormAsync, listener);
                handlers.Release();
            }
        }

        // The start's einlookup step looks the employer up and writes its payroll partner where the
        // W-2 import takes its source from; an empty EIN sends nothing.
        [Fact]
        public void EinLookupStepHandsTheEmployersPayrollPartnerToTheImport()
        {
            IImportService import = Ioc.Resolve<IImportService>();
            // The import context is saved so the finally block can put back what the start had.
            ImportContext previous = import.ImportContext;
            // A local server answers EIN lookups, and WntaConfig points the lookup endpoint at it
            // until it is disposed.
            using (var server = new EinLookupServer())
            using (new WntaConfig(new Dictionary<string, string> { { "TriageDataExtraction.AuthKey", "key" } },
                new Dictionary<string, string>
                {
                    { "Endpoint.TISEINLookup", "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + server.BaseUrl + "ein</Address>" +
                                               "<BasicHttpBinding><Method>GET</Method></BasicHttpBinding></Endpoint>" }
                }, null, new Dictionary<string, string> { { "Edition", "Basic" } }))
            {
                // The partner is keyed by the nine digits without a hyphen.
                server.AddPartner("123456789", "ADP", "Payroll Partner");
                var actions = Ioc.Resolve<IGenericActions>();
                try
                {
                    // An empty EIN is not handled, and the server receives no query.
                    Assert.False(actions.ExecuteStepAction("einlookup", new Dictionary<string, string> { { "ein", "" } }).Handled);
                    Assert.Empty(server.Queries);

                    // The EIN is given with a hyphen, yet the lookup still reaches the partner
                    // stored under the plain digits.
                    Assert.True(actions.ExecuteStepAction("einlookup", new Dictionary<string, string> { { "ein", "12-3456789" } }).Resume);
                    import.InitializeContext();
                    // With empty arguments, the W-2 import start returns "kEPRC_True" and takes
                    // its source from what the lookup wrote.
                    Assert.Equal("kEPRC_True", Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.InitilizeFuegoW2Import("", "", ""));
                    Assert.Equal("ADP", import.ImportContext.SelectedSourceID);
                }
                finally
                {
                    import.EINFromInterview = null;
                    import.ImportContext = previous;
                }
            }
        }

        [Fact]
        public void EntryPointsAreFoundInTheirMapFile()
        {
            string dir = TempFolder();
            try
            {
                // The map holds two entry points; ImportStart comes first.
                File.WriteAllText(Path.Combine(dir, "EP_IMPORT.xml"),
                    "<EntryPointMap name=\"EP_IMPORT.xml\"><EntryPoint id=\"ImportStart\" script=\"s1\" /><EntryPoint id=\"EnterEIN\" script=\"s2\" /></EntryPointMap>");
                var repository = new EntryPointRepository { DataPath = dir };

                EntryPoint point = repository.Find(new EZStepLocation("EP_IMPORT.xml", "EnterEIN"));
                Assert.Equal("s2", point.Script);
                Assert.Equal("EP_IMPORT.xml", point.MapId);
                // The default entry point is ImportStart, the first one in the file.
                Assert.Equal("ImportStart", repository.FindDefaultEntryPoint("EP_IMPORT.xml").Id);
                // An unknown entry id in a known map returns null, while an unknown map throws.
                Assert.Null(repository.Find(new EZStepLocation("EP_IMPORT.xml", "Missing")));
                Assert.Throws<ArgumentException>(() => repository.FindMap("EP_NONE.xml"));
            }
            finally
            {
                // Deleting recursively removes the folder and the files the test wrote.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void KeywordSearchFindsTopicsOfTheOutline()
        {
            IOutline outline = new CoreOutlineAccessor().TaxOutline;
            // A level 0 topic followed by level 1 topics makes Income the category of Dividends
            // and Wages.
            outline.BuildTopic(new TopicListEntry { Level = 0, Description = "Income" }, "", "");
            outline.BuildTopic(new TopicListEntry { Level = 1, Description = "Dividends", Keywords = new[] { "Dividend income", "Dividends 1099-DIV" } }, "", "");
            outline.BuildTopic(new TopicListEntry { Level = 1, Description = "Wages", Keywords = new[] { "W-2" } }, "", "");
            var presenter = new KeywordSearchPresenter(outline);

            Assert.True(presenter.CanSearch);
            int start, end;
            // The prefix "Divid" matches both Dividends keywords; start and end are inclusive
            // indices into the keyword list.
            KeywordSearchPresenter.FindSearchBoundaries("Divid", presenter.KeywordList, out start, out end);
            // With both ends inclusive, the count is end - start + 1; two matches give end = start
            // + 1.
            Assert.Equal(new[] { "Dividend income", "Dividends 1099-DIV" }, presenter.KeywordList.GetRange(start, end - start + 1).ConvertAll(item => item.Description));

            OutlineItem found = KeywordSearchPresenter.GetSearchItem("W-2", presenter.KeywordList);
            Assert.Equal("Wages", found.Description);
            // GetSearchItem needs the whole keyword, so the prefix "W-" finds nothing.
            Assert.Null(KeywordSearchPresenter.GetSearchItem("W-", presenter.KeywordList));

            // Going to Wages makes its category, Income, the current topic.
            presenter.GoToItem(found);
            Assert.Equal("Income", outline.CurrentTopic);
        }

        // A second topic tree built on the same outline still shows the topic under its category.
        [Fact]
        public void TopicTreeBuiltAgainKeepsItsTopics()
        {
            var outline = new IntuitTaxInterop.Outline();
            var wages = new OutlineItem { Index = 1, Description = "Wages", CategoryName = "Income" };
            // Wages names Income as its category, and the category item is listed before it.
            outline.TopicList.Add(new OutlineItem { Index = 0, CategoryName = "Income", IsCategory = true });
            outline.TopicList.Add(wages);
            outline.GotoItem(wages);

            // This first view model is thrown away; the next one is built on the same outline.
            new TopicListViewModel(outline);
            List<TopicTreeItem> tree = new TopicListViewModel(outline).TopicTree;

            // The tree holds one category with one child, so the second build does not lose or
            // double the topic.
            Assert.Equal("Wages", Assert.Single(Assert.Single(tree).Children).Description);
        }
    
        [Fact]
        public void TopicListFileBuildsTheOutlineTopics()
        {
            string dir = TempFolder();
            // The script folder path is static, so it is saved and put back in finally.
            string saved = Intuit.Dalvevik.Wte.Service.Outline.Outline.EasyStepScriptPathFinder.EasyStepScriptParentFolderPath;
            try
            {
                // The file uses %APPNAME% placeholders and holds an unknown Bogus element next to
                // two topics.
                File.WriteAllText(Path.Combine(dir, "easystep", "TP_1040TOPICLIST.xml"),
                    "<TopicList>" +
                    "<Topic level=\"0\" name=\"income\" description=\"Income\" />" +
                    "<Topic level=\"1\" name=\"wages\" description=\"Wages in %APPNAME%\"><Keyword>W-2 in %APPNAME%</Keyword></Topic>" +
                    "<Bogus />" +
                    "</TopicList>");
                Intuit.Dalvevik.Wte.Service.Outline.Outline.EasyStepScriptPathFinder.EasyStepScriptParentFolderPath = dir;
                var outline = new IntuitTaxInterop.Outline();
                // The builder is given no outline, so it reaches this one through the
                // registration, which the finally block clears.
                Ioc.Register<IOutline>(outline);

                new TopicListBuilder().LoadTopicList(new List<string>());

                // %APPNAME% is replaced with the application's name, and the Bogus element adds no
                // topic, which leaves two.
                Assert.Equal(new[] { "Income", "Wages in TurboTax" }, new List<OutlineItem>(outline.TopicList).ConvertAll(item => item.Description));
                Assert.Equal("W-2 in TurboTax", Assert.Single(outline.KeywordList).Description);
                // A missing topic list file throws ArgumentException.
                Assert.Throws<ArgumentException>(() => new TopicBuilderBase().MakeTopicList(Path.Combine(dir, "TP_NONE.xml")));
            }
            finally
            {
                Intuit.Dalvevik.Wte.Service.Outline.Outline.EasyStepScriptPathFinder.EasyStepScriptParentFolderPath = saved;
                Ioc.Register<IOutline>(null);
                Directory.Delete(dir, true);
            }
        }

        // The outline read from a topic list file comes back with its nested lists, read from the local folder.
        [Fact]
        public void OutlineReaderReturnsTheTopicListWithItsNestedLists()
        {
            string dir = TempFolder();
            try
            {
                File.WriteAllText(Path.Combine(dir, "TP_1040TOPICLIST.xml"),
                    "<TopicList><Topic level=\"0\" name=\"income\" description=\"Income\" /><NestedTopicList id=\"TP_WAGES.xml\" /></TopicList>");
                File.WriteAllText(Path.Combine(dir, "TP_WAGES.xml"), "<TopicList><Topic level=\"1\" name=\"wages\" description=\"Wages\" /></TopicList>");

                // The second argument is the folder where nested lists such as TP_WAGES.xml are
                // looked up.
                TopicListType outline = new OutlineReader().GenerateOutline(Path.Combine(dir, "TP_1040TOPICLIST.xml"), dir);

                Assert.Equal("Income", ((TopicListEntry)outline.Items[0]).Description);
                // The nested list appears as its own item, holding the topics of the file it
                // names.
                Assert.Equal("Wages", ((TopicListEntry)Assert.Single(((NestedTopicEntry)outline.Items[1]).TopicList.Items)).Description);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // The engine's EasyStep history, as the start registers it, records the steps of the return's
        // form sets (the active one when a step names none), a step once however often it is
        // shown, and goes back a step at a time; starting an import takes the history back to
        // before the import's start.
        [Fact]
        public void BackNavigationReturnsToThePreviousStep()
        {
            IHistory history = Ioc.Resolve<IEasyStepInterop>().History;
            // The history is shared through Ioc, so it is emptied before any steps are added.
            history.StorageData = string.Empty;
            // The empty form set stands for the active one, which the check below reads back as
            // S2023US1040PER.
            history.Add(new HistoryItem(new EZStepLocation("easystep\\EP_IMPORT.xml", "ImportStart"), PersistenceType.Memory, string.Empty));
            history.Add(new HistoryItem(new EZStepLocation("easystep\\EP_IMPORT.xml", "EnterEIN"), PersistenceType.Memory, "S2023US1040PER"));
            history.Add(new HistoryItem(new EZStepLocation("easystep\\EP_IMPORT.xml", "EnterEIN"), PersistenceType.Memory, "S2023US1040PER"));
            history.Add(new HistoryItem(new EZStepLocation("easystep\\EP_IMPORT.xml", "EnterWages"), PersistenceType.DataModel, "S2023US1040PER"));
            // This step's form set is not one of the return's, so it is not recorded; the current
            // step stays at EnterWages.
            history.Add(new HistoryItem(new EZStepLocation("easystep\\EP_STATE.xml", "StateStart"), PersistenceType.Memory, "S2023ZZZ"));

            Assert.Equal("EnterWages", history.CurrentHistory.EntryId);
            Assert.True(history.IsPreviousAvailable);
            // EnterEIN was added twice but recorded once, so one step back from EnterWages reaches
            // it directly.
            Assert.Equal("EnterEIN", history.SetPreviousToCurrent().EntryId);
            Assert.Equal("ImportStart", history.SetPreviousToCurrent().EntryId);
            Assert.Equal("S2023US1040PER", history.CurrentHistory.FormsetId);
            Assert.False(history.IsPreviousAvailable);
            Assert.Null(history.SetPreviousToCurrent());

            // Only the steps kept in the return's data are stored, and they come back as they were.
            history.Add(new HistoryItem(new EZStepLocation("easystep\\EP_IMPORT.xml", "EnterEIN"), PersistenceType.DataModel, "S2023US1040PER"));
            var restored = new History();
            Assert.Equal("EnterEIN", restored.CurrentHistory.EntryId);
            Assert.False(restored.IsPreviousAvailable);

            // ImportStart was the first recorded step, so going back to before it leaves no
            // current step and nothing for EatHistory to find.
            Ioc.Resolve<IImportService>().StartImport(ImportStartType.None);
            Assert.Null(history.CurrentHistory);
            Assert.False(history.EatHistory(new EZStepLocation("easystep\\EP_IMPORT.xml", "EnterEIN")));
        }
    }
}
