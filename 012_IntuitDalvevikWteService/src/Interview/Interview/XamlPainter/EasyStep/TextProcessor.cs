/*
 * Replaces binding markers inside display text with runtime values, but only when CheckBindings is
 * true; otherwise the text comes back unchanged. ProcessBindings makes two passes in order. First,
 * each [Binding Id="..."] marker becomes the interview's EasyStep property value for the quoted
 * id. Then each [Bind ...] marker becomes the string returned by a member invoked through
 * reflection. ProcessBinding finds every match of one pattern and splices each replacement into a
 * StringBuilder.
 */
using System.Text.RegularExpressions;
using System.Text;
using Intuit.Dalvevik.Map;
using System;
using Intuit.Dalvevik.Wte.Kernel;
using System.Reflection;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep 
{
    public static class TextProcessor
    {
        public static bool CheckBindings { get; set; }

        /// <summary>
        /// Whitespace is allowed around Id and =, so [Binding Id = "Name"] captures Name as the
        /// property.
        /// </summary>
        private static readonly string UnmanagedBindingRegEx = "\\[Binding\\s*Id\\s*\\=\\s*\\\"(?<Property>.*?)\\\"\\s*\\]";
        /// <summary>
        /// The match is lazy, so several [Bind ...] bindings on one line are each captured
        /// as a separate match.
        /// </summary>
        private static readonly string ManagedBindingRegEx = "(?<Property>\\[Bind .*?\\])";

        delegate string MyDelegate(string toReplace);

        public static string ProcessText(string text)
        {
            if (CheckBindings == false)
            {
                return text;
            }


            return ProcessBindings(text);
        }

        /// <summary>
        /// The managed pass runs on the output of the unmanaged pass. A property value that itself
        /// contains [Bind ...] text is therefore resolved too.
        /// </summary>
        public static string ProcessBindings(string inputText)
        {
            // Process Unmanaged Bindings
            inputText = ProcessBinding(inputText, new MyDelegate(UnmanagedReplace), UnmanagedBindingRegEx);
            
            // Process Managed Bindings
            inputText = ProcessBinding(inputText, new MyDelegate(ManagedReplace), ManagedBindingRegEx);

            return inputText;
        }

        private static string UnmanagedReplace(string property)
        {
            string value = string.Empty;
            // The IInterview is resolved from the IoC container on every replacement.
            value = Factory.Ioc.Resolve<IInterview>().GetEasyStepProperty(property);
            return value;
        }

        private static string ManagedReplace(string mapBinding)
        {
            string retMapProp = string.Empty;
            try
            {
                string functionName = "";
                string className = "";

                // The value written to functionName is used as the type name and className as the
                // member, which is invoked with no target and no arguments.
                FunctionBindingParser.ParseFunctionBinding(mapBinding, ref functionName, ref className);

                Type tt = Type.GetType(functionName);
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.InvokeMethod;
                retMapProp = (string)tt.InvokeMember(className, flags, null, null, null);
            }
            catch (Exception ex)
            {
                // Any failure, such as an unknown type making Type.GetType return null, is logged
                // at Warn and published as a debug alert.
                string message = string.Format("EasyStepFlow.EnterMapClass() - Failed to call map enter function: {0}", mapBinding);
                
                // Log Exception with Warning Level
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, message);
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, "Exception details:");
                Logger.Instance().Log(Map.Logging.LogLevel.Warn, ex);
                
                // Show message
                ServiceMediator.CommandMediator.Publish(ServiceCommands.DebugAlertPrompt, null, new Map.UI.AlertEventArgs(message));
            }
            // On failure this is still empty, so the marker is removed from the text rather than
            // left in place.
            return retMapProp;
        }

        /// <summary>
        /// replacemethod is called through DynamicInvoke with the captured property as its only
        /// argument, and its result is cast to string.
        /// </summary>
        private static string ProcessBinding(string inputText, Delegate replacemethod, string regexpression)
        {
            // instrument/regular expression to match entire specified node
            Regex m = new Regex(regexpression, RegexOptions.Multiline | RegexOptions.Compiled);

            // find any/all instances in the input text
            MatchCollection mc = m.Matches(inputText);
            // With no matches, the input string itself is returned without building a copy.
            if (mc.Count == 0)
            {
                return inputText;
            }

            // process in reverse order as string will increase or decrease in length
            // as bindings are replaced inline
            StringBuilder finalOutput = new StringBuilder(inputText);
            for (int lp = mc.Count - 1; lp >= 0; lp--)
            {
                // Retrieve the  property
                string property = mc[lp].Groups["Property"].Value;

                // Replace
                string newValue = (string)replacemethod.DynamicInvoke(new object[] { property });
                // Matches lie at increasing indexes. With matches at 0 and 20, replacing the one
                // at 20 first leaves index 0 still valid whatever the new length.
                finalOutput.Remove(mc[lp].Index, mc[lp].Length);
                finalOutput.Insert(mc[lp].Index, newValue);
            }

            return finalOutput.ToString();
        }
    }
}
