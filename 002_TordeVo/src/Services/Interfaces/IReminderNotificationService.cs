using TordeVo.Models;

namespace TordeVo.Services.Interfaces;

/// <summary>
/// Serviço responsável por agendar notificações locais de lembrete
/// </summary>
public interface IReminderNotificationService
{
    /// <summary>
    /// Agenda uma notificação local inteligente baseada nas regras de negócio
    /// </summary>
    /// <param name="convocationCard">Dados da convocação para calcular o horário</param>
    /// <param name="minutesBefore">Minutos antes do jogo para notificar (padrão: 50)</param>
    /// <returns>Task indicando sucesso do agendamento</returns>
    Task<bool> ScheduleReminderNotification(GoalkeeperConvocationCard convocationCard, int minutesBefore = 50);
    
    /// <summary>
    /// Agenda notificação para lembrete de aceite de termos (primeira vez)
    /// </summary>
    /// <param name="notificationId">ID único da notificação de termos</param>
    /// <returns>Task indicando sucesso do agendamento</returns>
    Task<bool> ScheduleFirstTimeTermsReminder(int notificationId);
    
    /// <summary>
    /// Cancela uma notificação agendada
    /// </summary>
    /// <param name="notificationId">ID da notificação a cancelar</param>
    void CancelScheduleReminderNotification(int notificationId);
}
