/*
 * The two outcomes of a confirmation: Accept or Cancel.
 */
namespace TordeVo.Controls;

public enum ConfirmationType
{
	Accept,
	Cancel
}
