// Stand-in for the native engine's return transfer (carrying a prior-year return over): no engine is loaded here, so Instance() has no engine object to hand out (null).
namespace ManagedFacade
{
    public static class TransferReturnServiceImpl
    {
        public static dynamic Instance()
        {
            return null;
        }
    }

    public static class BinaryTransferHelperImpl
    {
        public static dynamic Instance()
        {
            return null;
        }
    }
}
