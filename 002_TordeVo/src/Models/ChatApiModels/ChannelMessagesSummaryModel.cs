/*
 * Declares a chat API model type with no properties.
 */
namespace TordeVo.Models.ChatApiModels;

public class ChannelMessagesSummaryModel
{
}
