/*
 * Registers the app's bundled font files with MAUI, each under an alias that XAML and code use as
 * FontFamily. The first argument must match a bundled font file name, and the second is the only
 * name the rest of the app refers to.
 */
namespace TordeVo.AppBuilders;

public static class ConfigureFont
{
    public static MauiAppBuilder PrisaviaFonts(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.ConfigureFonts(fonts =>
        {
            fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
            fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");

            fonts.AddFont("fa-regular-400.ttf", "FaRegularFont");
            fonts.AddFont("fa-light-300.ttf", "FaLightFont");
            fonts.AddFont("fa-brands-400.ttf", "FaBrandsFont");
            fonts.AddFont("fa-solid-900.ttf", "FaSolidFont");

            fonts.AddFont("blindspot.otf", "Blindspot");
            fonts.AddFont("Montserrat-Black.ttf", "MontserratBlack");

            fonts.AddFont("anybody-regular.ttf", "Anybody");
            fonts.AddFont("anybody-black.ttf", "Anybody-Black");
            fonts.AddFont("anybody-bold.ttf", "Anybody-Bold");

            // Renaming an alias here breaks every FontFamily reference to it, because lookup is by
            // alias and not by file name.
            fonts.AddFont("fabexmdl2.3.36.ttf", "FabricFont");
            fonts.AddFont("mdl2.ttf", "MDL");
            fonts.AddFont("segmdl2.ttf", "SegoeMDLFont");

            fonts.AddFont("PrisaviaIcons.ttf", "PrisaviaIcons");
        });

        return mauiAppBuilder;
    }
}
