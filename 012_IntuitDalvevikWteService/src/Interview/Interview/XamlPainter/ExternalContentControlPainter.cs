/*
 * Paints externally hosted content. For SystemName "player" it returns what the resolved
 * IFuegoService's PlayTopic gives for the file name and name/value pairs. For "WebContent" it
 * builds a UserControl and a view model whose types are named in configuration. Any other system
 * name yields null.
 */
using System;
using System.Windows;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Fuego;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class ExternalContentControlPainter : IControlPainter
    {
        private Screens.Cell myCell;
        private Screens.ExternalContent myControl;

        public ExternalContentControlPainter(Screens.ExternalContent control, Screens.Cell cell)
        {
            myCell = cell;
            myControl = control;
        }

        #region IControlPainter Members
        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            if (myControl.SystemName == "player")
            {
                return Ioc.TryResolve<IFuegoService>().PlayTopic(myControl.FileName, myControl.NameValuePair); 
            }
            if (myControl.SystemName == "WebContent")
            {
                // The key is SystemName, then ".", then FileName; a FileName of Summary gives
                // WebContent.Summary. Its value must be exactly two comma-separated type names
                // with the view first, otherwise an exception is thrown.
                string configKey = myControl.SystemName + "." + myControl.FileName;
                string configValue = Map.ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(configKey);
                string[] values = configValue.Split(',');
                if (values.Length != 2)
                    throw new Exception("Configuration does not follow the format - xaml class, viewmodel class for key - " + configKey);
                string xamlName = values[0].Trim();
                string viewModelName = values[1].Trim();

                // Type.GetType resolves names outside this assembly and mscorlib only if they are
                // assembly-qualified. The view model type needs a constructor that takes the
                // name/value pairs.
                System.Windows.Controls.UserControl xaml = (System.Windows.Controls.UserControl) Activator.CreateInstance(Type.GetType(xamlName));
                object viewModel = Activator.CreateInstance(Type.GetType(viewModelName), myControl.NameValuePair);
                xaml.DataContext = viewModel;
                return xaml;
            }

            return null;
        }
        #endregion
    }
}
