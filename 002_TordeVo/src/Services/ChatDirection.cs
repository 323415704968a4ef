/*
 * Tells whether a chat message was sent or received, numbered 0 and 1.
 */
namespace TordeVo.Services;

public enum ChatDirection
{
    Sended = 0,
    Received = 1
}
