/*
 * Gives the Portuguese labels of the convocation history screens as read-only static properties,
 * one label each. Every read returns the same fixed literal, with no lookup by language or
 * culture, so showing another language would mean changing these bodies.
 */
namespace TordeVo.Resources.Tradutores;

/// <summary>
/// The texts of the convocation history.
/// </summary>
public static class Convocations
{
    public static string Address => "Endereço";
    public static string Assistance => "Compareceu";
    public static string AssistanceRate => "Presença";
    public static string CancelConvocation => "Cancelar convocação";
    public static string ConfirmConvocation => "Confirmar convocação";
    public static string Contratante => "Contratante";
    public static string Convocated => "convocações";
    public static string ConvocationHistory => "Histórico de convocações";
    public static string ManageConvocation => "Gerenciar convocação";
    public static string NextStartDate => "Data da partida";
    public static string OnTime => "Chegou no horário";
    public static string OnTimeRate => "Pontualidade";
    public static string RateComments => "Comentários";
    public static string RateTitle => "Avaliação";
    public static string StartLiveRow_Text => "Iniciar partida";
    public static string ToRecebe => "A receber";
    public static string UsinShirtRate => "Camisa oficial";
    public static string UsingShirt => "Usou camisa";
}
