/*
 * A component of an application; it adds only a public constructor to DeliveryTarget.
 */
namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public class ComponentDescriptor : DeliveryTarget
    {
        #region Constructors

        public ComponentDescriptor()
        {
        }

        #endregion
    }
}
