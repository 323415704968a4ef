/*
 * Contracts for items that carry a ScrollToConfiguration; group items also expose a GroupValue.
 */
namespace TordeVo.Controls;

public interface IConfigurableScrollItem
{
	ScrollToConfiguration Config { get; set; }
}

public interface IGroupScrollItem: IConfigurableScrollItem
{
	object GroupValue { get; set; }
}
