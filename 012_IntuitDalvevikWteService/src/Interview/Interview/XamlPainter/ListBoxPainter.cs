using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints the choices of a list control as a list box, bound like a popup to a PopupViewModel.
    /// A toggle panel finds it by the name "m_" and its control id with "_XX".
    /// </summary>
    public class ListBoxPainter : IControlPainter
    {
        private readonly Screens.ListBox myListBox;
        private readonly Screens.Cell myCell;

        public ListBoxPainter(Screens.ListBox listBox, Screens.Cell cell)
        {
            myListBox = listBox;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            ListBox list = new ListBox();
            PainterUtil.AddGridAttributes(list, myCell);
            PainterUtil.AddAlignment(list, myCell);

            PopupViewModel vm = new PopupViewModel(myListBox, myListBox.CoreControlId, myListBox.Field);
            list.DataContext = vm;
            Style style = list.TryFindResource("interviewListBoxStyle") as Style;
            if (style != null)
            {
                list.Style = style;
            }

            list.Width = PainterUtil.ListControlWidth(vm.MaxText.Length);
            list.DisplayMemberPath = "Name";
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Path = new PropertyPath("Items") });
            list.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding { Path = new PropertyPath("SelectedItem") });
            SelectionBehavior.SetSelectionChanged(list, vm.SelectedItemChangedCommand);

            if (myListBox.HasControlId)
            {
                list.Name = "m_" + myListBox.ControlId + "_XX";
                PainterUtil.RegisterName(list.Name, list);
            }

            list.SetValue(AutomationProperties.AutomationIdProperty, PainterUtil.ControlName("ListBox", myListBox.CoreControlId));
            return list;
        }
    }
}
