/*
 * Builds the Prism app: Serilog is the logging provider, container registrations come from
 * PrismRegistration, and the first window comes from PrismAppStart.
 */
using TordeVo.PrismUtils;
using Microsoft.Extensions.Logging;
using Prism;
using Prism.Modularity;
using Serilog;
using Microsoft.Extensions.DependencyInjection;

namespace TordeVo.AppBuilders;

public static class ConfigurePrism
{
    public static void PrisaviaPrism(PrismAppBuilder builder)
    {
        builder
            .ConfigureLogging(logging =>
            {
                // Usar SerilogLoggingBuilderExtensions do pacote Serilog.Extensions.Logging
                logging.AddSerilog(dispose: true);
            })
            .ConfigureServices(services =>
            {
                services.AddLogging();
            })
            .ConfigureModuleCatalog(OnConfigureModuleCatalog)
            .RegisterTypes(PrismRegistration.OnRegisterTypes)
            .CreateWindow(PrismAppStart.OnAppStart);
    }


    private static void OnConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        
    }
}
