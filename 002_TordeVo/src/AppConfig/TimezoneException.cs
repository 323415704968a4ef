using System;

namespace TordeVo.AppConfig;

/// <summary>
/// Also derives directly from Exception and must be caught separately from TordeVoException.
/// </summary>
public class TimezoneException : Exception
{
    public TimezoneException() { }
    public TimezoneException(string message) : base(message) { }
    public TimezoneException(string message, Exception innerException) : base(message, innerException) { }
}
