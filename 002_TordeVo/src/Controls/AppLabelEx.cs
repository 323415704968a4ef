/*
 * Renders a ValueVariation as styled text built from a template. Any change to Value, Format or
 * ValueHidden triggers a full rebuild. The template is split into bracketed tokens and literal
 * text runs. Each token fetches a number, and lgt colours it by sign and formats it. Each piece
 * becomes a Span with a style looked up in the application resources. A leading '!' inverts the
 * colour meaning. A token valued exactly 1 or -1 turns the plural markers in the following text
 * into singular.
 */
using System.Text.RegularExpressions;
using TordeVo.Extensions;
using TordeVo.ViewModels.User;

namespace TordeVo.Controls;

public class AppLabelEx : Label
{
	public static readonly BindableProperty ValueProperty = BindableProperty.Create(
		propertyName: "Value",
		returnType: typeof(ValueVariation),
		declaringType: typeof(AppLabelEx),
		propertyChanged: UpdateValue);

	public static readonly BindableProperty FormatProperty = BindableProperty.Create(
		propertyName: "Format",
		returnType: typeof(string),
		declaringType: typeof(AppLabelEx),
		propertyChanged: UpdateValue);

	public static readonly BindableProperty ValueHiddenProperty = BindableProperty.Create(
		propertyName: "ValueHidden",
		returnType: typeof(bool),
		declaringType: typeof(AppLabelEx),
		propertyChanged: UpdateValue);

	/// <summary>
	/// Makes rebuilds on this instance run one at a time.
	/// </summary>
	private readonly object _updateLock = new ();

	public ValueVariation Value
	{
		get => (ValueVariation)GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	public string Format
	{
		get => (string)GetValue(FormatProperty);
		set => SetValue(FormatProperty, value);
	}

	public bool ValueHidden
	{
		get => (bool)GetValue(ValueHiddenProperty);
		set => SetValue(ValueHiddenProperty, value);
	}

	/// <summary>
	/// Shared callback for all three properties. It rebuilds from the current property values and
	/// ignores newValue.
	/// </summary>
	private static void UpdateValue(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable is AppLabelEx control)
		{
			control.UpdateValue();
		}
	}

	public void UpdateValue()
	{
		SetValue(Value);
	}

	/// <summary>
	/// This overload does not store its argument in Value. It only rebuilds FormattedText from it.
	/// </summary>
	public void SetValue(ValueVariation valueVariation)
	{

		lock (_updateLock)
		{
			if (valueVariation is not null)
			{
				// With no Format, a Portuguese default showing current, previous and variation is
				// used.
				var format = Format?.ToString() ?? "Atual: [current] Anterior: [previous] Variação: [variation]";

				// Group 1 takes a bracketed name and group 2 a text run up to the next '['. For
				// example, 'Total: [current] item(s)' gives 'Total: ', 'current' and ' item(s)'.
				const string formatRegexPattern = @"\[([^]]*)\]|([^[]+)";

				// TrimStart drops every leading '!', so '!!x' behaves like '!x'.
				var invert = format.StartsWith("!");

				var formatCollections = Regex.Matches(format.TrimStart('!'), formatRegexPattern);

				FormattedString formattedString = null;

				// A template of "" or only '!' has no matches, so FormattedText is set to null.
				if (formatCollections.Count is not 0)
					formattedString = new FormattedString();

				// Holds the singular flag of the last token handled. It starts false, so text
				// before any token stays plural.
				var isSingle = false;

				foreach (Match match in formatCollections)
				{
					if (match.Groups[1].Success)
					{
						Style itemStyle;
						(Color itemColor, string itemValue, bool itemSingle) tempItemColor;
						// Unknown token names add nothing.
						switch (match.Groups[1].Value)
						{
							case "current":
								itemStyle = Application.Current.Resources.GetResource<Style>("ValueVariationCurrentValueStyle");
								tempItemColor = lgt(valueVariation.GetCurrent(), invert, false, false);
								isSingle = tempItemColor.itemSingle;
								formattedString?.Spans.Add(new Span { Text = tempItemColor.itemValue, TextColor = tempItemColor.itemColor, Style = itemStyle});
								break;
							case "previous":
								itemStyle = Application.Current.Resources.GetResource<Style>("ValueVariationPreviousValueStyle");
								tempItemColor = lgt(valueVariation.GetPrevious(), invert, false, false);
								isSingle = tempItemColor.itemSingle;
								formattedString?.Spans.Add(new Span { Text = tempItemColor.itemValue, TextColor = tempItemColor.itemColor, Style = itemStyle });
								break;
							case "variation":
								// Without a previous value this token adds no span and leaves
								// isSingle unchanged.
								if (valueVariation.GetPrevious() is null) break;

								itemStyle = Application.Current.Resources.GetResource<Style>("ValueVariationVariationStyle");
								// isDiff picks the signed arrow format. For example, an int
								// difference of -3 gives '▼ -3' in red, or in green dark when
								// inverted.
								tempItemColor = lgt(valueVariation.GetDifference(), invert, true, false);
								isSingle = tempItemColor.itemSingle;
								formattedString?.Spans.Add(new Span { Text = tempItemColor.itemValue, TextColor = tempItemColor.itemColor, Style = itemStyle });
								break;
							case "variation%":
								if (valueVariation.GetPrevious() is null) break;

								itemStyle = Application.Current.Resources.GetResource<Style>("ValueVariationVariationStyle");
								// isVar picks the percent format, which multiplies by 100. For
								// example, 0.12m gives '▲ +12%'.
								tempItemColor = lgt(valueVariation.GetVariation(), invert, false, true);
								isSingle = tempItemColor.itemSingle;
								formattedString?.Spans.Add(new Span { Text = tempItemColor.itemValue, TextColor = tempItemColor.itemColor, Style = itemStyle });
								break;
							case "reference":
								itemStyle = Application.Current.Resources.GetResource<Style>("ValueVariationReferenceValueStyle");
								tempItemColor = lgt(valueVariation.GetReference(), invert, false, false);
								isSingle = tempItemColor.itemSingle;
								// No TextColor is set here, so the colour comes only from the
								// style.
								formattedString?.Spans.Add(new Span { Text = tempItemColor.itemValue, Style = itemStyle });
								break;
						}
					}
					else if (match.Groups[2].Success)
					{
						var itemValue = match.Groups[2].Value;
						// After a singular token, ' item(s)' becomes ' item'. Otherwise '(s)',
						// '(es)' and '(ões)' become 's', 'es' and 'ões'.
						itemValue = isSingle ?  itemValue.Replace("(s)", "").Replace("(es)", "").Replace("(ões)", "ão") : itemValue.Replace("(s)", "s").Replace("(es)", "es").Replace("(ões)", "ões");
						var itemStyle = Application.Current.Resources.GetResource<Style>("ValueVariationTextStyle");
						formattedString?.Spans.Add(new Span { Text = itemValue,  Style = itemStyle });
					}
				}

				FormattedText = formattedString;

			}
			else
			{
				// A null value writes a space only when formatted content is showing.
				if (FormattedText is not null)
				{
					Text = " ";
				}
			}
		}
	}

	/// <param name="invert"> 
	///		defina se mostrará a mesma variação de cores
	///		Exemplo:
	///		Vender 		->	TRUE
	///		Comprar 	->	FALSE
	/// </param>
	private (Color, string, bool) lgt(
		object vt,
		bool invert, 
		bool isDiff,
		bool isVar
	)
	{
		// Hidden values show '****' in Color9 and never count as singular.
		if (ValueHidden)
		{
			return (AppConfig.PrisaviaSettings.AppColors.Color9, "****", false);
		}
		// Difference text keeps two decimals only for decimal values.
		var formatDiff = vt is decimal ? "▲ +#0.00;▼ -#0.00;= #0.00" : "▲ +#0;▼ -#0;= #0";

		// Arms match by runtime type. Int, decimal and double each get sign arms, and anything
		// else, including null, gets empty text. Positive is green dark and negative red, swapped
		// by invert. Zero is foreground, except a non-difference zero under invert, which is green
		// dark. Only exactly 1 or -1 counts as singular. In plain mode, int uses its default
		// ToString, and a nonzero decimal uses 'C2' currency text.
		var res = vt switch
		{
			0 => (
					invert && !isDiff
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
						: AppConfig.PrisaviaSettings.AppColors.ForegroundColor
					, ((int)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "")
					, false
				),
			> 0 => (
					invert
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
						: AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
					, ((int)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "")
					, (int)vt==1
				),
			< 0 => (
					invert
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
						: AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
					, ((int)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "")
					, (int)vt==-1
				),
			decimal.Zero => (
					invert && !isDiff
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
						: AppConfig.PrisaviaSettings.AppColors.ForegroundColor
					, ((decimal)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "0.00")
					, false
				),
			> decimal.Zero => (
					invert
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
						: AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
					, ((decimal)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "C2")
					, (decimal)vt==decimal.One
				),
			< decimal.Zero => (
					invert
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
						: AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
					, ((decimal)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "C2")
					, (decimal)vt==decimal.MinusOne
				),
			0d => (
					invert && !isDiff
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
						: AppConfig.PrisaviaSettings.AppColors.ForegroundColor
					,  ((double)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "C2")
					, false
				),
			> 0d => (
					invert
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
						: AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
					,  ((double)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "0.00")
					, (double)vt==1.0
				),
			< 0d => (
					invert
						? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
						: AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
					,  ((double)vt).ToString(isVar ? "▲ +#0%;▼ -#0%;= #0%" : isDiff ? formatDiff : "0.00")
					, (double)vt==-1.0
				),
			_ => (AppConfig.PrisaviaSettings.AppColors.ForegroundColor, "", false) //usado para textos, na prop 'Format'
		};
		return (res.Item1, res.Item2, res.Item3);
	}
}
