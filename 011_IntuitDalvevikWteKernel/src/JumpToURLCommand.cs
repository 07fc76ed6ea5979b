/*
 * Opens the URL configured under the parameter's key; a non-string parameter becomes null and is
 * ignored.
 */
using Intuit.Dalvevik.Map.Commands;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Kernel
{
    public class JumpToURLCommand : CommandExtension<JumpToURLCommand>
    {
        public override void Execute(object parameter)
        {
            JumpToUrl.StartBrowserAt(parameter as string);
        }
    }
}
