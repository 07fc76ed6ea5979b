// Stand-in for the host's sign-in ticket wrapper (a sign-in service is not rebuilt): the ticket the host signed in with.
namespace ProFileTL.Services
{
    public interface IADCTicketInfoWrapper
    {
        string Ticket { get; }
    }
}
