namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// A step of the navigation trace: the screen an in-progress change switches from.
    /// </summary>
    public class NavTrace
    {
    }
}
