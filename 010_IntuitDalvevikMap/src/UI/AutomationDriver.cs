/*
 * Replays a scripted UI session. XML scripts are loaded from configuration or from a file, and
 * each Command element is queued; each ExecuteCommand call dequeues one, follows its Binding path
 * through the view model by reflection, and runs the ICommand found there. The command's child
 * elements are queued as canned responses, which DoDialog and DoAlert consume in order instead of
 * showing real dialogs while that command runs. After the command returns, any response still
 * queued throws. Both queues are created lazily and live as long as the object, so repeated loads
 * accumulate and responses left by a failing command stay queued.
 */
namespace Intuit.Dalvevik.Map.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using System.Reflection;
    using System.Windows.Input;

    /// <summary>
    /// The class also loads a script necessary for unattended legacy run.  
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    public class AutomationDriver
    {
        /// <summary>
        /// Pending Command elements in script order; null until the first load finds at least one.
        /// </summary>
        private Queue<XmlNode> myCommands;

        /// <summary>
        /// Canned dialog and alert answers for the running command, consumed front to back.
        /// </summary>
        private Queue<XmlNode> myResponse;

        /// <summary>
        /// Re-entrancy guard: if running a command triggers another ExecuteCommand call, the inner
        /// call returns without dequeuing anything.
        /// </summary>
        private bool myAlreadyExecuting;

        /// <summary>
        /// A missing or empty config value is logged and ignored; malformed XML is logged together
        /// with the script text and swallowed, so the caller sees no error in either case.
        /// </summary>
        public void LoadScriptFromConfig(string moduleId, string key)
        {
            string script = ConfigManager.GetString(moduleId, key, string.Empty);
            if (string.IsNullOrEmpty(script))
            {
                Logger.Instance().Info(string.Format("AutomationScript.LoadScriptFromConfig({0},{1}) - No Script Found", moduleId, key));
                return;
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(script);
                this.LoadScript(xmlDoc); //// Load Primary Automation
            }
            catch (XmlException e)
            {
                Logger.Instance().Error("AutomationScript: Error Loading: " + script);
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// Reads and unmarshals the Automation Script XML.
        /// </summary>
        /// <param name="scriptFile">Fully qualified name of Automation Script file to be loaded from.</param>
        public void LoadScriptFromFile(string scriptFile)
        {
            // Only XmlException is caught; I/O errors such as an unreadable file propagate to the
            // caller. A null or empty path returns silently, while a path that does not exist is
            // logged with the current directory, against which relative paths resolve.
            try
            {
                if (string.IsNullOrEmpty(scriptFile))
                {
                    return;
                }

                if (!File.Exists(scriptFile))
                {
                    Logger.Instance().Error("Can't find Automation Script File " + scriptFile + "; CWD=" + Environment.CurrentDirectory);
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(scriptFile);
                this.LoadScript(xmlDoc); //// Load Primary Automation
            }
            catch (XmlException e)
            {
                Logger.Instance().Error(e);
            }
        }

        private void LoadScript(XmlDocument xmlDoc)
        {
            // The //Command XPath matches Command elements at any depth in document order, so
            // nesting does not change run order. A script with none leaves myCommands as it was.
            foreach (XmlNode cmd in xmlDoc.SelectNodes("//Command"))
            {
                if (this.myCommands == null)
                {
                    this.myCommands = new Queue<XmlNode>();
                }

                this.myCommands.Enqueue(cmd);
            }
        }

        public bool HasCommand
        {
            get
            {
                if (this.myCommands == null)
                {
                    return false;
                }

                return this.myCommands.Count > 0;
            }
        }

        public bool IsExecutingCommand
        {
            get
            {
                return this.myAlreadyExecuting;
            }
        }

        /// <summary>
        /// Runs at most one queued command per call, so draining a script takes one call per
        /// Command element, with HasCommand telling when to stop.
        /// </summary>
        public void ExecuteCommand(object viewModel)
        {
            if (this.myAlreadyExecuting)
            {
                return;
            }
            
            try
            {
                // Set before the empty-queue check so that every exit, including the early
                // returns, passes through the finally that clears it.
                this.myAlreadyExecuting = true;

                if (this.myCommands == null || this.myCommands.Count == 0)
                {
                    return;
                }

                XmlNode cmd = this.myCommands.Dequeue();
                Logger.Instance().Trace("AutomationScript.ExecuteCommand: " + cmd.OuterXml);

                // A command without Binding has already been dequeued and its responses are never
                // queued, so it is skipped for good.
                XmlAttribute bindingAttr = cmd.Attributes["Binding"];
                if (bindingAttr == null)
                {
                    Logger.Instance().Error("AutomationScript: Missing Binding Attribute in " + cmd.OuterXml);
                    return;
                }

                // Every child element becomes a response whatever its name; for example <Command
                // Binding="Settings.SaveCommand"><SaveFileDialog FileName="a.txt"/><Alert
                // Result="Yes"/></Command> queues a file answer and then an alert answer, used in
                // that order.
                foreach (XmlNode response in cmd.SelectNodes("*"))
                {
                    if (this.myResponse == null)
                    {
                        this.myResponse = new Queue<XmlNode>();
                    }

                    this.myResponse.Enqueue(response);
                }

                // Without a Param attribute the command receives an empty string, not null.
                object param = string.Empty;
                XmlAttribute paramAttr = cmd.Attributes["Param"];
                if (paramAttr != null)
                {
                    param = paramAttr.Value;
                }

                string binding = bindingAttr.Value;
                this.ExecuteViewModelBinding(viewModel, binding, param);

                // Leftover responses mean the command showed fewer dialogs than the script
                // supplied. The exception escapes after the finally resets the guard, and the
                // unused entries remain queued ahead of the next command's responses.
                if (this.myResponse != null && this.myResponse.Count > 0)
                {
                    Logger.Instance().Error("AutomationScript: UI Responses not used in " + cmd.OuterXml);
                    throw new InvalidOperationException("AutomationScript: UI Responses not used in " + cmd.OuterXml);
                }
            }
            finally
            {
                this.myAlreadyExecuting = false;
            }
        }

        private void ExecuteViewModelBinding(object viewModel, string binding, object param)
        {
            if (string.IsNullOrEmpty(binding))
            {
                Logger.Instance().Error("AutomationScript: Missing Binding Attribute");
                return;
            }

            // Dotted bindings walk public properties: for "Settings.SaveCommand" the loop reads
            // viewModel.Settings, then the code below looks up SaveCommand on that object. A
            // missing property, a missing public getter or a null value anywhere on the path logs
            // an error and abandons the command.
            if (binding.Contains("."))
            {
                string[] bindings = binding.Split('.');
                for (int i = 0; i < bindings.Length - 1; i++)
                {
                    PropertyInfo viewModelPropertyBinding = viewModel.GetType().GetProperty(bindings[i]);
                    if (viewModelPropertyBinding == null)
                    {
                        Logger.Instance().Error("AutomationScript: View Model Doesn't Contain Property " + bindings[i]);
                        return;
                    }

                    MethodInfo viewModelGetMethod = viewModelPropertyBinding.GetGetMethod();
                    if (viewModelGetMethod == null)
                    {
                        Logger.Instance().Error("AutomationScript: View Model Doesn't Contain Public Get Method for " + bindings[i]);
                        return;
                    }

                    viewModel = viewModelGetMethod.Invoke(viewModel, new object[0]);
                    if (viewModel == null)
                    {
                        Logger.Instance().Error("AutomationScript: View Model Get Method Failed for " + binding);
                        return;
                    }
                }

                binding = bindings[bindings.Length - 1];
            }

            PropertyInfo viewModelProperty = viewModel.GetType().GetProperty(binding);
            if (viewModelProperty == null)
            {
                Logger.Instance().Error("AutomationScript: View Model Doesn't Contain Command " + binding);
                return;
            }

            MethodInfo viewModelMethod = viewModelProperty.GetGetMethod();
            if (viewModelMethod == null)
            {
                Logger.Instance().Error("AutomationScript: View Model Doesn't Contain Public Get Method for " + binding);
                return;
            }

            // The last property must return an ICommand; a value of any other type is handled
            // exactly like null.
            ICommand command = viewModelMethod.Invoke(viewModel, new object[0]) as ICommand;
            if (command == null)
            {
                Logger.Instance().Error("AutomationScript: View Model Get Method Failed for " + binding);
                return;
            }

            //// Execute Command
            DateTime executionStart = DateTime.Now;
            // CanExecute gates Execute with the same parameter; a command that refuses is not run
            // and is only traced as Can't Execute.
            bool didExecute = command.CanExecute(param);
            if (didExecute)
            {
                command.Execute(param);
            }

            // The traced time covers CanExecute and Execute together, measured with wall-clock
            // DateTime.Now.
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(
                    string.Format(
                        "AutomationScript: {0} {1} in {2} seconds",
                        didExecute ? "Did Execute" : "Can't Execute",
                        binding,
                        (DateTime.Now - executionStart).TotalSeconds));
            }
        }

        /// <summary>
        /// Answers a dialog from the script instead of the user. Only CommonDialogPromptProxy
        /// wrappers are handled. The next response must be an element named after the native dialog
        /// type and carry a FileName attribute, such as &lt;OpenFileDialog FileName="in.csv"/&gt;;
        /// that name is written into the dialog and OK is returned. A null return means no scripted
        /// answer was applied.
        /// </summary>
        public object DoDialog(IDialogPrompt dialog)
        {
            if (this.myResponse == null || this.myResponse.Count == 0)
            {
                return null;
            }

            // The response is consumed before it is matched, so a mismatched or incomplete entry
            // is dropped rather than kept for a later dialog.
            XmlNode response = this.myResponse.Dequeue();
            var commonDialog = dialog as UI.WinForm.CommonDialogPromptProxy;
            if (commonDialog != null)
            {
                var commonDialogType = commonDialog.NativeElement.GetType().Name;
                if (response.Name != commonDialogType)
                {
                    return null;
                }

                XmlAttribute fileNameAttr = response.Attributes["FileName"];
                if (fileNameAttr == null)
                {
                    return null;
                }

                switch (commonDialog.NativeElement.GetType().Name)
                {
                    case "SaveFileDialog":

                        SaveFileDialog saveFileDialog = commonDialog.NativeElement as SaveFileDialog;

                        if (saveFileDialog != null)
                        {
                            saveFileDialog.FileName = fileNameAttr.Value;
                            return DialogResult.OK;
                        }
                        break;
                    case "OpenFileDialog":

                        OpenFileDialog openFileDialog = commonDialog.NativeElement as OpenFileDialog;

                        if (openFileDialog != null)
                        {
                            openFileDialog.FileName = fileNameAttr.Value;
                            return DialogResult.OK;
                        }
                        break;
                    default:
                        return null;
                }

                // Reached when the type name matched but the native element did not cast to that
                // dialog class.
                return DialogResult.Retry;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the next response is an Alert whose Result attribute parses,
        /// after storing the value in args.Result; every other case returns false and leaves
        /// args.Result unchanged.
        /// </summary>
        public bool DoAlert(AlertEventArgs args)
        {
            if (myResponse == null || myResponse.Count == 0)
            {
                return false;
            }

            XmlNode response = this.myResponse.Dequeue();
            if (response.Name != "Alert")
            {
                Logger.Instance().Error("AutomationScript: UI Response Wrong Type; Requested Alert but found " + response.OuterXml);
                return false;
            }

            XmlAttribute resultAttr = response.Attributes["Result"];
            if (resultAttr == null)
            {
                Logger.Instance().Error("AutomationScript: Missing Result attribute");
                return false;
            }

            try
            {
                // Enum.Parse is case-sensitive here, so Result="Yes" works while "yes" throws an
                // ArgumentException, which is logged.
                args.Result = (DialogResult)Enum.Parse(typeof(DialogResult), resultAttr.Value);
            }
            catch (ArgumentException e)
            {
                Logger.Instance().Error("AutomationScript: Badly Formated Alert Result: " + response.OuterXml);
                Logger.Instance().Error(e);
                return false;
            }

            return true;
        }

        /// <param name="viewModel">Execute the current command bound to the given view model and UI element.</param>
        public delegate void ExecuteCommandHandler(object viewModel);
    }
}
