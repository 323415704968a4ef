/*
 * Classifies a link target as the app, external or internal web, email, or another app.
 */
namespace TordeVo.Services;

public enum LinkType
{
    App,
    HttpExternal,
    HttpInternal,
    Email,
    AnotherApp
}
