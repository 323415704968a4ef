namespace TordeVo.Common;

/// <summary>
/// A value with the name a list shows for it.
/// </summary>
public class NameValue<T>
{
    public string? Name { get; set; }
    public T Value { get; set; }

    public NameValue(string? name, T value)
    {
        Name = name;
        Value = value;
    }
}

public class NameValueInt : NameValue<int>
{
    public NameValueInt(string? name, int value) : base(name, value)
    {
    }
}
