namespace TordeVo.Models.ChatApiModels;

public class InviteMessageModel
{
    public int Id { get; set; }
    public int? InviteId { get; set; }
    public SenderModel Sender { get; set; } = new();   
    public string Message { get; set; } = string.Empty;
    public DateTime CreatedDateTime { get; set; }
    public bool IsReceived { get; set; }
    public bool IsViewed { get; set; }
}

public class SenderModel
{
    public string? Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string ImageUrl { get; set; } = string.Empty;   
}

#pragma warning disable
[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.4.0 (Newtonsoft.Json v12.0.0.2)")]
public class MessageModel
{
    [Newtonsoft.Json.JsonProperty("Id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public int? Id { get; set; }

    [Newtonsoft.Json.JsonProperty("FromExternalUserId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string? FromExternalUserId { get; set; }

    [Newtonsoft.Json.JsonProperty("ToChannelName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string? ToChannelName { get; set; }

    [Newtonsoft.Json.JsonProperty("Text", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string? Text { get; set; }

    [Newtonsoft.Json.JsonProperty("CreatedDateTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.DateTimeOffset? CreatedDateTime { get; set; }

    [Newtonsoft.Json.JsonProperty("ReceivedDateTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.DateTimeOffset? ReceivedDateTime { get; set; }

    [Newtonsoft.Json.JsonProperty("ViewedDateTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.DateTimeOffset? ViewedDateTime { get; set; }
}

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.3.4.0 (Newtonsoft.Json v12.0.0.2)")]
public class ParticipantModel
{
    [Newtonsoft.Json.JsonProperty("ExternalUserId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string? ExternalUserId { get; set; }

    [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string? Name { get; set; }
}
