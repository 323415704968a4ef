namespace TordeVo.AppConfig;

/// <summary>
/// The slot for a remote log sink (AppUtils.RemoteLogger); none is configured in this build.
/// </summary>
public class RemoteLogger
{
}
