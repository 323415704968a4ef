// Stand-in for the ValidadorDeCC library, which this machine cannot get: only the members the app
// calls. It checks a Brazilian bank account: bank code, agency and account numbers and their check
// digits, by the banks' published rules for Banco do Brasil (001), Bradesco (237) and Itaú (341);
// for other banks only the form of each field is checked.
namespace ValidadorDeCC.Domain;

public class Erro
{
    public string description { get; set; } = string.Empty;
}

public class ContaBanco
{
    public string bankNumber { get; set; } = string.Empty;
    public string agencyNumber { get; set; } = string.Empty;
    public string agencyCheckNumber { get; set; } = string.Empty;
    public string accountNumber { get; set; } = string.Empty;
    public string accountCheckNumber { get; set; } = string.Empty;
    public bool valido { get; set; }
    public List<Erro>? Erros { get; set; }
}

public class BankAccount
{
    /// <summary>Sets valido and Erros on the account and returns it; with throwOnInvalid, an invalid account throws instead.</summary>
    public ContaBanco validate(ContaBanco conta, bool throwOnInvalid)
    {
        var errors = new List<string>();
        string bank = conta.bankNumber?.Trim() ?? "", agency = conta.agencyNumber?.Trim() ?? "", agencyDv = conta.agencyCheckNumber?.Trim().ToUpperInvariant() ?? "",
            account = conta.accountNumber?.Trim() ?? "", accountDv = conta.accountCheckNumber?.Trim().ToUpperInvariant() ?? "";

        if (bank.Length != 3 || !bank.All(char.IsAsciiDigit))
            errors.Add("Banco inválido.");
        if (agency.Length is < 1 or > 5 || !agency.All(char.IsAsciiDigit))
            errors.Add("Agência inválida.");
        if (agencyDv.Length > 1 || !agencyDv.All(c => char.IsAsciiDigit(c) || c is 'X' or 'P'))
            errors.Add("Dígito da agência inválido.");
        if (account.Length is < 1 or > 12 || !account.All(char.IsAsciiDigit))
            errors.Add("Conta inválida.");
        if (accountDv.Length is < 1 or > 2 || !accountDv.All(c => char.IsAsciiDigit(c) || c is 'X' or 'P'))
            errors.Add("Dígito da conta inválido.");

        if (errors.Count == 0)
        {
            switch (bank)
            {
                case "001":
                    CheckMod11(errors, agency, 4, agencyDv, [5, 4, 3, 2], "X", "Agência", "da agência");
                    CheckMod11(errors, account, 8, accountDv, [9, 8, 7, 6, 5, 4, 3, 2], "X", "Conta", "da conta");
                    break;
                case "237":
                    CheckMod11(errors, agency, 4, agencyDv, [5, 4, 3, 2], "P", "Agência", "da agência");
                    CheckMod11(errors, account, 7, accountDv, [2, 7, 6, 5, 4, 3, 2], "P", "Conta", "da conta");
                    break;
                case "341":
                    if (agency.Length > 4) errors.Add("Agência inválida.");
                    else if (account.Length > 5) errors.Add("Conta inválida.");
                    else if (accountDv != ItauDv(agency.PadLeft(4, '0') + account.PadLeft(5, '0')))
                        errors.Add("Dígito da conta inválido.");
                    break;
            }
        }

        conta.valido = errors.Count == 0;
        conta.Erros = errors.Count == 0 ? null : errors.Select(e => new Erro { description = e }).ToList();
        if (!conta.valido && throwOnInvalid)
            throw new ArgumentException(string.Join(" ", errors));
        return conta;
    }

    /// <summary>Modulo 11 over the number padded to its length: 11 - rest, where 11 gives 0 and 10 gives tenDigit (or 0).</summary>
    static void CheckMod11(List<string> errors, string number, int length, string dv, int[] weights, string tenDigit, string name, string of)
    {
        if (number.Length > length)
        {
            errors.Add($"{name} inválida.");
            return;
        }
        if (dv.Length == 0 && name == "Agência")
            return;
        var sum = number.PadLeft(length, '0').Select((c, i) => (c - '0') * weights[i]).Sum();
        var digit = 11 - sum % 11;
        var ok = digit switch { 11 => dv == "0", 10 => dv == tenDigit || dv == "0", _ => dv == digit.ToString() };
        if (!ok)
            errors.Add($"Dígito {of} inválido.");
    }

    /// <summary>Modulo 10 over agency and account, weights 2 and 1 from the left, digits of each product added.</summary>
    static string ItauDv(string digits)
    {
        var sum = digits.Select((c, i) => (c - '0') * (i % 2 == 0 ? 2 : 1)).Sum(p => p / 10 + p % 10);
        return ((10 - sum % 10) % 10).ToString();
    }
}
