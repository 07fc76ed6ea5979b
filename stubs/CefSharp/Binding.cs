// Stand-in for CefSharp's JavaScript object binding: keeps the registered .NET objects by name; no script engine calls them.
using System;
using System.Collections.Generic;
using CefSharp.Event;
using CefSharp.JavascriptBinding;

namespace CefSharp
{
    public class BindingOptions
    {
    }

    public interface IJavascriptObjectRepository : IDisposable
    {
        JavascriptBindingSettings Settings { get; }
        IJavascriptNameConverter NameConverter { get; set; }
        event EventHandler<JavascriptBindingEventArgs> ResolveObject;
        void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null);
        bool IsBound(string name);
    }

    /// <summary>
    /// Registered objects by name; an unknown name is first offered to ResolveObject handlers.
    /// </summary>
    public class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> myObjects = new Dictionary<string, object>();

        public JavascriptBindingSettings Settings { get; } = new JavascriptBindingSettings();

        public IJavascriptNameConverter NameConverter { get; set; }

        public event EventHandler<JavascriptBindingEventArgs> ResolveObject;

        /// <summary>
        /// isAsync and options are ignored here; in CefSharp isAsync selects binding whose methods
        /// return promises to script.
        /// </summary>
        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            if (myObjects.ContainsKey(name))
            {
                throw new ArgumentException("Object already bound: " + name, "name");
            }

            myObjects.Add(name, objectToBind);
        }

        public bool IsBound(string name)
        {
            // CefSharp's IsBound only looks the name up and raises ResolveObject when a script
            // asks for an unbound object, not during this check.
            if (!myObjects.ContainsKey(name) && ResolveObject != null)
            {
                ResolveObject(this, new JavascriptBindingEventArgs(this, name));
            }

            return myObjects.ContainsKey(name);
        }

        public void Dispose()
        {
            myObjects.Clear();
        }
    }

    public static class CefSharpSettings
    {
        public static bool WcfEnabled { get; set; }
    }
}

namespace CefSharp.JavascriptBinding
{
    public class JavascriptBindingSettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }

    public interface IJavascriptNameConverter
    {
        string ConvertToJavascript(System.Reflection.MemberInfo memberInfo);
    }
}

namespace CefSharp.Event
{
    public class JavascriptBindingEventArgs : EventArgs
    {
        public JavascriptBindingEventArgs(IJavascriptObjectRepository objectRepository, string name)
        {
            ObjectRepository = objectRepository;
            ObjectName = name;
        }

        public IJavascriptObjectRepository ObjectRepository { get; private set; }

        public string ObjectName { get; private set; }
    }
}
