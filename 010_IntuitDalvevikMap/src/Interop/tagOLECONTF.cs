/*
 * Container enumeration flags.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    public enum tagOLECONTF
    {
        /// <summary>
        /// The values are distinct bits and combine with OR; without [Flags], a combination such as
        /// 3 prints as "3".
        /// </summary>
        OLECONTF_EMBEDDINGS = 1,
        OLECONTF_LINKS = 2,
        OLECONTF_OTHERS = 4,
        OLECONTF_ONLYIFRUNNING = 0x10,
        OLECONTF_ONLYUSER = 8
    }
}
