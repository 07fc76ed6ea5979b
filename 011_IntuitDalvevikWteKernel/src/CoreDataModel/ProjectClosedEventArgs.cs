/*
 * Event data that carries the key of the project that was closed. The key is set by the
 * constructor and remains settable.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public class ProjectClosedEventArgs : EventArgs
    {
        private ContextKey myProject;
        public ContextKey Project
        {
            get { return myProject; }
            set { myProject = value; }
        }

        public ProjectClosedEventArgs(ContextKey project)
        {
            Project = project;
        }
    }
}
