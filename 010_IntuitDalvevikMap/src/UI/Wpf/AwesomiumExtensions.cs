/*
 * Extension methods on an Awesomium WebControl that read and change the loaded page by building
 * JavaScript source text and running it through ExecuteJavascript or ExecuteJavascriptWithResult.
 * Element ids, text and attribute values are placed inside single-quoted script literals only
 * after ToJavascriptString escapes them. CreateGlobalJavascriptObjectAllowRetry makes up to three
 * attempts to create a global object, lengthening the synchronous message timeout after each
 * timeout and restoring it afterwards. IsConnectionError sorts network error codes by numeric
 * range.
 */
using System;
using System.Text;
using Awesomium.Core;
using Awesomium.Windows.Controls;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public static class AwesomiumExtensions
    {
        /// <summary>
        /// Escapes a value so it stays inside a quoted JavaScript string literal, and null becomes
        /// an empty string; for example the text it's plus a newline becomes it\'s\n, with a
        /// literal backslash and n.
        /// </summary>
        private static string ToJavascriptString(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\\\"); break;
                    case '\'': builder.Append("\\'"); break;
                    case '"': builder.Append("\\\""); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    // U+2028 and U+2029 count as line terminators in JavaScript source, so left
                    // raw they would break the literal just as a newline would.
                    case '\u2028': builder.Append("\\u2028"); break;
                    case '\u2029': builder.Append("\\u2029"); break;
                    default:
                        if (c < 0x20)
                        {
                            builder.AppendFormat("\\u{0:x4}", (int) c);
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// The result depends only on errorCode, with both ends of the range included: -100 and
        /// -199 give true, while -99 and -200 give false.
        /// </summary>
        public static bool IsConnectionError(this WebControl awesomiumWebControl, NetError errorCode)
        {
            // Connection related network errors lie in the range -100 to -199.
            int code = (int) errorCode;
            if (code >= -199 && code <= -100)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the created object, or null when all three attempts finish without an object and
        /// without throwing; an exception other than a timeout is logged and rethrown at once.
        /// </summary>
        public static JSObject CreateGlobalJavascriptObjectAllowRetry(this WebControl awesomiumWebControl, string name)
        {
            int retries = 0;
            JSObject javascriptObject = null;

            JSValue jsValue;
            int origTimeout = awesomiumWebControl.SynchronousMessageTimeout;

            try
            {
                while (retries < 3)
                {
                    retries++;
                    try
                    {
                        jsValue = awesomiumWebControl.CreateGlobalJavascriptObject(name);
                        // A result that is null or not an object ends this attempt without
                        // touching the timeout, so the loop simply tries again.
                        if (jsValue != JSValue.Null && jsValue.IsObject)
                        {
                            javascriptObject = (JSObject) jsValue;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance().Error(
                            string.Format(
                                "AwesomiumExtensions:CreateJavascriptObject - Error on creating JavaScript object. Retry - {0}.\n",
                                retries.ToString()), e);
                        if (awesomiumWebControl.GetLastError() == Error.TimedOut)
                        {
                            // Each timed-out attempt adds 2000 ms, so with an original timeout of
                            // 1000 the third attempt runs with 5000.
                            awesomiumWebControl.SynchronousMessageTimeout += 2000;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when an exception is rethrown, so the control never keeps the enlarged
                // timeout.
                awesomiumWebControl.SynchronousMessageTimeout = origTimeout;
            }

            return javascriptObject;
        }

        public static JSValue GetDocument(this WebControl awesomiumWebControl)
        {
            return awesomiumWebControl.ExecuteJavascriptWithResult("document");
        }

        public static void SetInnerHTML(this WebControl awesomiumWebControl, string elementId, string innerHTML)
        {
            // Wrapping the assignment in an immediately invoked function keeps it as one
            // statement, and the escaping keeps quotes in the HTML from closing the literal.
            awesomiumWebControl.ExecuteJavascript("(function(){element = document.getElementById('" + ToJavascriptString(elementId) +
                                                  "'); element.innerHTML = '" + ToJavascriptString(innerHTML) + "';})();");
        }

        public static void SetInnerText(this WebControl awesomiumWebControl, string elementId, string innerText)
        {
            awesomiumWebControl.ExecuteJavascript("(function(){element = document.getElementById('" + ToJavascriptString(elementId) +
                                                  "'); element.innerText = '" + ToJavascriptString(innerText) + "';})();");
        }

        public static void SetAttribute(this WebControl awesomiumWebControl, string elementId, string className,
            string classValue)
        {
            awesomiumWebControl.ExecuteJavascript("(function(){element = document.getElementById('" + ToJavascriptString(elementId) +
                                                  "'); element.setAttribute('" + ToJavascriptString(className) + "','" + ToJavascriptString(classValue) +
                                                  "');})();");
        }

        public static JSValue GetElementById(this WebControl awesomiumWebControl, string elementId)
        {
            JSValue returnElement = JSValue.Null;

            returnElement =
                awesomiumWebControl.ExecuteJavascriptWithResult("(function() { return document.getElementById('" +
                                                                ToJavascriptString(elementId) + "');})();");


            return returnElement;
        }

        /// <summary>
        /// Reads the element's value property, such as an input's current text, rather than a named
        /// attribute.
        /// </summary>
        public static JSValue GetAttribute(this WebControl awesomiumWebControl, string elementId)
        {
            JSValue returnElement = JSValue.Null;

            returnElement =
                awesomiumWebControl.ExecuteJavascriptWithResult("(function(){ return document.getElementById('" +
                                                                ToJavascriptString(elementId) + "').value; })();");

            return returnElement;
        }

        public static JSValue GetPageTitle(this WebControl awesomiumWebControl)
        {
            JSValue returnElement = JSValue.Null;

            returnElement = awesomiumWebControl.ExecuteJavascriptWithResult("(function() { return document.title;})();");

            return returnElement;
        }

        public static void AddEventListener(this WebControl awesomiumWebControl, string elementId, string methodName)
        {
            // The click handler is attached only if the element lookup returned something other
            // than null; methodName is inserted as-is as the handler's body, so it must be a
            // complete JavaScript expression such as a call.
            JSValue returnElement =
                awesomiumWebControl.ExecuteJavascriptWithResult("document.getElementById('" + ToJavascriptString(elementId) + "')");

            if (returnElement != JSValue.Null)
            {
                awesomiumWebControl.ExecuteJavascript("document.getElementById('" + ToJavascriptString(elementId) +
                                                      "').addEventListener('click', function(){" + methodName +
                                                      ";});");
            }
        }
    }
}
