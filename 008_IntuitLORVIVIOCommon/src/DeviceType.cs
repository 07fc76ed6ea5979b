/*
 * Plain enum of five device kinds, numbered 0 to 4 in declaration order.
 */
namespace Intuit.LORVIVIO.Common
{
    public enum DeviceType
    {
        IngenicoPinPad,
        IngenicoContactlessPINPad,
        MagtekEDynamo,
        Contact,
        Contactless
    }
}
