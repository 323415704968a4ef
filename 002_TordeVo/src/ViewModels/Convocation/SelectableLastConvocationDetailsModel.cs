/*
 * Wraps a LastConvocationDetailsModel as a selectable item that starts unselected and keeps it in
 * Item.
 */
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.ViewModels.Convocation;

public class SelectableLastConvocationDetailsModel : SelectableItem<LastConvocationDetailsModel>
{
    public SelectableLastConvocationDetailsModel(LastConvocationDetailsModel item)
        : base(item, false)
    {
        Item = item;
    }
}
