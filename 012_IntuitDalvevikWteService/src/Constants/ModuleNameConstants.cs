/*
 * Module name text used to label ReCaptcha-related work.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class ModuleNameConstants
    {
        internal const string RECAPTCHA = "Recaptcha";        
    }
}
