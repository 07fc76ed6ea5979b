/*
 * Event data that carries the key of the project that was created. The key is set by the
 * constructor and remains settable.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public class ProjectCreatedEventArgs : EventArgs
    {
        private ContextKey myProject;
        public ContextKey Project
        {
            get { return myProject; }
            set { myProject = value; }
        }

        public ProjectCreatedEventArgs(ContextKey project)
        {
            Project = project;
        }
    }
}
