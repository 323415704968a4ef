/*
 * A setting record: a key that defaults to empty, with optional category, value and data type, all
 * held as text.
 */
namespace TordeVo.Models
{
    public class SettingsModel
    {
        public string Key { get; set; } = string.Empty;
        public string? Category { get; set; }
        public string? Value { get; set; }
        public string? DataType { get; set; }
    }
}
