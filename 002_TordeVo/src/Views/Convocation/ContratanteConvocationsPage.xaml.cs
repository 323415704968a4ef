/*
 * Code-behind whose constructor builds the page's XAML-declared content through the generated
 * InitializeComponent call when the page is created.
 */
using CommunityToolkit.Mvvm.Input;
using TordeVo.Enums;
using TordeVo.Events;
using TordeVo.Events.Payloads;
using TordeVo.Models.PresentationModels.Convocation;
using TordeVo.Services.Preferences;
using TordeVo.ViewModels.Convocation;
using CommunityToolkit.Mvvm.Messaging;


namespace TordeVo.Views.Convocation;

public partial class ContratanteConvocationsPage
{
    public ContratanteConvocationsPage()
    {
        this.InitializeComponent();
    }
}
