/*
 * Minimal edit-mode contract: a settable edit flag and the ticket.
 */
using IBusinessLayerBase.Authentication;

namespace WebApp.Interfaces
{
    public interface IVEditMode
    {
        bool IsEditMode { get; set; }
        ITicket Ticket { get; set; }
    }
}
