/*
 * Page code-behind that builds its markup-defined content on construction and writes a log entry
 * when the garbage collector finalizes an instance.
 */
using TordeVo.Controls;

namespace TordeVo.Views.User
{
    public partial class UserAccountPage : AppContentPage
    {
        public UserAccountPage()
        {
            InitializeComponent();
        }

	    #region Destructor

        /// <summary>
        /// Runs only at finalization, so each log entry marks a collected page instance.
        /// </summary>
        ~UserAccountPage()
        {
            AppConfig.AppUtils.LogDestructor(nameof(UserAccountPage), "/Users/devuser/source/App/TordeVo/Views/User/UserAccountPage.xaml.cs");
        }

        #endregion
    }
}
