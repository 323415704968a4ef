using System;

namespace TordeVo.AppConfig;

/// <summary>
/// Derives straight from Exception, so catching TordeVoException will not catch this.
/// </summary>
public class DeepLinkException : Exception
{
    public DeepLinkException() { }
    public DeepLinkException(string message) : base(message) { }
    public DeepLinkException(string message, Exception innerException) : base(message, innerException) { }
}
