using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Group template view model for the group template selection dialog.
    /// </summary>
    public class GroupTemplateViewModel : ViewModelBase
    {
        /// <summary>
        /// List of group templates
        /// </summary>
        private IList<GroupTemplate> myGroupTemplateList;

        /// <summary>
        /// Selected group template item from UI.
        /// </summary>
        private GroupTemplate mySelectedGroupTemplate;

        /// <summary>
        /// The select group template command.
        /// </summary>
        private RelayCommand mySelectGroupTemplateCommand;

        /// <summary>
        /// Event hooked up by View to request for closing the UI.
        /// </summary>
        public event EventHandler RequestClose = delegate {}; //// empty subscription to avoid null validation

        /// <summary>
        /// Initializes a new instance of the <see cref="Intuit.Dalvevik.Wte.Service.TaxDataModel.GroupTemplateViewModel"/> class.
        /// </summary>
        /// <param name="presenter">The presenter.</param>
        public GroupTemplateViewModel(TaxReturnPresenter presenter)
        {
            // A null presenter leaves the list null. The getter then supplies an empty list
            // without raising change notification.
            GroupTemplateList = presenter == null ? null : presenter.GroupTemplates;
            // Stays false until the select command runs with a selection.
            hasValidSelectedGroupTemplate = false;
        }

        /// <summary>
        /// Gets or sets the group template list.
        /// </summary>
        /// <value>The group template list (readonly).</value>
        public IList<GroupTemplate> GroupTemplateList
        {
            get
            {
                if (myGroupTemplateList == null)
                {
                    myGroupTemplateList = new List<GroupTemplate>();
                }

                return myGroupTemplateList;
            }

            set
            {
                myGroupTemplateList = value;
                OnPropertyChanged("GroupTemplateList");
            }
        }

        /// <summary>
        /// Gets or sets a representation of selected template item.
        /// </summary>
        /// <value>The selected template.</value>
        public GroupTemplate SelectedGroupTemplate
        {
            get
            {
                return mySelectedGroupTemplate;
            }

            set
            {
                mySelectedGroupTemplate = value;
                OnPropertyChanged("SelectedGroupTemplate");
            }
        }
        
        /// <summary>
        /// Returns an empty string, never null, when nothing is selected.
        /// </summary>
        public string SelectedGroupTemplateId
        {
            get
            {
                if (SelectedGroupTemplate != null)
                {
                    return SelectedGroupTemplate.Id;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has valid selected template.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has valid selected template; otherwise, <c>false</c>.
        /// </value>
        public bool hasValidSelectedGroupTemplate { get; private set; }
        
        /// <summary>
        /// Gets the select group template command.
        /// </summary>
        /// <value>The select group template command.</value>
        public ICommand SelectGroupTemplateCommand
        {
            get
            {
                if (mySelectGroupTemplateCommand == null)
                {
                    // The command is created once. It is enabled only while a template is
                    // selected.
                    mySelectGroupTemplateCommand = new RelayCommand(
                        () => { ExecuteSelectGroupTemplateCommand(); },
                        () => { return CanExecuteSelectGroupTemplateCommand; });
                }

                return mySelectGroupTemplateCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can execute close command.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance [can execute close command]; otherwise, <c>false</c>.
        /// </value>
        public bool CanExecuteSelectGroupTemplateCommand
        {
            get { return SelectedGroupTemplate != null; }
        }

        /// <summary>
        /// Executes the select group template command.
        /// </summary>
        internal void ExecuteSelectGroupTemplateCommand()
        {
            // The command can also be invoked directly, so the selection is checked again here.
            if (!CanExecuteSelectGroupTemplateCommand)
            {
                return;
            }

            // Set before RequestClose so the owner can read it after the dialog closes. It is
            // never reset to false.
            hasValidSelectedGroupTemplate = true;
            RequestClose(this, new EventArgs());
        }
    }

    /// <summary>
    /// GroupTemplate description converter.
    /// </summary>
    [ValueConversion(typeof(GroupTemplate), typeof(string))]
    public class GroupTemplateDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-GroupTemplate value makes this cast throw. The display fallback order
            // is Title, Name, then "RuntimeId:Id".
            GroupTemplate groupTemplate = (GroupTemplate)value;
            if (!string.IsNullOrEmpty(groupTemplate.Title))
            {
                return groupTemplate.Title;
            }
            
            if (!string.IsNullOrEmpty(groupTemplate.Name))
            {
                return groupTemplate.Name;
            }
            
            return groupTemplate.RuntimeId + ":" + groupTemplate.Id;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only. Returning UnsetValue means the binding does not write back.
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// GroupTemplate version converter.
    /// </summary>
    [ValueConversion(typeof(GroupTemplate), typeof(string))]
    public class GroupTemplateVersionConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            GroupTemplate groupTemplate = (GroupTemplate)value;
            // For example, TaxYear 7 and Version 3 give "7.3".
            return string.Format("{0}.{1}", groupTemplate.TaxYear, groupTemplate.Version);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
