/*
 * Accepts an entry value only when IsValidHelper.IsValidCPF accepts it.
 */
using TordeVo.Helpers;

namespace TordeVo.Behaviors
{
    public class CpfValidatorBehavior : BaseEntryValidatorBehavior
    {
        public override bool Validate(string value)
        {
            return IsValidHelper.IsValidCPF(value);
        }
    }
}
