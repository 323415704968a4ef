/*
 * Accepts blank entry text, or text that parses exactly as dd/MM/yyyy, in which case the parsed
 * date is stored in ValidDate.
 */
using System.Globalization;
using TordeVo.Behaviors;

namespace PrisaVia.Behaviors;

public class DateValidatorBehavior : BaseEntryValidatorBehavior
{
	public DateTime? ValidDate { get; set; }

	public override bool Validate(String value)
	{
		if (String.IsNullOrWhiteSpace(value))
		{
			return true;
		}
		var dt = DateTime.TryParseExact(value, "dd/MM/yyyy", null, DateTimeStyles.AssumeLocal, out DateTime date);
		if (dt)
		{
			ValidDate = date;
		}
		return dt;
	}
}
