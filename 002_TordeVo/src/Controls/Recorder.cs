/*
 * Keeps a single static string shared across the whole app.
 */
namespace TordeVo.Controls;

public class Recorder
{
    public static string Data { get; set; }
}
