// Stand-in for the accounting product's COM request processor (qbXML over a session): there is no accounting product here to process requests.
namespace Interop.QBXMLRP2
{
    public interface IRequestProcessor4
    {
    }

    public class RequestProcessor2Class : IRequestProcessor4
    {
    }
}
