/*
 * Wraps CefSharp script execution so callers can read and write DOM elements by id. Reads go
 * through GetTaskResult, which awaits EvaluateScriptAsync and turns the JavaScript result into a
 * string. Writes build a script and queue it on an IFrame with ExecuteJavaScriptAsync without
 * waiting for it to run. Values written into string literals pass through EscapeScriptString
 * first, while element ids, attribute names and event bodies are spliced into the script as given.
 * DisposeCefContentControl tears down a WindowsFormsHost held by a WPF ContentControl and logs,
 * rather than throws, on failure.
 */
using CefSharp;
using CefSharp.WinForms;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    [Localizable(false)]
    public static class CefWinExtensions
    {
        public static async Task<string> GetAttribute(this IWebBrowser Browser, string elementId)
        {
            // The immediately invoked function makes the element's value the evaluation result; an
            // id with no matching element makes the script throw, and GetTaskResult then returns
            // an empty string.
            string attributeValue = "(function(){ return document.getElementById('" + elementId + "').value; })();";

            string result = string.Empty;

            result = await GetTaskResult(Browser, attributeValue);
            return result;
        }

        public static async Task<string> GetTaskResult(this IWebBrowser Browser, string script)
        {
            string result = string.Empty;

            JavascriptResponse task = await Browser.EvaluateScriptAsync(script);

            // A failed evaluation and a null or undefined result both collapse to string.Empty, so
            // callers cannot tell a missing element from an empty value.
            if (task.Success && task.Result != null)
                result = task.Result.ToString();

            return result;
        }

        public static string GetAddEventScript(string id, string eventName)
        {
            // The listener is always registered for 'click', and eventName becomes the statement
            // the handler runs; for example, id 'ok' with eventName 'bound.ok()' gives a click
            // handler that calls bound.ok().
            return "document.getElementById('" + id + "').addEventListener('click', function(){" + eventName + ";});";
        }

        public static void SetElementValue(string elementId, string elementValue, IFrame frame)
        {
            string script = "(function(){element = document.getElementById('" + elementId + "'); element.value='" + EscapeScriptString(elementValue) + "';})();";
            // The script is only queued on the frame and the method returns before it runs, so a
            // read made straight afterwards may still see the old value.
            frame.ExecuteJavaScriptAsync(script);
        }

        public static async Task<string> GetElementById(string elementId, IWebBrowser Browser)
        {
            string script = "(function(){return document.getElementById('" + elementId + "').value;})()";

            return await GetTaskResult(Browser, script);
        }

        public static void SetInnerText(string elementId, string innerText, IFrame frame)
        {
            string script = "document.getElementById('" + elementId + "').innerText = '" + EscapeScriptString(innerText) + "';";
            frame.ExecuteJavaScriptAsync(script);
        }

        public static void SetInnerHTML(string elementId, string innerHTML, IFrame frame)
        {
            string script = "(function(){element = document.getElementById('" + elementId + "'); element.innerHTML = '" + EscapeScriptString(innerHTML) + "';})();";
            frame.ExecuteJavaScriptAsync(script);
        }

        public static void SetAttribute(string elementId, string className, string classValue, IFrame frame)
        {
            string script = "document.getElementById('" + elementId + "').setAttribute('" + className + "','" + EscapeScriptString(classValue) + "');";
            frame.ExecuteJavaScriptAsync(script);
        }

        public static async Task<string> GetDocument(this IWebBrowser cefWebControl)
        {
            return await GetTaskResult(cefWebControl, "(function(){return document;})()");
        }

        public static void DisposeCefContentControl(this ContentControl cefPlaceHolder)
        {
            try
            {
                if (cefPlaceHolder != null)
                {
                    if (cefPlaceHolder.Content != null)
                    {
                        // Only WindowsFormsHost content is disposed; other content is left alone,
                        // and the Content property itself is not cleared.
                        if (cefPlaceHolder.Content is WindowsFormsHost)
                        {
                            var host = cefPlaceHolder.Content as WindowsFormsHost;
                            if (host != null)
                            {
                                host.Dispose();
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Instance().Error("Unable to Dispose CEF Browser: " + ex);
            }
        }

        private static string EscapeScriptString(string value)
        {
            // Null or empty input is returned unchanged, and a null then concatenates into the
            // script as an empty literal.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Backslashes are doubled first so the backslashes added for quotes and line breaks
            // are not doubled again; for example, it's becomes it\'s inside the single-quoted
            // literal.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
