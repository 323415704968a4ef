/*
 * Chooses a card template by the item's runtime type: contractor cards get ContratanteDataTemplate
 * and goalkeeper cards get GoalkeeperDataTemplate. Any other item yields null, so the list gets no
 * template for it.
 */
namespace TordeVo.Resources.Templates;

public class ConvocationCardsDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate ContratanteDataTemplate
    {
        get; set;
    }

    public DataTemplate GoalkeeperDataTemplate
    {
        get; set;
    }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is Models.ContratanteConvocationCard)
        {
            return ContratanteDataTemplate;
        }
        else if (item is Models.GoalkeeperConvocationCard)
        {
            return GoalkeeperDataTemplate;
        }

        return default!;
    }
}
