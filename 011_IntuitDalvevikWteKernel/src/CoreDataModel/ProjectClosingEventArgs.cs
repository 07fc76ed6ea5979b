/*
 * Event data that carries the key of the project that is closing. The key is set by the
 * constructor and remains settable.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public class ProjectClosingEventArgs : EventArgs
    {
        private ContextKey myProject;
        public ContextKey Project
        {
            get { return myProject; }
            set { myProject = value; }
        }

        public ProjectClosingEventArgs(ContextKey project)
        {
            Project = project;
        }
    }
}
