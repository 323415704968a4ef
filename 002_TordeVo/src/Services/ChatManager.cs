namespace TordeVo.Services;

using System;
using System.Windows.Input;
using Prism.Events;
using TordeVo.Services.ApiConnection.Interfaces;

/// <summary>
/// Keeps the user's chat conversations; one instance lives for the session (AppUtils.StartChatService).
/// </summary>
public class ChatManager
{
	private readonly IEventAggregator _eventAggregator;
	private readonly IApiServices _apiServices;

	public ChatManager(IEventAggregator eventAggregator, IApiServices apiServices)
	{
		_eventAggregator = eventAggregator;
		_apiServices = apiServices;
	}

	/// <summary>
	/// One channel per convocation and goalkeeper, so both sides of a match name it alike.
	/// </summary>
	public static string GetChannelName(int convocationId, string goalkeeperId) => $"convocation-{convocationId}-{goalkeeperId}";
}

/// <summary>
/// The id-based constructor derives ChannelId through ChatManager.GetChannelName. The string
/// constructor leaves ConvocationId at 0.
/// </summary>
public class LocalChannel
{
	public LocalChannel(int convocationId, string goalkeeperId)
	{
		ConvocationId = convocationId;
		ChannelId = ChatManager.GetChannelName(convocationId, goalkeeperId);
	}

	public LocalChannel(string channelId)
	{
		ChannelId = channelId;
	}

	/// <summary>
	/// Set only in a constructor, so ChannelId cannot change after creation.
	/// </summary>
	public string ChannelId { get; }
	public int? InviteId { get; set; }
	public string PartnerId { get; set; }
	public string PartnerName { get; set; }
	public string PartnerImageUrl { get; set; }
	public bool PartnerIsGoalkeeper { get; set; }
	public string LocalName { get; set; }
	public string ConvocationTime { get; set; }
	public DateTime ConvocationStartDateTime { get; set; }
	public bool IsSupportChannel { get; set; }
	public string ConvocationDuration { get; set; }
	public string FieldTypeName { get; set; }
	public string LocalAddress { get; set; }
	public int ConvocationId { get; set; }
}

public class PendingMessageChannel
{
	public PendingMessageChannel(ICommand openChatCommand)
	{
		OpenChatCommand = openChatCommand;
	}

	public ICommand OpenChatCommand { get; set; }
}

/// <summary>
/// A pending message is matched to its ChatNotification reply through TempId, and the real message
/// id arrives in that reply.
/// </summary>
internal class PendingChatMessageDTO
{
	/// <summary>
	/// Id da tabela local
	/// </summary>
	public int Id { get; set; }
	/// <summary>
	/// Id temporário usado para reenviar a pending quando o chatnotification retornar um RealMessageId.
	/// Sendo que ao receber o real message id, localizaremos a pendingMessage através do TempId correspondente, retornado no ChatNotification
	/// </summary>
	public string TempId { get; set; }
	public string Message { get; set; }
	public DateTime SentAt { get; set; }
	public int InviteId { get; set; }
}
