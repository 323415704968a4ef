namespace TordeVo.StaticData;

/// <summary>
/// A bank's code (kept as text, with its leading zeros) and name.
/// </summary>
public class BankCode
{
    public string Code { get; set; }
    public string Name { get; set; }

    public BankCode(string code, string name)
    {
        Code = code;
        Name = name;
    }

    /// <summary>
    /// As the bank is shown on its own, e.g. "341 - BANCO ITAÚ S.A.".
    /// </summary>
    public override string ToString() => $"{Code} - {Name}";
}
