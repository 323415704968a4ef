namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// The API's answer to a new match call: its id, the amount to pay and, for Pix, the code to pay with.
/// </summary>
public class ConvocationConfirmModel
{
    public int ConvocationId { get; set; }
    public decimal Price { get; set; }
    public string? PixId { get; set; }
    public string? PixCode { get; set; }
}
