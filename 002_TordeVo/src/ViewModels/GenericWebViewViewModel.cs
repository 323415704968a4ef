/*
 * Hosts a web page in a view. Initialize sets an optional title from the navigation parameters
 * and, when a URL is given, appends the current tick count to it and sets the loading flag.
 * WebNavigatedCommand clears that flag once the view reports that navigation has finished.
 */
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using TordeVo.PrismUtils;
using Microsoft.Maui.Controls;
using Prism.Navigation;

namespace TordeVo.ViewModels
{
    public class GenericWebViewViewModel : ViewModelBase
    {
        // Propriedades
        private string _url;
        private string _pageTitle;
        
        private bool _isLoading;
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        public GenericWebViewViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        // Override da inicialização para receber parâmetros
        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // Recebe o título e a URL da navegação
            if (parameters.ContainsKey("title"))
            {
                PageTitle = parameters.GetValue<string>("title");
            }

            // Without a url parameter, Url and IsLoading keep their previous values.
            if (!parameters.ContainsKey("url"))
                return;
            
            var initialUrl = parameters.GetValue<string>("url");
            var timestamp = DateTime.Now.Ticks;
            // A null URL gets "?", so Url becomes just "?" followed by the ticks.
            var separator = initialUrl?.Contains('?') == true ? "&" : "?";
            Url = $"{initialUrl}{separator}{timestamp}";
            IsLoading = true;
        }

        private ICommand? _webNavigatedCommand;

        /// <summary>
        /// Created once on first access and reused afterwards.
        /// </summary>
        public ICommand WebNavigatedCommand => _webNavigatedCommand ??= new Command(() =>
        {
            IsLoading = false;
        });
    }
}
