/*
 * Event data naming the project key, the container key, or both. Each constructor sets only the
 * values it receives and leaves the other null, and both remain settable afterwards.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public class ProjectChangingEventArgs : EventArgs
    {
        private ContextKey myProjectKey;
        private string myContianerKey;

        public ProjectChangingEventArgs(ContextKey projectKey)
        {
            myProjectKey = projectKey;
        }

        public ProjectChangingEventArgs(ContextKey projectKey, string containerKey)
        {
            myProjectKey = projectKey;
            myContianerKey = containerKey;
        }

        /// <summary>
        /// A string argument matches this overload exactly, which beats the implicit conversion to
        /// ContextKey. So new ProjectChangingEventArgs("x") sets the container key, not the project
        /// key.
        /// </summary>
        public ProjectChangingEventArgs(string containerKey)
        {
            myContianerKey = containerKey;
        }

        public ContextKey ProjectKey
        {
            get { return myProjectKey; }
            set { myProjectKey = value; }
        }

        public string ContainerKey
        {
            get { return myContianerKey; }
            set { myContianerKey = value; }
        }
    }
}
