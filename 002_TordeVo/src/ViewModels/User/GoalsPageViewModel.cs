/*
 * Drives the goals screen: the commands route to handlers that open the add-goal page for a new or
 * existing goal, or delete a goal after the user confirms. GetData and OnChanged both go through
 * ValidatePhotoAccess, which refreshes and then chooses between an onboarding state with a single
 * missing-item entry when there are no goals, and the normal list state otherwise. Deleting
 * touches the shared ViewModelProfileData.Goals collection only after Goals_Delete reports
 * success, then recomputes the rating and refreshes again.
 */
using CommunityToolkit.Mvvm.Input;
using Goleiro.Agenda;
using TordeVo.ViewModels;
using TordeVo.Models;
using TordeVo.Views.User;
using Plugin.StoreReview;
using Plugin.StoreReview.Abstractions;
namespace TordeVo.ViewModels.User
{
    public class GoalsPageViewModel : ViewModelBase
    {
        public GoalsPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            AddGoalCommand = new AsyncCommand(AddGoal);
            // The command parameter is cast to Goal, so any other parameter type throws; GoalsPage
            // binds it to the tapped row's goal.
            EditGoalCommand = new AsyncCommand((parameter) => EditGoal((Goal)parameter));
            DeleteGoalCommand = new AsyncCommand((parameter) => DeleteGoal((Goal)parameter));
            OnChangedCommand = new AsyncCommand(OnChanged);
        }

        public IAsyncCommand AddGoalCommand { get; }
        public IAsyncCommand EditGoalCommand { get; }
        public IAsyncCommand DeleteGoalCommand { get; }
        public IAsyncCommand OnChangedCommand { get; }

        bool _gettingData;

        public async Task GetData() {
            await ValidatePhotoAccess();
        }

        /// <summary>
        /// While one call is still running, further calls return at once instead of waiting or
        /// queuing.
        /// </summary>
        public async Task OnChanged()
        {
            if (_gettingData)
                return;
            _gettingData = true;

            await ValidatePhotoAccess();
             
            _gettingData = false;

        }

        public void SetProfileRating() {

            // Rating is the complement of MissingPercent, so 30 percent missing gives a rating of
            // 70.
            ViewModelProfileData.Rating = 100 - MissingPercent;
        }

       
        public async Task AddGoal() {

            AddClickCommand.TryExecute();
            await NavigationService.NavigateAsync($"{nameof(AddGoalPage)}");
        
        }

        public async Task EditGoal(Goal goal)
        {
            var navParams = new NavigationParameters();
            // Editing differs from adding only in passing the goal under the "model" key.
            navParams.Add("model", goal);
            EditClickCommand.TryExecute();
            await NavigationService.NavigateAsync($"{nameof(AddGoalPage)}", navParams);

        }

        public async Task DeleteGoal(Goal goal)
        {
         
            var confirmDelete = await Confirm("Delete Goal", $"Are you sure you want to delete goal:{goal.Title}?");

            // If the user cancels or Goals_Delete reports failure, the local list, rating and page
            // stay unchanged.
            if (confirmDelete == true) {

                var success = await ViewModelProfileData.Goals_Delete(userId: UserId, goal.GoalID);
                if (success.Successful == false)
                    return;
                ViewModelProfileData.Goals.Remove(goal);
                SetProfileRating();
                await Refresh();
             
            }
          

        }
        public override async Task Refresh() {
            // Calls that arrive while IsRefreshing is set return without doing anything.
            if (IsRefreshing)
                return;

            await Task.Delay(100);
            // A non-empty list resets the all-set message to its default before the update runs.
            if (ViewModelProfileData.Goals.Count > 0)
                AllSetPhotoMessage = DefaultAllSetMessage;
                        
            IsRefreshing = true;
            await UpdateAll();
            IsRefreshing = false;

        }

        public async Task ValidatePhotoAccess()
        {
            await Refresh();
            // An empty list switches to onboarding: the image URL is set, the all-set photo is
            // hidden, and MissingItems becomes one entry built from a null goal, so its title and
            // subtitle are null and tapping it runs AddGoalCommand.
            if (ViewModelProfileData.Goals.Count == 0)
            {
                NoGoalsOnStart = true;
                Onboarding = true;
                OnboardingUrl = "Onboarding/goals_medium.png";
                AllSetPhotoVisible = false;
                NavOnHold = false;
                var missingList = new List<MyMissingItem>();
                missingList.Add(GetGoalMissingItem(null));
                MissingItems = missingList;
                return;
            }
            // Clearing OnboardingUrl keeps GoalsPage.OnAppearing from showing onboarding on later
            // appearances.
            OnboardingUrl = null;
            Onboarding = false;
      
            NoGoalsOnStart = false;

        }


 
        /// <summary>
        /// Whatever goal is passed, the row's command opens the add page; the goal itself only
        /// rides along in UrlData.
        /// </summary>
        private MyMissingItem GetGoalMissingItem(Goal model)
        {
            var item = new MyMissingItem();
            item.UrlCommand = AddGoalCommand;
            item.Title = model?.Title;
            item.SubTitle = model?.SubTitle;
            item.Missing = true;
            item.Fixed = true;
            item.Empty = false;
            item.ShowArrows = true;
            item.UrlData = model;
            return item;
        }
    }
}
