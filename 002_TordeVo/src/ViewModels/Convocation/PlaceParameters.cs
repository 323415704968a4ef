/*
 * Bundles place, field type, gender, level and a price-recalculation flag into one object. It
 * travels as a single navigation parameter under the key "PlaceParameters" (the class name), so a
 * receiving page must read it back with that same key.
 */
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation;

public class PlaceParameters
{
    public PlaceResult? Place { get; set; }
    public FieldTypeModel? FieldType { get; set; }
    public ConvocationModelGender? Gender { get; set; }
    public ConvocationModelLevel? Level { get; set; }
    public bool ShouldRecalculatePrice { get; set; }

    public static NavigationParameters CreateNavigationParameters(PlaceParameters instance)
    {
        NavigationParameters navigationParameters = new NavigationParameters();
        navigationParameters.Add(nameof(PlaceParameters), instance);
        return navigationParameters;
    }
}
