/*
 * Backs a MAUI resource dictionary whose entries are declared in XAML.
 */
using TordeVo.Models;
using TordeVo.Resources.Templates;
using Microsoft.Maui.Controls;

namespace TordeVo.Resources.Styles;

public partial class DataTemplates : ResourceDictionary
{
	public DataTemplates()
	{
		// Loads the XAML-declared entries into this dictionary.
		InitializeComponent();
	}
}
