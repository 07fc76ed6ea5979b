/*
 * Log message keys for the main window constructor's attempt to disable hardware acceleration, one
 * for each null case: HwndSource and CompositionTarget.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    public class ApplicationStartLogStatementConstants
    {
        #region MainWindow Log Messages
        #region Constructor
        public const string DISABLE_HARDWARE_ACCELERATION_HWNDSOURCE_NULL = "MainWin.DisableHardwareAcceleration.HwndSource.Null";
        public const string DISABLE_HARDWARE_ACCELERATION_COMPOSITION_TARGET_NULL = "MainWin.DisableHardwareAcceleration.CompositionTarget.Null";
        #endregion
        #endregion
    }
}
