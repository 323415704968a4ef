/*
 * Display states for a collection view: default content, loading, empty or error.
 */
namespace TordeVo.Controls;

public enum CollectionViewStates
{
	Default,
	Loading,
	Empty,
	Error
}
