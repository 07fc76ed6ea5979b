/*
 * Five wizard page kinds, with Next as the default, numbered 0.
 */
namespace Intuit.LORVIVIO.Common
{
    public enum WizardPageType
    {
        Next,
        Progress,
        Finish,
        ErrorBack,
        ErrorTryAgain
    }
}
