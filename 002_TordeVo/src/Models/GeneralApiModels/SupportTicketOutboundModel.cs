/*
 * Declares no members; GetAllSupportTicketsAsync returns a collection of it.
 */
namespace TordeVo.Models.GeneralApiModels;

public class SupportTicketOutboundModel
{
}
