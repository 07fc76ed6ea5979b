/*
 * Base class for view models that raises PropertyChanged on request and records whether it runs at
 * design time or run time. Derived classes call OnPropertyChanged with a property name.
 * VerifyPropertyName can check such a name against the object's properties when DEBUG is defined.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace Intuit.Dalvevik.Map.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        ViewExecutionContext myViewModelContext;

        protected ViewModelBase()
        {
            // The parameterless constructor assumes run time.
            ViewExecutionContext = ViewExecutionContext.RunTime;
        }

        protected ViewModelBase(ViewExecutionContext env)
        {
            ViewExecutionContext = env;
        }

        public ViewExecutionContext ViewExecutionContext
        {
            get { return myViewModelContext; }
            private set { myViewModelContext = value; }
        }

        public virtual string DisplayName { get; protected set; }

        [Localizable(false)]
        [Conditional("DEBUG"), DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Calls to this method are dropped unless DEBUG is defined. TypeDescriptor lists
            // public properties, so a misspelt or private name fails the check. It throws only if
            // a derived class makes ThrowOnInvalidPropertyName return true.
            if(TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if(ThrowOnInvalidPropertyName)
                    throw new Exception(msg);

            }
        }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        public bool IsInDesignMode
        {
            get
            {
                // Reads the default value in the design-mode property's metadata, not any
                // element's value, so it needs no element instance.
                return (bool)System.ComponentModel.DependencyPropertyDescriptor.FromProperty(System.ComponentModel.DesignerProperties.IsInDesignModeProperty, typeof(System.Windows.DependencyObject)).Metadata.DefaultValue;
            }

        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        [Localizable(false)]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if(handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #endregion // INotifyPropertyChanged Members
    }
}
