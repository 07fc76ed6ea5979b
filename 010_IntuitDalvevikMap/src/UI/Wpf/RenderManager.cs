using System.Windows.Threading;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
  /// Provides a shared object that tracks the rendering operations occuring, to allow smarter postponing of idle time operations
  public static class RenderManager
  {
    /// Marks whether we are in the initial rendering or not
    public static bool InitialRender { get; set; }
  }
}
