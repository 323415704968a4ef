// Stand-in backend (see Program.cs): log-in, registration, profile and the goalkeeper's own data.
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace TordeVoApi;

public static class AccountRoutes
{
    public static void Map(WebApplication app)
    {
        // OAuth password grant, as the app's AuthService posts it; errors as error/error_description.
        app.MapPost("/api/token", async (HttpContext ctx, Db db) =>
        {
            var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
            if (form?["grant_type"].ToString() != "password")
                return Results.Json(new { error = "unsupported_grant_type", error_description = "Use grant_type=password." }, statusCode: 400);
            var user = db.Find(form["username"].ToString());
            if (user == null || !user.Verify(form["password"].ToString()))
                return Results.Json(new { error = "invalid_grant", error_description = "O usuário ou a senha estão incorretos." }, statusCode: 400);
            return Results.Json(new
            {
                access_token = db.NewToken(user), token_type = "bearer", expires_in = (int)Db.TokenLife.TotalSeconds, userName = user.Email
            });
        });

        app.MapGet("/api/register/existscpf", (Db db, string cpf) => { lock (db.Gate) return db.Users.Any(u => u.Cpf == Db.Digits(cpf)); });
        app.MapGet("/api/register/existsemail", (Db db, string email) => { lock (db.Gate) return db.Find(email ?? "") != null; });

        app.MapPost("/api/register/user", (Db db, UserIn m) =>
        {
            if (string.IsNullOrWhiteSpace(m.FullName)) return Db.Error("Informe o nome completo.", "FullName");
            if (!MailAddress.TryCreate(m.Email, out _)) return Db.Error("E-mail inválido.", "Email");
            if (!CpfValid(m.CPF)) return Db.Error("CPF inválido.", "CPF");
            if (m.Password == null || m.Password.Length < 6) return Db.Error("A senha deve ter pelo menos 6 caracteres.", "Password");
            if (m.Password != m.ConfirmPassword) return Db.Error("A confirmação não confere com a senha.", "ConfirmPassword");
            if (m.Address != null && (string.IsNullOrWhiteSpace(m.Address.CityName) || string.IsNullOrWhiteSpace(m.Address.StateCode)))
                return Db.Error("Informe a cidade e o estado.", "Address");
            lock (db.Gate)
            {
                if (db.Find(m.Email) != null) return Db.Error("Este e-mail já está cadastrado.", "Email");
                if (db.Users.Any(u => u.Cpf == Db.Digits(m.CPF))) return Db.Error("Este CPF já está cadastrado.", "CPF");
                var a = new Account
                {
                    Id = Guid.NewGuid().ToString(), FullName = m.FullName.Trim(), Email = m.Email.Trim(), Cpf = Db.Digits(m.CPF),
                    Phone = m.PhoneNumber, DateOfBirth = m.DateOfBirth, Created = DateTime.Now,
                    Address = m.Address == null ? null : db.ToAddress(m.Address)
                };
                a.SetPassword(m.Password);
                db.Users.Add(a);
                return Results.Json(new { a.Id, a.FullName, a.Email, CPF = a.Cpf, CreatedDateTime = a.Created });
            }
        });

        app.MapGet("/api/profile/get", (HttpContext ctx, Db db) => { lock (db.Gate) return Results.Json(UserView(Db.Me(ctx))); });

        app.MapPut("/api/profile/update", (HttpContext ctx, Db db, UserUpdateIn m) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (m.Email != null)
                {
                    if (!MailAddress.TryCreate(m.Email, out _)) return Db.Error("E-mail inválido.", "Email");
                    if (db.Find(m.Email) is { } other && other != me) return Db.Error("Este e-mail já está cadastrado.", "Email");
                    me.Email = m.Email.Trim();
                }
                if (m.FullName != null)
                {
                    if (string.IsNullOrWhiteSpace(m.FullName)) return Db.Error("Informe o nome completo.", "FullName");
                    me.FullName = m.FullName.Trim();
                }
                me.Phone = m.PhoneNumber ?? m.Phone ?? me.Phone;
                me.DateOfBirth = m.DateOfBirth ?? me.DateOfBirth;
                return Results.Json("Perfil atualizado.");
            }
        });

        app.MapPut("/api/profile/updatepassword", (HttpContext ctx, Db db, PasswordIn m) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (!me.Verify(m.OldPassword ?? m.CurrentPassword)) return Db.Error("A senha atual está incorreta.", "OldPassword");
                if (m.NewPassword == null || m.NewPassword.Length < 6) return Db.Error("A senha deve ter pelo menos 6 caracteres.", "NewPassword");
                if ((m.ConfirmPassword ?? m.ConfirmNewPassword) is { } c && c != m.NewPassword)
                    return Db.Error("A confirmação não confere com a senha.", "ConfirmPassword");
                me.SetPassword(m.NewPassword);
                return Results.Json(new { Message = "Senha alterada." });
            }
        });

        // A new temporary password is "mailed" (see /dev/outbox) to the account of the e-mail, or of
        // the cpf when no e-mail is sent; a cpf sent with an e-mail must match it too.
        app.MapPut("/api/profile/forgotpassword", async (HttpContext ctx, Db db, string email, string cpf) =>
        {
            cpf ??= await BodyText(ctx);
            lock (db.Gate)
            {
                var user = db.Find(string.IsNullOrWhiteSpace(email) ? Db.Digits(cpf) : email);
                if (user == null || (!string.IsNullOrEmpty(Db.Digits(cpf)) && Db.Digits(cpf) != user.Cpf))
                    return Db.Error("Não encontramos um cadastro com esses dados.");
                var temp = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
                user.SetPassword(temp);
                db.Mails.Add(new Outbox(user.Email, "Nova senha", $"Sua nova senha é: {temp}", DateTime.Now));
                return Results.Json(new { Message = "Enviamos uma nova senha para o seu e-mail." });
            }
        });

        app.MapDelete("/api/profile/delete", (HttpContext ctx, Db db) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate) db.Users.Remove(me);
            db.Revoke(me);
            return Results.Json("Conta excluída.");
        });

        app.MapPost("/api/profile/createdevicetoken", (HttpContext ctx, Db db, DeviceTokenIn m) =>
        {
            if (string.IsNullOrWhiteSpace(m.Token)) return Db.Error("Informe o token.", "Token");
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                me.Devices.RemoveAll(d => d.Token == m.Token);
                me.Devices.Add(m);
                return Results.Json(new { m.Type, m.Token });
            }
        });

        app.MapPut("/api/profile/accepttermsofuse", (HttpContext ctx) =>
        {
            Db.Me(ctx).TermsAccepted = DateTime.Now;
            return Results.Json(new { Message = "Termos aceitos." });
        });

        app.MapPut("/api/profile/utm", (HttpContext ctx, string source, string campaign) =>
        {
            var me = Db.Me(ctx);
            (me.UtmSource, me.UtmCampaign) = (source ?? me.UtmSource, campaign ?? me.UtmCampaign);
            return Results.Json(new { Source = me.UtmSource, Campaign = me.UtmCampaign });
        });

        // The body is the base64 image as a JSON string; the answer is the new image URL.
        app.MapPut("/api/profile/uploadimage", async (HttpContext ctx, Db db) =>
        {
            var b64 = await BodyText(ctx);
            var comma = b64?.IndexOf(',') ?? -1;
            byte[] bytes;
            try { bytes = Convert.FromBase64String(comma >= 0 ? b64[(comma + 1)..] : b64 ?? ""); }
            catch (FormatException) { return Db.Error("Imagem inválida."); }
            if (bytes.Length == 0) return Db.Error("Imagem inválida.");
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                me.Image = bytes;
                me.ImageUrl = $"{ctx.Request.Scheme}://{ctx.Request.Host}/public/profiles/{me.Id}.jpg?v={DateTime.UtcNow.Ticks}";
                return Results.Json(me.ImageUrl);
            }
        });

        app.MapGet("/public/profiles/{id}.jpg", (Db db, string id) =>
        {
            lock (db.Gate)
                return db.Users.FirstOrDefault(u => u.Id == id)?.Image is { } img ? Results.File(img, "image/jpeg") : Results.NotFound();
        });

        app.MapPut("/api/profile/updatemyaddress", (HttpContext ctx, Db db, AddressIn m) =>
        {
            if (AddressError(m) is { } e) return e;
            lock (db.Gate) Db.Me(ctx).Address = db.ToAddress(m);
            return Results.Json(new { Message = "Endereço atualizado." });
        });

        app.MapPost("/api/goalkeeper/create", (HttpContext ctx, Db db, KeeperIn m) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (me.Goalkeeper != null) return Db.Error("Você já é goleiro.");
                // Until he gives his own, a goalkeeper has the placeholder account the app's sign-up sends (237, 0000, 0000000-0).
                var k = new Keeper { Id = me.Id, BankAccount = new BankAccountOut { Type = "Checking", BankNumber = "237", BranchNumber = "0000", AccountNumber = "0000000", AccountCheckNumber = "0", HolderDocument = me.Cpf, HolderName = me.FullName } };
                if (SetKeeper(db, me, k, m) is { } e) return e;
                k.NickName ??= NewNickName(db, me);
                me.Goalkeeper = k;
                return Results.Json(k.Id);
            }
        });

        app.MapPut("/api/goalkeeper/update", (HttpContext ctx, Db db, KeeperIn m) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (me.Goalkeeper == null) return Db.Error("Você ainda não é goleiro.");
                return SetKeeper(db, me, me.Goalkeeper, m) ?? Results.Json("Goleiro atualizado.");
            }
        });

        app.MapGet("/api/goalkeeper/get", (HttpContext ctx, Db db, string nickname) =>
        {
            lock (db.Gate)
            {
                var a = nickname == null ? Db.Me(ctx) : db.Users.FirstOrDefault(u => Db.Same(u.Goalkeeper?.NickName, nickname));
                return a?.Goalkeeper == null ? Db.Error("Goleiro não encontrado.", status: 404) : Results.Json(KeeperView(a));
            }
        });

        app.MapPut("/api/goalkeeper/updatemybankaccount", (HttpContext ctx, Db db, BankAccountIn m) =>
        {
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (me.Goalkeeper == null) return Db.Error("Você ainda não é goleiro.");
                if (ToBankAccount(db, me, m, out var b) is { } e) return e;
                me.Goalkeeper.BankAccount = b;
                return Results.Json(new { Message = "Conta bancária atualizada." });
            }
        });

        app.MapPut("/api/goalkeeper/updatemyaddress", (HttpContext ctx, Db db, AddressIn m, int? distanceService) =>
        {
            if (AddressError(m) is { } e) return e;
            var me = Db.Me(ctx);
            lock (db.Gate)
            {
                if (me.Goalkeeper == null) return Db.Error("Você ainda não é goleiro.");
                me.Address = db.ToAddress(m);
                if (distanceService is { } d) me.Goalkeeper.DistanceService = d;
                return Results.Json(new { Message = "Endereço atualizado." });
            }
        });

        app.MapPut("/api/goalkeeper/updateavailability", (HttpContext ctx, Db db, string status) =>
        {
            var k = Db.Me(ctx).Goalkeeper;
            if (k == null) return Db.Error("Você ainda não é goleiro.");
            if (string.IsNullOrWhiteSpace(status)) return Db.Error("Informe a disponibilidade.", "status");
            lock (db.Gate) k.Availability = status;
            return Results.Json(k.Availability);
        });

        app.MapPost("/api/goalkeeper/updatequizstatus", (HttpContext ctx, Db db, bool approved) =>
        {
            var k = Db.Me(ctx).Goalkeeper;
            if (k == null) return Db.Error("Você ainda não é goleiro.");
            lock (db.Gate)
            {
                k.QuizzApproved |= approved;
                k.QuizzCountTry++;
                k.QuizzLastTryDateTime = DateTime.Now;
                return Results.Json(new { k.QuizzApproved, k.QuizzCountTry });
            }
        });
    }

    /// <summary>A user by e-mail (any case) or by CPF digits.</summary>
    public static Account Find(this Db db, string login)
    {
        lock (db.Gate)
            return db.Users.FirstOrDefault(u => string.Equals(u.Email, login?.Trim(), StringComparison.OrdinalIgnoreCase))
                   ?? (Db.Digits(login).Length == 11 && !login.Contains('@') ? db.Users.FirstOrDefault(u => u.Cpf == Db.Digits(login)) : null);
    }

    /// <summary>The UserModel shape.</summary>
    public static object UserView(Account a) => new
    {
        a.Id, a.FullName, a.Email, CPF = a.Cpf, PhoneNumber = a.Phone, a.Phone, a.DateOfBirth, a.ImageUrl,
        CreatedDateTime = a.Created, a.Address, Goalkeeper = a.Goalkeeper == null ? null : KeeperView(a),
        HasDefaultAddress = a.Address == null || a.Address.City == "APPCITY", AppIsGoalkeeper = a.Goalkeeper != null,
        TermsOfUseAccepted = a.TermsAccepted != null
    };

    /// <summary>The GoalkeeperModel shape.</summary>
    public static object KeeperView(Account a)
    {
        var k = a.Goalkeeper;
        return new
        {
            k.Id, Name = a.FullName, k.NickName, a.ImageUrl, a.Email, PhoneNumber = a.Phone, k.Genre, a.DateOfBirth,
            k.DistanceService, a.Address, k.BankAccount, k.Status, k.FirstConvocationId, k.Availability, k.Level,
            k.QuizzApproved, k.QuizzLastTryDateTime, k.QuizzCountTry, k.IsLocked
        };
    }

    static IResult SetKeeper(Db db, Account me, Keeper k, KeeperIn m)
    {
        if (m.NickName != null)
        {
            if (string.IsNullOrWhiteSpace(m.NickName)) return Db.Error("Informe o apelido.", "NickName");
            if (db.Users.Any(u => u != me && Db.Same(u.Goalkeeper?.NickName, m.NickName))) return Db.Error("Este apelido já está em uso.", "NickName");
        }
        BankAccountOut bank = null;
        if (m.BankAccount != null && ToBankAccount(db, me, m.BankAccount, out bank) is { } e) return e;
        k.NickName = m.NickName?.Trim() ?? k.NickName;
        k.Genre = m.Genre ?? k.Genre;
        if (m.DistanceService > 0) k.DistanceService = m.DistanceService;
        if (m.QuizApproved is { } q) k.QuizzApproved = q;
        k.BankAccount = bank ?? k.BankAccount;
        return null;
    }

    static string NewNickName(Db db, Account me)
    {
        var first = me.FullName.Split(' ')[0];
        var nick = first;
        for (var i = 2; db.Users.Any(u => Db.Same(u.Goalkeeper?.NickName, nick)); i++) nick = first + i;
        return nick;
    }

    static IResult ToBankAccount(Db db, Account me, BankAccountIn m, out BankAccountOut b)
    {
        b = null;
        var bank = db.Banks.FirstOrDefault(x => x.Code == m.BankNumber?.PadLeft(3, '0'));
        if (bank == null) return Db.Error("Banco não encontrado.", "BankNumber");
        if (string.IsNullOrEmpty(Db.Digits(m.AccountNumber)) && string.IsNullOrWhiteSpace(m.PixKey))
            return Db.Error("Informe a conta ou uma chave Pix.", "AccountNumber");
        // A Pix key is an e-mail, a CPF, or a phone with its area code.
        if (!string.IsNullOrWhiteSpace(m.PixKey) && !(m.PixKey.Contains('@') && m.PixKey.Contains('.') || CpfValid(m.PixKey) || Db.Digits(m.PixKey).Length is 10 or 11 && Db.Digits(m.PixKey) == m.PixKey.Trim()))
            return Db.Error("Chave Pix inválida.", "PixKey");
        b = new BankAccountOut
        {
            Type = m.Type == "Savings" || m.Type == "1" ? "Saving" : "Checking", BankNumber = bank.Code, BankName = m.BankName ?? bank.Name,
            BranchNumber = m.BranchNumber, BranchCheckNumber = m.BranchCheckNumber, AccountNumber = m.AccountNumber,
            AccountCheckNumber = m.AccountCheckNumber, AccountComplementNumber = m.AccountComplementNumber,
            HolderDocument = m.HolderDocument ?? me.Cpf, HolderName = m.HolderName ?? me.FullName, PixKey = m.PixKey
        };
        return null;
    }

    static IResult AddressError(AddressIn m) =>
        m == null || string.IsNullOrWhiteSpace(m.CityName) ? Db.Error("Informe a cidade.", "CityName")
        : string.IsNullOrWhiteSpace(m.StateCode) ? Db.Error("Informe o estado.", "StateCode")
        : string.IsNullOrWhiteSpace(m.StreetName) ? Db.Error("Informe a rua.", "StreetName")
        : null;

    /// <summary>A body sent as a JSON string (or plain text).</summary>
    static async Task<string> BodyText(HttpContext ctx)
    {
        var text = (await new StreamReader(ctx.Request.Body).ReadToEndAsync()).Trim();
        if (text.StartsWith('"')) text = System.Text.Json.JsonSerializer.Deserialize<string>(text);
        return string.IsNullOrEmpty(text) ? null : text;
    }

    public static bool CpfValid(string cpf)
    {
        var d = Db.Digits(cpf);
        if (d.Length != 11 || d.Distinct().Count() == 1) return false;
        int Check(int n)
        {
            var sum = 0;
            for (var i = 0; i < n; i++) sum += (d[i] - '0') * (n + 1 - i);
            var r = sum * 10 % 11;
            return r == 10 ? 0 : r;
        }
        return Check(9) == d[9] - '0' && Check(10) == d[10] - '0';
    }
}

public class UserIn
{
    public string FullName { get; set; }
    public string CPF { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }
    public string PhoneNumber { get; set; }
    public AddressIn Address { get; set; }
}

public class UserUpdateIn
{
    public string FullName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public string Phone { get; set; }
    public DateTime? DateOfBirth { get; set; }
}

public class PasswordIn
{
    public string OldPassword { get; set; }
    public string CurrentPassword { get; set; }
    public string NewPassword { get; set; }
    public string ConfirmPassword { get; set; }
    public string ConfirmNewPassword { get; set; }
}

public class KeeperIn
{
    public string NickName { get; set; }
    [JsonConverter(typeof(LooseString))] public string Genre { get; set; }
    public int DistanceService { get; set; }
    public bool? QuizApproved { get; set; }
    public bool? AskForGoalkeeperDocuments { get; set; }
    public BankAccountIn BankAccount { get; set; }
}
