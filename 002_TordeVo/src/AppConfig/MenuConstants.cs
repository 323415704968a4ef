/*
 * Gives the profile menu's bank account and quiz entries their page routes.
 */
using TordeVo.AppBuilders;

namespace TordeVo.AppConfig;

public static class MenuConstants
{
    public static class Profile
    {
        public const string BankAccount = Routes.UserGoalkeeperBankAccountPage;
        public const string Quiz = Routes.UserGoalkeeperQuizPage;
    }
}
