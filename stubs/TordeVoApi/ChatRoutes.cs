// Stand-in backend (see Program.cs): the chat between a contractor and a goalkeeper, one per
// convocation invite. A message is received once the other side's app has fetched it.
namespace TordeVoApi;

public class ChatMessageRow
{
    public int Id, InviteId;
    public string SenderId, Text;
    public DateTime Created;
    public bool Received, Viewed;
}

public record ChatSendIn(int InviteId, string Message);

public static class ChatRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/api/chat/messages", (HttpContext ctx, Db db, int inviteId, bool received, bool viewed) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (Partner(db, me, inviteId) == null) return Db.Error("Conversa não encontrada.", status: 404);
                var messages = db.Messages.Where(m => m.InviteId == inviteId && m.Received == received && m.Viewed == viewed).OrderBy(m => m.Created).ToList();
                var answer = messages.Select(m => View(db, m)).ToList();
                foreach (var m in messages.Where(m => m.SenderId != me.Id)) m.Received = true;
                return Results.Json(answer);
            }
        });

        app.MapPost("/api/chat/send", (HttpContext ctx, Db db, ChatSendIn m) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (Partner(db, me, m.InviteId) == null) return Db.Error("Conversa não encontrada.", status: 404);
                if (string.IsNullOrWhiteSpace(m.Message)) return Db.Error("Mensagem vazia.", "Message");
                var row = new ChatMessageRow { Id = db.Messages.Count + 1, InviteId = m.InviteId, SenderId = me.Id, Text = m.Message.Trim(), Created = db.Now };
                db.Messages.Add(row);
                return Results.Json(row.Id);
            }
        });

        // Only the messages sent to the caller can be marked viewed by him.
        app.MapPut("/api/chat/viewed", (HttpContext ctx, Db db, [Microsoft.AspNetCore.Mvc.FromBody] int[] ids) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                foreach (var m in db.Messages.Where(m => ids.Contains(m.Id) && m.SenderId != me.Id && Partner(db, me, m.InviteId) != null))
                    m.Received = m.Viewed = true;
                return Results.Json(new { });
            }
        });

        // The unread messages sent to the caller, per invite.
        app.MapGet("/api/chat/pending", (HttpContext ctx, Db db) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
                return db.Messages.Where(m => !m.Viewed && m.SenderId != me.Id).GroupBy(m => m.InviteId)
                    .Where(g => Partner(db, me, g.Key) != null).Select(g => new { InviteId = g.Key, Count = g.Count() }).ToList();
        });
    }

    /// <summary>The other side of the invite's chat, or null when the caller is not one of its two sides.</summary>
    static string Partner(Db db, Account me, int inviteId)
    {
        var c = db.Convocations.FirstOrDefault(x => x.Invites.Any(i => i.Id == inviteId));
        var keeperId = c?.Invites.First(i => i.Id == inviteId).GoalkeeperId;
        return me.Id == c?.OwnerId ? keeperId : me.Id == keeperId ? c.OwnerId : null;
    }

    static object View(Db db, ChatMessageRow m)
    {
        var sender = db.Users.FirstOrDefault(u => u.Id == m.SenderId);
        return new
        {
            m.Id, m.InviteId, Sender = new { Id = m.SenderId, Name = sender?.FullName, sender?.ImageUrl }, Message = m.Text,
            CreatedDateTime = m.Created, IsReceived = m.Received, IsViewed = m.Viewed
        };
    }
}
