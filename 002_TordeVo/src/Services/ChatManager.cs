namespace TordeVo.Services;

using System;
using System.Windows.Input;
using Microsoft.Maui.Networking;
using Prism.Events;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Models.ChatApiModels;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection.Interfaces;

/// <summary>
/// Keeps the user's chat conversations; one instance lives for the session (AppUtils.StartChatService).
/// Messages written without a connection wait in a pending queue, kept on the phone, until SendPending.
/// </summary>
public class ChatManager
{
	private const string PendingCacheKey = "ChatPendingMessages";

	private readonly IEventAggregator _eventAggregator;
	private readonly IApiServices _apiServices;
	private readonly Dictionary<string, ChatConversation> _channels = new();
	private List<PendingChatMessageDTO> _pending = new();

	public ChatManager(IEventAggregator eventAggregator, IApiServices apiServices)
	{
		_eventAggregator = eventAggregator;
		_apiServices = apiServices;
		// A chat push, or the chat screen having marked messages viewed, makes the unread counts stale;
		// a manager replaced by a new session's stays quiet.
		_eventAggregator.GetEvent<ChatPushBodyEvent>().Subscribe(_ =>
		{
			if (PrisaviaSettings.Instances.ChatManagerInstance == this)
				LoadConversationsAsync().FireAndForgetSafeAsync();
		});
		StartAsync().FireAndForgetSafeAsync();
	}

	private async Task StartAsync()
	{
		_pending = await PrisaviaSettings.Instances.AkavacheService.GetItemOrDefault<List<PendingChatMessageDTO>>(PendingCacheKey) ?? _pending;
		await LoadConversationsAsync();
	}

	/// <summary>
	/// One conversation per invite of the user's open convocations; null until loaded.
	/// </summary>
	public IEnumerable<ChatConversation> Conversations { get; private set; }

	public int PendingMessagesCount => Conversations?.Sum(x => x.PendingMessagesCount) ?? 0;

	/// <summary>
	/// One channel per convocation and goalkeeper, so both sides of a match name it alike.
	/// </summary>
	public static string GetChannelName(int convocationId, string goalkeeperId) => $"convocation-{convocationId}-{goalkeeperId}";

	public async Task LoadConversationsAsync()
	{
		var items = await _apiServices.GetPendingItemsAsync();
		if (!items.Success)
			return;
		var unread = await _apiServices.GetChatPendingAsync();

		// The contractor talks with each goalkeeper of his convocations, a goalkeeper with the contractor.
		var mine = items.Result.MyConvocations ?? [];
		var received = items.Result.Convocations ?? [];
		var fresh = mine.SelectMany(c => (c.Goalkeepers ?? []).Where(CanChat).Select(g => NewChannel(c, g, g.Id, g.Name, g.ImageUrl, true)))
			.Concat(received.SelectMany(c => (c.Goalkeepers ?? []).Where(g => g.Id == PrisaviaSettings.UserId && CanChat(g))
				.Select(g => NewChannel(c, g, c.ResponsibleId, c.ResponsibleName, c.ResponsibleImagemUrl, false))));

		var conversations = new List<ChatConversation>();
		foreach (var channel in fresh)
		{
			// A conversation already known keeps its messages.
			var conversation = _channels.GetValueOrDefault(channel.ChannelId) ?? new ChatConversation(channel);
			_channels[channel.ChannelId] = conversation;
			conversation.PendingMessagesCount = unread.Result?.Where(x => x.InviteId == channel.InviteId).Sum(x => x.Count) ?? 0;
			conversations.Add(conversation);
		}
		Conversations = conversations;
		_eventAggregator.GetEvent<ChatPendingMessagesChanged>().Publish(PendingMessagesCount);
	}

	private static bool CanChat(ConvocationGoalkeeperModel goalkeeper) =>
		goalkeeper.Status == ConvocationGoalkeeperModelStatus.Accepted || goalkeeper.Status == ConvocationGoalkeeperModelStatus.Waiting && goalkeeper.IsRandom != true;

	private static LocalChannel NewChannel(ConvocationModel convocation, ConvocationGoalkeeperModel goalkeeper, string partnerId, string partnerName, string partnerImageUrl, bool partnerIsGoalkeeper) =>
		new(convocation.Id ?? 0, goalkeeper.Id)
		{
			InviteId = goalkeeper.InviteId, PartnerId = partnerId, PartnerName = partnerName, PartnerImageUrl = partnerImageUrl,
			PartnerIsGoalkeeper = partnerIsGoalkeeper, LocalName = convocation.Local?.Name, LocalAddress = convocation.Local?.Address?.StreetName,
			ConvocationStartDateTime = convocation.Start ?? default, ConvocationTime = convocation.Start?.ToString("HH:mm"),
			FieldTypeName = convocation.FieldType?.Name
		};

	/// <summary>
	/// Shows the conversation's messages that still wait in the pending queue.
	/// </summary>
	public void LoadLocalMessages(ChatConversation conversation)
	{
		_channels[conversation.ChatChannelId] = conversation;
		foreach (var message in GetLocalMessages(conversation.ChatChannelId).Where(m => !conversation.Messages.Contains(m)))
			conversation.Messages.Add(message);
	}

	public IEnumerable<ChatMessage> GetLocalMessages(string channelId)
	{
		if (!_channels.TryGetValue(channelId, out var conversation))
			return [];
		return _pending.Where(p => p.InviteId == conversation.Convocation.InviteId)
			.Select(p => conversation.Messages.FirstOrDefault(m => m.TempId == p.TempId) ?? NewMessage(conversation, p.Message, p.SentAt, p.TempId))
			.ToList();
	}

	public void RemoveLocalMessage(ChatMessage message)
	{
		if (_pending.RemoveAll(p => p.TempId == message.TempId) > 0)
			SavePending().FireAndForgetSafeAsync();
	}

	/// <summary>
	/// True when the message was sent, or kept in the pending queue for want of a connection.
	/// </summary>
	public async Task<bool> SendMessage(ChatConversation conversation, string text)
	{
		if (conversation.Convocation.InviteId is not { } inviteId)
			return false;

		_channels[conversation.ChatChannelId] = conversation;
		var message = NewMessage(conversation, text, DateTime.Now, Guid.NewGuid().ToString());
		message.Index = conversation.Messages.Count;
		conversation.Messages.Add(message);
		if (await TrySend(text, inviteId) is { } id)
		{
			SetSent(message, id);
			return true;
		}

		_pending.Add(new PendingChatMessageDTO { Id = _pending.Count + 1, TempId = message.TempId, Message = text, SentAt = message.CreatedDateTime, InviteId = inviteId });
		await SavePending();
		return true;
	}

	/// <summary>
	/// Sends the pending queue in order; what cannot go yet stays for the next time.
	/// </summary>
	public async Task SendPending()
	{
		foreach (var pending in _pending.ToList())
		{
			if (await TrySend(pending.Message, pending.InviteId) is not { } id)
				break;
			_pending.Remove(pending);
			if (_channels.Values.SelectMany(c => c.Messages).FirstOrDefault(m => m.TempId == pending.TempId) is { } message)
				SetSent(message, id);
		}
		await SavePending();
	}

	public void SetMessageReaded(ChatMessage message)
	{
		if (message.Id != 0)
			_apiServices.MarkMessagesAsViewedAsync([message.Id]).FireAndForgetSafeAsync();

		if (_channels.Values.FirstOrDefault(c => c.Messages.Contains(message)) is { PendingMessagesCount: > 0 } conversation)
		{
			conversation.PendingMessagesCount--;
			conversation.Changed();
			_eventAggregator.GetEvent<ChatPendingMessagesChanged>().Publish(PendingMessagesCount);
		}
	}

	private async Task<int?> TrySend(string text, int inviteId)
	{
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			return null;

		var result = await _apiServices.SendChatMessageAsync(new ChatSendModel { InviteId = inviteId, Message = text });
		return result.Success ? result.Result : null;
	}

	private static void SetSent(ChatMessage message, int id)
	{
		message.Id = id;
		message.IsPending = false;
	}

	private static ChatMessage NewMessage(ChatConversation conversation, string text, DateTime sentAt, string tempId)
	{
		var me = PrisaviaSettings.CurrentUser;
		return new ChatMessage(new InviteMessageModel
		{
			InviteId = conversation.Convocation.InviteId, Message = text, CreatedDateTime = sentAt,
			Sender = new SenderModel { Id = me?.Id, Name = me?.FullName, ImageUrl = me?.ImageUrl }
		}, conversation) { TempId = tempId };
	}

	private Task SavePending() => PrisaviaSettings.Instances.AkavacheService.AddOrUpdateItem(_pending, PendingCacheKey);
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
