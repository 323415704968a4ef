using Microsoft.Maui.Storage;

namespace TordeVo.Services.Interfaces;

/// <summary>
/// Serviço responsável por gerenciar fotos de usuários
/// </summary>
public interface IUserPhotoService
{
    /// <summary>
    /// Seleciona imagem (galeria ou câmera) e faz upload imediato
    /// </summary>
    /// <param name="action">Ação a ser executada</param>
    /// <returns>URL da imagem no servidor ou null</returns>
    Task<string?> SelectAndUploadImageAsync(string action);
    
    /// <summary>
    /// Faz upload de uma imagem que já foi capturada
    /// </summary>
    /// <param name="photo">Foto capturada via MediaPicker</param>
    /// <param name="maxResolution">Largura máxima da imagem (padrão: 500)</param>
    /// <returns>URL da imagem no servidor ou null</returns>
    Task<string?> UploadAndGetImageUrlAsync(FileResult photo, int maxResolution = 500);
}
