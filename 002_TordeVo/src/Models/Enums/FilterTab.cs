/*
 * List filter tabs: all items, or only accepted ones.
 */
namespace TordeVo.Models.Enums;

public enum FilterTab
{
	All,
	Accepted,
}
