/*
 * Holds the success and exception log messages for switching the render mode to software only.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    public class DisableHardwareAccelerationConstants
    {
        public const string successMessage = "Set the renderMode to Software only";
        public const string exceptionMessage = "Exception in Setting renderMode as Software only: ";
    }
}
