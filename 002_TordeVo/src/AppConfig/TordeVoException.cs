/*
 * Declares an exception type whose constructors pass their arguments unchanged to Exception.
 */
using System;

namespace TordeVo.AppConfig;

/// <summary>
/// DeepLinkException and TimezoneException do not derive from this type.
/// </summary>
public class TordeVoException : Exception
{
    public TordeVoException()
        : base() { }

    public TordeVoException(string message) : base(message) { }

    public TordeVoException(string message, Exception innerException) : base(message, innerException) { }
}
