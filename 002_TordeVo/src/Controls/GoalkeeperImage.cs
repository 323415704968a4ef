/*
 * Declares a content view whose only member is a settable image URL string.
 */
namespace TordeVo.Controls;

public class GoalkeeperImage : ContentView
{
    public string ImageUrl { get; set; }
}
