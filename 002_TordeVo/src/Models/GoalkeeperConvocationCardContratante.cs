/*
 * Holds a goalkeeper's id, name, phone and image URL; HasImage is true only when ImageUrl has
 * non-whitespace text.
 */
namespace TordeVo.Models;

public class GoalkeeperConvocationCardContratante
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? PhoneNumber { get; set; }

    public string? ImageUrl { get; set; }

    public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);
}
