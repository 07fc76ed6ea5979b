/*
 * Tests the framework's building blocks, each in a fact of its own: the Ioc service locator, the
 * event and command mediators, the declared XML object builder, two loggers, signed files, XML
 * encryption and the automation driver. Shelf and Book are the models the builder creates, and its
 * definition names them by assembly-qualified type. RecordingStarter, SaveCommand, ScreenModel and
 * ChildModel serve as the process starter, a bound command and the screen's model. ReadShared
 * reads log files that a logger may still have open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Security;
using Intuit.Dalvevik.Map.SystemFix;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service.ProcessStart;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Built from XML: attributes set Name and Rows, child Book elements fill Books through the
    /// definition's child-property, and a Shelf.Featured element sets Featured.
    /// </summary>
    public class Shelf
    {
        public string Name { get; set; }
        public int Rows { get; set; }
        public List<Book> Books { get; } = new List<Book>();
        public Book Featured { get; set; }
    }

    public class Book
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// The framework's service locator, mediators, declared object builder, logging, file
    /// signatures, encryption and automation scripts.
    /// </summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Records the start info it is given instead of starting anything; StartAtUrl does
        /// nothing.
        /// </summary>
        private class RecordingStarter : IProcessStart
        {
            public ProcessStartInfo Started;

            public void StartAtUrl(string url)
            {
            }

            public void StartProcess(ProcessStartInfo theProcess)
            {
                Started = theProcess;
            }
        }

        [Fact]
        public void RunElevatedStartsThroughTheRegisteredProcessStarter()
        {
            RecordingStarter starter = new RecordingStarter();
            // Registered before RunElevated so that the call resolves this starter.
            Ioc.Register<IProcessStart>(starter);
            string file = Path.GetTempFileName();
            try
            {
                Permissions.RunElevated(file);
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal(file, starter.Started.FileName);
            // RunElevated hands over the file with the runas verb, which asks Windows to run it
            // elevated.
            Assert.Equal("runas", starter.Started.Verb);
            Assert.Same(starter, Ioc.Resolve<IProcessStart>());
        }

        [Fact]
        public void EventsReachEverySubscriberNewestFirst()
        {
            LocalEventMediator mediator = new LocalEventMediator();
            List<string> calls = new List<string>();
            EventHandler first = (s, e) => calls.Add("first");
            mediator.Subscribe("Saved", first);
            mediator.Subscribe("Saved", (s, e) => calls.Add("second"));

            mediator.Publish("Saved", this, EventArgs.Empty);
            mediator.Unsubscribe("Saved", first);
            mediator.Publish("Saved", this, EventArgs.Empty);
            mediator.Publish("Unknown", this, EventArgs.Empty);

            // Handlers run newest first, so the first publish calls second and then first. After
            // first is unsubscribed only second runs, and an event with no subscribers calls
            // nothing.
            Assert.Equal(new[] { "second", "first", "second" }, calls);
        }

        [Fact]
        public void CommandsAnswerWithTheNewestNonNullResult()
        {
            LocalCommandMediator mediator = new LocalCommandMediator();
            mediator.Subscribe("Open", (s, e) => "older");
            mediator.Subscribe("Open", (s, e) => null);

            // The newest handler returns null, so the answer falls back to the older handler's
            // value; a command with no subscriber answers null.
            Assert.Equal("older", mediator.Publish("Open", this, EventArgs.Empty));
            Assert.Null(mediator.Publish("Close", this, EventArgs.Empty));
        }

        /// <summary>
        /// Maps element names to the types they build under the urn:DeclaredBuilderDefinition
        /// namespace; child-property='Books' sends a Shelf's child elements into its Books list.
        /// </summary>
        private const string BuilderDefinition =
            "<builder xmlns:b='urn:DeclaredBuilderDefinition'><b:node-builder>"
            + "<type type='Tests.Framework.Shelf, Tests' child-property='Books' /><type type='Tests.Framework.Book, Tests' />"
            + "</b:node-builder></builder>";

        [Fact]
        public void DeclaredXmlBuildsTheObjectGraph()
        {
            DeclaredBuilder builder = new DeclaredBuilder(BuilderDefinition);

            // Attribute text is converted to the property's type, so Rows='3' becomes the int 3.
            // The dotted Shelf.Featured element sets that property instead of adding to Books.
            Shelf shelf = (Shelf)builder.BuildObjectModelFromString(
                "<Shelf Name='Fiction' Rows='3'><Book Title='A' /><Book Title='B' /><Shelf.Featured><Book Title='C' /></Shelf.Featured></Shelf>");

            Assert.Equal("Fiction", shelf.Name);
            Assert.Equal(3, shelf.Rows);
            Assert.Equal(new[] { "A", "B" }, shelf.Books.Select(b => b.Title));
            Assert.Equal("C", shelf.Featured.Title);
        }

        [Fact]
        public void UndeclaredElementIsNotBuilt()
        {
            DeclaredBuilder builder = new DeclaredBuilder(BuilderDefinition);

            // Lamp has no declared type, so the builder throws, and the exception carries the node
            // it could not handle.
            NodeNotHandledException e = Assert.Throws<NodeNotHandledException>(() => builder.BuildObjectModelFromString("<Shelf><Lamp /></Shelf>"));
            Assert.Equal("Lamp", e.SourceXmlNode.CreateNavigator().LocalName);
        }

        [Fact]
        public void LoggerInstanceWritesToItsLogFile()
        {
            string marker = "marker-" + Guid.NewGuid().ToString("N");
            Logger.Instance().Info(marker);

            LoggingTraceListener listener = Assert.IsType<LoggingTraceListener>(Logger.Instance());
            // The log folder is the one holding the library's assembly, found through its
            // CodeBase. At least one log file there matching the library's name pattern must
            // contain the marker.
            string dir = Path.GetDirectoryName(new Uri(typeof(Logger).Assembly.CodeBase).LocalPath);
            Assert.Contains(Directory.GetFiles(dir, "Intuit.Dalvevik.Map*.log"), f => ReadShared(f).Contains(marker));
            Assert.StartsWith(Path.Combine(dir, "Intuit.Dalvevik.Map."), listener.LogFileName(Path.Combine(dir, "Intuit.Dalvevik.Map.log")));
        }

        [Fact]
        public void LogManagerLoggerWritesAboveItsLevelOnly()
        {
            string file = Path.Combine(Path.GetTempPath(), "map-log-" + Guid.NewGuid().ToString("N") + ".log");
            // With the level at Warn, the Info line is dropped and the Error line is written.
            Assert.True(BaseLogManager.ConfigureLogger("MapTests", file, LogLevel.Warn, false));
            BaseLogger logger = BaseLogManager.GetLogger("MapTests");

            logger.Info("quiet-line");
            logger.Error("loud-line");

            string text = ReadShared(file);
            Assert.Contains("loud-line", text);
            Assert.DoesNotContain("quiet-line", text);
        }

        [Fact]
        public void SignedFileLoadsOnlyWithAMatchingSignature()
        {
            string file = Path.Combine(Path.GetTempPath(), "map-signed-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                File.WriteAllText(file, "<settings><value>1</value></settings>");
                // Writes a companion file named after the file plus .signature, which the finally
                // block deletes.
                new FileSignatureHandler().GenerateSignatureFile(file);
                Assert.Equal("1", new SignedFile(file).Load().DocumentElement.InnerText);

                // Changing the content after signing makes Load throw.
                File.WriteAllText(file, "<settings><value>2</value></settings>");
                Assert.Throws<InvalidSignatureException>(() => new SignedFile(file).Load());
            }
            finally
            {
                File.Delete(file);
                File.Delete(file + ".signature");
            }
        }

        [Fact]
        public void EncryptedXmlRoundTripsWithTheSameAlgorithm()
        {
            byte[] iv = new byte[16];
            XmlDocument clear = new XmlDocument();
            clear.LoadXml("<secret>tax</secret>");

            // Encryptor and Decryptor need the same key text, IV and algorithm to round-trip; a
            // key text such as "short" is rejected in the constructor with CryptographicException.
            XmlDocument encrypted = new Encryptor("0123456789abcdef", iv, Aes.Create()).EncryptToXmlDocument(clear);
            Assert.True(Encryptor.IsEncrypted(encrypted));
            Assert.DoesNotContain("tax", encrypted.OuterXml);

            XmlDocument decrypted = new Decryptor("0123456789abcdef", iv, Aes.Create()).DecryptToXmlDocument(encrypted);
            Assert.Equal("tax", decrypted.DocumentElement.InnerText);
            Assert.Throws<CryptographicException>(() => new Encryptor("short", iv, Aes.Create()));
        }

        /// <summary>
        /// Runs a delegate the test supplies and keeps its result; CanExecute is always true.
        /// </summary>
        private class SaveCommand : ICommand
        {
            public event EventHandler CanExecuteChanged;
            public Func<object, object> Run;
            public object Result;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                Result = Run(parameter);
            }
        }

        public class ScreenModel
        {
            public object Child { get; set; }
        }

        public class ChildModel
        {
            public ICommand Save { get; set; }
        }

        [Fact]
        public void AutomationScriptRunsTheBoundCommandAndAnswersItsDialog()
        {
            AutomationDriver driver = new AutomationDriver();
            SaveFileDialog dialog = new SaveFileDialog();
            SaveCommand save = new SaveCommand();
            object param = null;
            // Running the command records its parameter and shows the save dialog through the
            // driver, which fills it from the script.
            save.Run = p => { param = p; return driver.DoDialog(new CommonDialogPromptProxy(dialog)); };
            string script = Path.GetTempFileName();
            // The script finds the command by a property path starting from the model passed to
            // ExecuteCommand, gives it the parameter now and sets the dialog's file name.
            File.WriteAllText(script, "<Script><Command Binding='Child.Save' Param='now'><SaveFileDialog FileName='out.txt' /></Command></Script>");
            try
            {
                driver.LoadScriptFromFile(script);
                Assert.True(driver.HasCommand);
                driver.ExecuteCommand(new ScreenModel { Child = new ChildModel { Save = save } });
            }
            finally
            {
                File.Delete(script);
            }

            Assert.Equal("now", param);
            Assert.Equal(DialogResult.OK, save.Result);
            Assert.Equal("out.txt", dialog.FileName);
            // After its single command has run, the driver has none left.
            Assert.False(driver.HasCommand);
        }

        /// <summary>
        /// Opens the file with FileShare.ReadWrite so a log still open for writing can be read, and
        /// decodes it as UTF-8.
        /// </summary>
        internal static string ReadShared(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
