// Stand-in backend (see Program.cs): the wallet. A paid convocation credits the goalkeepers it names their
// share and cashback at once; a random goalkeeper's comes when the match is rated (released after ReleaseDays).
// Transfers to the bank account, refunds, shop vouchers and cashback used on a convocation take from it.
// Entry types are the app's (WalletEntryModelTypeApp), plus Cashback/CashbackUse for the cashback entries.
// Credit cards are kept when a convocation is paid with one to remember.
using System.Globalization;
using System.Security.Cryptography;

namespace TordeVoApi;

public class WalletEntry
{
    public int Id { get; set; }
    public string Type { get; set; }
    public double Amount { get; set; }
    public DateTime EventDate { get; set; }
    public DateTime? ReleaseDateTime { get; set; }
    public string Description { get; set; }
    public int? ConvocationId { get; set; }
    public string Status { get; set; }
}

/// <summary>A card kept for its owner (CreditCardModel's shape): the number is never kept whole.</summary>
public class CreditCard
{
    public int Id { get; set; }
    public string HolderName { get; set; }
    public string Last4digits { get; set; }
    public string Provider { get; set; }
    public DateTime? ExpirationDate { get; set; }
}

/// <summary>A cart of the shop: what its items cost and its shipping.</summary>
public class CartRow
{
    public int Id { get; set; }
    public double SubTotal { get; set; }
    public double ShippingAmount { get; set; }
}

public class ShopVoucherIn
{
    public double? Amount { get; set; }
}

public static class WalletRoutes
{
    static readonly string[] Credits = { "Comission", "Reverted" };

    /// <summary>The app's numbers for the entry types (WalletEntryModelTypeApp), which the statement's type filter may name.</summary>
    static readonly Dictionary<string, string> TypeNumbers = new()
    {
        ["0"] = "Comission", ["1"] = "BankTransfer", ["2"] = "P2PTransfer", ["3"] = "CashIn", ["4"] = "Payment", ["50"] = "Reverted"
    };

    public static void CreditMatch(Db db, Convocation c, Invite inv, DateTime? release = null)
    {
        var k = db.Users.First(u => u.Id == inv.GoalkeeperId);
        if (k.Wallet.Any(e => e.Type == "Comission" && e.ConvocationId == c.Id)) return;
        release ??= db.Now.AddDays(db.SettingNumber("ReleaseDays"));
        Add(db, k, "Comission", inv.Comission, release, $"Partida em {c.Local.Name} ({c.Start:dd/MM})", c.Id);
        if (inv.Cashback > 0) Add(db, k, "Cashback", inv.Cashback, null, $"Cashback da partida de {c.Start:dd/MM}", c.Id);
    }

    public static void Refund(Db db, Account owner, Convocation c) =>
        Add(db, owner, "Reverted", Math.Round(c.Total, 2), db.Now, $"Estorno da convocação {c.Id}", c.Id);

    /// <summary>The cashback balance pays the convocation, up to its total.</summary>
    public static void UseCashback(Db db, Account owner, Convocation c)
    {
        var used = Math.Min(Cashback(db, owner), Math.Round(c.Total, 2));
        c.Discount += used;
        Add(db, owner, "CashbackUse", -used, null, $"Cashback na convocação {c.Id}", c.Id);
    }

    public static void SaveCard(Account owner, CreditCardIn card)
    {
        var digits = Db.Digits(card.Number);
        owner.Cards.Add(new CreditCard
        {
            Id = owner.Cards.Select(x => x.Id).DefaultIfEmpty().Max() + 1, HolderName = card.HolderName, Last4digits = digits[^4..],
            Provider = card.Provider, ExpirationDate = card.ExpirationDate
        });
    }

    static WalletEntry Add(Db db, Account a, string type, double amount, DateTime? release, string text, int? convocationId = null)
    {
        var e = new WalletEntry
        {
            Id = db.Users.Sum(u => u.Wallet.Count) + 1, Type = type, Amount = amount, EventDate = db.Now, ReleaseDateTime = release,
            Description = text, ConvocationId = convocationId
        };
        a.Wallet.Add(e);
        return e;
    }

    /// <summary>Entries with their status as of now.</summary>
    static List<WalletEntry> Entries(Db db, Account a)
    {
        foreach (var e in a.Wallet)
            e.Status = e.Type is "BankTransfer" or "Payment" ? (e.ReleaseDateTime > db.Now ? "Processing" : "Finished")
                : e.Type == "Cashback" ? "Available"
                : e.ReleaseDateTime > db.Now ? "Pending" : "Available";
        return a.Wallet;
    }

    static double Available(Db db, Account a) =>
        Math.Round(Entries(db, a).Where(e => Credits.Contains(e.Type) && e.Status == "Available" || e.Type is "BankTransfer" or "Payment").Sum(e => e.Amount), 2);

    static double Pending(Db db, Account a) => Math.Round(Entries(db, a).Where(e => Credits.Contains(e.Type) && e.Status == "Pending").Sum(e => e.Amount), 2);
    public static double Cashback(Db db, Account a) => Math.Round(Entries(db, a).Where(e => e.Type is "Cashback" or "CashbackUse").Sum(e => e.Amount), 2);

    static double TransferLeftToday(Db db, Account a) =>
        db.SettingNumber("TransferLimit") + Entries(db, a).Where(e => e.Type == "BankTransfer" && e.EventDate.Date == db.Now.Date).Sum(e => e.Amount);

    public static void Map(WebApplication app)
    {
        app.MapGet("/api/v2/wallet/balances", (HttpContext ctx, Db db) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate) return new { Available = Available(db, me), Pending = Pending(db, me), Futcred = Cashback(db, me) };
        });

        app.MapGet("/api/transfer/getbalance", (HttpContext ctx, Db db) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                var list = Entries(db, me);
                double Out(string status) => Math.Abs(list.Where(e => e.Type == "BankTransfer" && e.Status == status).Sum(e => e.Amount));
                return new
                {
                    Current = me.Goalkeeper?.IsLocked == true ? 0 : Available(db, me), Future = Pending(db, me), Processing = Out("Processing"),
                    Finished = Out("Finished"), Unavailable = me.Goalkeeper?.IsLocked == true ? Available(db, me) : 0
                };
            }
        });

        app.MapGet("/api/transfer/limit", (HttpContext ctx, Db db) => { lock (db.Gate) return Math.Max(0, TransferLeftToday(db, Db.Me(ctx))); });

        app.MapGet("/api/v2/wallet/statement", (HttpContext ctx, Db db, string start, string end, string type, string status, int? index, int? count) =>
        {
            var me = Db.Me(ctx);
            if (!DateTime.TryParse(start, CultureInfo.InvariantCulture, out var from) || !DateTime.TryParse(end, CultureInfo.InvariantCulture, out var to))
                return Db.Error("Informe o período.", "start");
            lock (db.Gate)
                return Results.Json(Entries(db, me).Where(e => e.Type is not ("Cashback" or "CashbackUse") && e.EventDate >= from && e.EventDate <= to)
                    .Where(e => string.IsNullOrEmpty(type) || e.Type == (TypeNumbers.GetValueOrDefault(type) ?? type))
                    .Where(e => string.IsNullOrEmpty(status) || e.Status == status)
                    .OrderByDescending(e => e.EventDate).Skip(index ?? 0).Take(count is > 0 ? count.Value : int.MaxValue).ToList());
        });

        app.MapGet("/api/transfer/pending", (HttpContext ctx, Db db) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
                return Entries(db, me).Where(e => e.Type == "BankTransfer" && e.Status == "Processing")
                    .Select(e => new { e.Id, Amount = -e.Amount, e.EventDate, e.ReleaseDateTime, e.Status }).ToList();
        });

        app.MapGet("/api/v2/cashback/balance", (HttpContext ctx, Db db) => { lock (db.Gate) return Cashback(db, Db.Me(ctx)); });
        app.MapGet("/api/v2/cashback/paymentmin", (Db db) => db.SettingNumber("CashbackMinimum"));
        app.MapGet("/api/v2/cashback/entries", (HttpContext ctx, Db db, string start, string end) =>
        {
            var me = Db.Me(ctx);
            DateTime? from = DateTime.TryParse(start, CultureInfo.InvariantCulture, out var f) ? f : null;
            DateTime? to = DateTime.TryParse(end, CultureInfo.InvariantCulture, out var t) ? t : null;
            lock (db.Gate)
                return Entries(db, me).Where(e => e.Type is "Cashback" or "CashbackUse" && (from == null || e.EventDate >= from) && (to == null || e.EventDate <= to))
                    .OrderByDescending(e => e.EventDate).ToList();
        });

        app.MapGet("/api/creditcard/getall", (HttpContext ctx, Db db) => { lock (db.Gate) return Db.Me(ctx).Cards.ToList(); });
        app.MapDelete("/api/creditcard/forget", (HttpContext ctx, Db db, int id) =>
        {
            lock (db.Gate)
                return Db.Me(ctx).Cards.RemoveAll(x => x.Id == id) > 0 ? Results.Json(new { Id = id }) : Db.Error("Cartão não encontrado.", status: 404);
        });

        // A transfer of the available balance to the goalkeeper's bank account (released next day).
        app.MapPut("/api/transfer/rescuebalance", (HttpContext ctx, Db db, double value) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                var bank = me.Goalkeeper?.BankAccount;
                if (bank == null || bank.AccountNumber == "0000000" && string.IsNullOrEmpty(bank.PixKey))
                    return Db.Error("Cadastre sua conta bancária antes de transferir.");
                if (me.Goalkeeper.IsLocked) return Db.Error("Sua carteira está bloqueada.");
                if (value <= 0) return Db.Error("Informe um valor.", "value");
                if (value > Available(db, me)) return Db.Error("Saldo insuficiente.", "value");
                if (value > TransferLeftToday(db, me)) return Db.Error("Valor acima do limite diário de transferência.", "value");
                var e = Add(db, me, "BankTransfer", -Math.Round(value, 2), db.Now.AddDays(1), $"Transferência para {bank.BankName}");
                return Results.Json(new
                {
                    e.Id, Value = -e.Amount, Amount = -e.Amount, Status = "Processing", CreatedDateTime = e.EventDate, e.ReleaseDateTime,
                    BankAccount = bank
                });
            }
        });

        // The shop's carts (Data/carts.json): their totals, and the share of a purchase that comes back as cashback.
        app.MapGet("/api/v2/velvobex/cart/totals", (Db db, int id) =>
            db.Carts.FirstOrDefault(c => c.Id == id) is { } cart
                ? Results.Json(new { cart.SubTotal, GrandTotal = cart.SubTotal + cart.ShippingAmount, cart.ShippingAmount })
                : Db.Error("Carrinho não encontrado.", status: 404));
        app.MapGet("/api/v2/velvobex/cashback/rule", (Db db) => (int)db.SettingNumber("ShopCashbackRate"));

        // A shop voucher, paid from the cashback first and then from the wallet (as the app's slider splits it).
        app.MapPost("/api/v2/velvobex/voucher/create", (HttpContext ctx, Db db, ShopVoucherIn m) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                var amount = Math.Round(m.Amount ?? 0, 2);
                var cashback = Cashback(db, me);
                if (amount <= 0) return Db.Error("Informe o valor do cupom.", "Amount");
                if (amount > cashback + Available(db, me) + Pending(db, me)) return Db.Error("Saldo insuficiente.", "Amount");
                var code = "TV" + Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
                var fromCashback = Math.Min(cashback, amount);
                if (fromCashback > 0) Add(db, me, "CashbackUse", -fromCashback, null, $"Cupom {code} na loja");
                if (amount > fromCashback) Add(db, me, "Payment", -Math.Round(amount - fromCashback, 2), null, $"Cupom {code} na loja");
                return Results.Json(new { Code = code, Amount = amount });
            }
        });

        // The contractor's refunded balance goes back to the card; the answer is the amount.
        app.MapPut("/api/v2/wallet/refund", (HttpContext ctx, Db db) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                var amount = Available(db, me);
                if (amount <= 0) return Db.Error("Não há saldo para reembolsar.");
                Add(db, me, "Payment", -amount, db.Now.AddDays(1), "Reembolso no cartão");
                return Results.Json(amount);
            }
        });
    }
}
