/*
 * Asks the API whether an e-mail or CPF is already registered and allows each request 10 seconds.
 * Both checks return true only when the request succeeds and reports the value as not registered.
 * Every other outcome shows an error dialog through AppDialogService.ShowErrorAsync and returns
 * false. A value that is already registered goes through HandleExistingEntryAsync, which picks the
 * message by entry type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TordeVo.Extensions;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;

namespace TordeVo.Services
{
    public class ExistenceCheckService : IExistenceCheckService
    {
        private readonly IApiServices _apiClient;

        public ExistenceCheckService(IApiServices apiServices)
        {
            _apiClient = apiServices;
        }

        public async Task<bool> CheckEmailExistsAsync(string email)
        {
            // The token source cancels after 10 seconds; if the API call then ends by throwing
            // TaskCanceledException, the catch below shows a timeout message.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            try
            {
                var apiResult = await _apiClient.ExistsEmailAsync(email, cts.Token);

                if (!apiResult.Success)
                {
                    await AppDialogService.ShowErrorAsync("Erro ao verificar e-mail.");
                    return false;
                }

                // A Result of false means the e-mail is not registered, so it is free to use.
                if (!apiResult.Result)
                    return true;

                await HandleExistingEntryAsync(email, "Email");
                return false;
            }
            catch (TaskCanceledException)
            {
                await AppDialogService.ShowErrorAsync("A verificação de Email demorou muito. Tente novamente.");
                return false;
            }
        }

        public async Task<bool> CheckCpfExistsAsync(string cpf)
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            try
            {
                var apiResult = await _apiClient.ExistsCpfAsync(cpf, cts.Token);

                // The link text is built before the success check but is used only when the API
                // returns no Message of its own.
                var link = "tocando aqui".ToWhatsappLink();
                if (!apiResult.Success)
                {
                    await AppDialogService.ShowErrorAsync(
                        apiResult.Message ?? $"Erro ao verificar CPF. Entre em contato com o suporte {link}.");
                    return false;
                }

                if (!apiResult.Result)
                    return true;

                await HandleExistingEntryAsync(cpf, "CPF");
                return false;
            }
            catch (TaskCanceledException)
            {
                await AppDialogService.ShowErrorAsync("A verificação de CPF demorou muito. Tente novamente.");
                return false;
            }
        }

        /// <summary>
        /// entryType must be exactly "Email" or "CPF" to get a specific message, and any other
        /// value gets a generic one. The dialog title is entryType followed by a fixed suffix. If
        /// another ShowErrorAsync dialog is already open, this message is not shown.
        /// </summary>
        private async Task HandleExistingEntryAsync(string value, string entryType)
        {
            string msg;
            switch (entryType)
            {
                case "Email":
                    msg = $"O e-mail {value} já foi cadastrado. Caso queira recuperar sua senha," +
                          $" {"toque aqui".ToWhatsappLink()} para falar com nosso suporte via WhatsApp.";
                    break;
                case "CPF":
                    msg =
                        $"O CPF {value} já foi cadastrado. Só é permitido um cadastro por CPF. {"toque aqui".ToWhatsappLink()} para falar com nosso suporte via WhatsApp.";
                    break;
                default:
                    msg = "Erro ao processar o dado informado.";
                    break;
            }

            await AppDialogService.ShowErrorAsync(msg, entryType + " já cadastrado");
        }
    }
}
