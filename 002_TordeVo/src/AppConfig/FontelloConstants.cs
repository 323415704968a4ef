using TordeVo.Resources.Fonts;

namespace TordeVo.AppConfig;

/// <summary>
/// Icon glyphs of the profile steps, named by the step titles; taken from the Segoe MDL2 icon font
/// the app registers.
/// </summary>
public static class FontelloConstants
{
    public const string ProfileContactTitle = SegoeMDL.Mdl2Contact;
    public const string ProfilePhotoTitle = SegoeMDL.Mdl2Camera;
    public const string AddresTitle = SegoeMDL.Mdl2MapPin;
    public const string AreaAcitivityTitle = SegoeMDL.Mdl2Location;
    public const string BankAccountTitle = SegoeMDL.Mdl2Library;
    public const string QuestionnaireTitle = SegoeMDL.Mdl2Help;
    public const string TermsUseTitle = SegoeMDL.Mdl2Document;
}
