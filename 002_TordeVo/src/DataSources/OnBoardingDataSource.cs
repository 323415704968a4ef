/*
 * Supplies the fixed list of onboarding steps, each pairing an image with localized texts. GetData
 * builds four new steps on every call and returns them in an already completed task. Each title
 * and text wraps a lambda over the injected localization manager. The font size, however, is fixed
 * by the Spanish-locale check at the moment GetData runs.
 */
using LocalizationResourceManager.Maui;
using TordeVo.Helpers;

namespace TordeVo.DataSources
{
    public class OnBoardingDataSource : IAppDataSource<IEnumerable<Step>>
    {
        public IEnumerable<Step> Data { get; set; }
        private readonly ILocalizationResourceManager _loc;

        public OnBoardingDataSource(ILocalizationResourceManager loc) 
        {
            _loc = loc;
        }

        public Task<IEnumerable<Step>> GetData()
        {
            return Task.FromResult(new Step[] {
                new ()
                {
                    // Spanish gets a font size 5 smaller: 45 instead of 50 on the first two steps
                    // and 40 instead of 45 on the last two.
                    ImageUrl = "onboarding_1.png",
                    Title = new LocalizedString(() => _loc["Onb1_Title"]),
                    Text = new LocalizedString(() => _loc["Onb1_Text"]),
                    FontSize = LocaleHelper.IsSpanish ? 45 : 50
                },
                new ()
                {
                    ImageUrl = "onboarding_2.png",
                    Title = new LocalizedString(() => _loc["Onb2_Title"]),
                    Text = new LocalizedString(() => _loc["Onb2_Text"]),
                    FontSize = LocaleHelper.IsSpanish ? 45 : 50
                },
                new ()
                {
                    ImageUrl = "onboarding_3.png",
                    Title = new LocalizedString(() => _loc["Onb3_Title"]),
                    SubTitle = new LocalizedString(() => _loc["Onb3_SubTitle"]),
                    Text = new LocalizedString(() => _loc["Onb3_Text"]),
                    FontSize = LocaleHelper.IsSpanish ? 40 : 45
                },
                new ()
                {
                    ImageUrl = "checkout.png",
                    Title = new LocalizedString(() => _loc["Onb4_Title"]),
                    Text = new LocalizedString(() => _loc["Onb4_Text"]),
                    FontSize = LocaleHelper.IsSpanish ? 40 : 45
                }
            }.AsEnumerable());
        }
    }

    /// <summary>
    /// Describes one onboarding page: an image file name, localized title, subtitle and text, and a
    /// font size.
    /// </summary>
    public class Step
	{
        public string ImageUrl { get; set; }
        public LocalizedString Title { get; set; }
        /// <summary>
        /// Defaults to an empty localized string, so steps without a subtitle (all but the third)
        /// bind to empty text rather than null.
        /// </summary>
        public LocalizedString SubTitle { get; set; } = new LocalizedString(() => string.Empty);
        public LocalizedString Text { get; set; }
        public double FontSize { get; set; }
	}
}
