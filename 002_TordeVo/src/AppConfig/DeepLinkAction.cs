namespace TordeVo.AppConfig;


/// <summary>
/// Deeplink Info
/// </summary>
public class DeepLinkAction                                    
{
    /// <summary>
    /// These values are compared with the first path segment by an exact, case-sensitive switch.
    /// Example: "/g/nick?v=7" gives action "g" and parameter "nick".
    /// </summary>
    public const string Goalkeeper = "g";       // Goalkeeper => /g/nickname?v=ecommerce_cart_id
    public const string Voucher = "v";          // Voucher => /v/number_voucher
    public const string Velvobex = "velvobex";    // Velvobex => /velvobex/index?cod=cupom
    public const string VelvobexCoupon = "fc";   // Velvobex Coupon => /fc/cod
    public const string Page = "page";          // Route indentificatin of page => /page/identification
    public const string Campaign = "c";         // Campaigns => /c/campaign_link
    //Vouchers de Campanhas de Cadastro :::: /c/link_campanha?v=###&s=###
    public const string OpenApp = "o";          // Simple Open App  :::: /o/O
}
