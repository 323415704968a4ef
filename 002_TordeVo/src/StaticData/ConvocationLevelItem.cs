using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.StaticData;

/// <summary>
/// A match level as the level list shows it: name, description and icon.
/// </summary>
public class ConvocationLevelItem
{
    public ConvocationModelLevel? Level { get; }
    public string Name { get; set; }
    public string Description { get; }
    public string Icon { get; }

    public ConvocationLevelItem(ConvocationModelLevel? level, string name, string description, string icon)
    {
        Level = level;
        Name = name;
        Description = description;
        Icon = icon;
    }
}
