/*
 * A city known only by its nullable name, listed by GetCitiesAsync.
 */
namespace TordeVo.Models.GeneralApiModels;

public class CityModel
{
    public string? Name { get; set; }
}
