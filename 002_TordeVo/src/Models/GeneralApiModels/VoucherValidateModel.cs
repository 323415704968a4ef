/*
 * ValidateVoucherAsync's answer: a nullable status and a value that defaults to zero.
 */
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.Models.GeneralApiModels;

public class VoucherValidateModel
{
    public VoucherValidateModelStatus? Status { get; set; }
    public double Value { get; set; }
}
