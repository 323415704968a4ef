/*
 * Runs a goalkeeper quiz one question at a time and reports whether every answer was right. The
 * constructor wires the questions loader and the commands, and Initialize starts the load; when
 * questions arrive, OnFinishLoad fills Questions and enables Save. Each Save records the chosen
 * answer's index for the current question and moves forward. On the last question it grades all
 * recorded answers, sends pass or fail to the API, shows the result popup, and updates the stored
 * user settings. Leaving the page after the first question asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Helpers;
using TordeVo.Interfaces;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Views.Convocation;
using TordeVo.Views.Help;
using Mopups.Services;
using Prism.Navigation;

using static TordeVo.AppConfig.AppUtils;
using static TordeVo.AppConfig.PrisaviaSettings;

namespace TordeVo.ViewModels.User
{
    public partial class UserGoalkeeperQuizPageViewModel : ViewModelBase, ICanGoBack
    {
        private readonly IApiServices _apiServices;

        [ObservableProperty]
        private string _buttonNextText;

        [ObservableProperty]
        private AppObservableCollection<QuizQuestion> _questions;

        [ObservableProperty]
        private string _selectedAnswer;

        [ObservableProperty]
        private int _currentQuestionIndex;

        /// <summary>
        /// Handle of the snackbar shown when Save is pressed with no answer. It is disposed
        /// whenever SelectedAnswer changes, so the message closes once the user picks an answer.
        /// </summary>
        [ObservableProperty]
        private IDisposable _noAnswerSelectedToast;

        [ObservableProperty]
        private DataLoader<CacheItem<IEnumerable<QuizQuestion>>> _questionsDataLoader;

        /// <summary>
        /// Maps each answered question to the index of the chosen text in its Answers list. On the
        /// final step these indexes are compared with CorrectAnswerIndex.
        /// </summary>
        private readonly Dictionary<QuizQuestion, int> _userAnswers = new();

        public IAsyncRelayCommand GoToFaqCommand { get; private set; }
        public IAsyncRelayCommand SaveCommand { get; private set; }

        public UserGoalkeeperQuizPageViewModel(INavigationService navigationService, IApiServices apiServices) : base(navigationService)
        {
            _apiServices = apiServices;
            ButtonNextText = "Próxima";
            Questions = new AppObservableCollection<QuizQuestion>();
            QuestionsDataLoader = new DataLoader<CacheItem<IEnumerable<QuizQuestion>>>(true);
            // The handler registered here touches SaveCommand only when SelectedAnswer later
            // changes, and the command is created just below.
            QuestionDataLoaderExecute();

            GoToFaqCommand = new AsyncRelayCommand(GoToFaq);
            // Save is enabled only while CanExecute is true. QuestionDataLoaderExecute sets it to
            // false, and OnFinishLoad sets it back to true once questions load.
            SaveCommand = new AsyncRelayCommand(Save, () => CanExecute);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // Starts the load; its result is handled by the OnFinishLoad callback set in
            // QuestionDataLoaderExecute.
            QuestionsDataLoader.Load();
        }

        private Task GoToFaq() => NavigationService.NavigateExAsync(nameof(FaqPage), (nameof(FaqPage.Goalkeeper), true));

        /// <summary>
        /// This is async void because it is handed to ShowSuccess as a callback, so its exceptions
        /// are caught and tracked here.
        /// </summary>
        private async void SuccessCallback()
        {
            try
            {
                await NavigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                AnalyticsService.Instance.TrackException(e);
            }
        }

        private async Task Save()
        {
            // Without an answer the question does not advance; only the snackbar is shown.
            if (!SelectedAnswer.HasValue())
            {
                NoAnswerSelectedToast = AppDialogService.ShowSnackBar("Selecione uma resposta tocando sobre ela.");
                return;
            }

            // All remaining work runs inside the scope returned by Execute.Block, which is
            // disposed on every return path.
            using (Execute.Block(this))
            {
                var currentQuestion = Questions[CurrentQuestionIndex];
                var answerIndex = currentQuestion.Answers.IndexOf(SelectedAnswer);

                // The last question grades and submits; earlier questions only record the answer
                // and advance.
                if (CurrentQuestionIndex == Questions.Count - 1)
                {
                    // TryAdd keeps the first recorded answer when Save is pressed again on the
                    // last question, for example after a failed API call that left the index
                    // unchanged.
                    _userAnswers.TryAdd(currentQuestion, answerIndex);

                    // Example: with correct indexes 0, 2, 1 and chosen indexes 0, 1, 1, only the
                    // second question is wrong, so wrongCount is 1.
                    var wrongAnswers = _userAnswers.Where(x => x.Key.CorrectAnswerIndex != x.Value).ToList();
                    var wrongCount = wrongAnswers.Count;

                    var cs = new ConvocationSuccessView();
                    await MopupService.Instance.PushAsync(cs);
                    cs.Initialize();
                    cs.ShowWaiting();

                    // The quiz counts as passed only when wrongCount is zero.
                    var r = await _apiServices.UpdateQuizStatusAsync(wrongCount == 0);
                    if (r.Success)
                    {
                        if (wrongCount > 0)
                        {
                            AnalyticsService.Firebase?.LogAction("goleiro_finalizou_quiz", ("quiz_aprovado", false), ("quiz_respostas_erradas", wrongCount));
                            
                            foreach (var q in wrongAnswers)
                                AnalyticsService.Firebase?.LogEvent("prisavia_app_quiz_resposta_errada", $"pergunta_id_{q.Key.Id}", q.Key.Answers[q.Value].Truncate(100));

                            // The count is read before it is incremented below, so the third
                            // failure (count 2) is the first whose message mentions the 5 minutes.
                            var triesText = PrisaviaSettings.User.QuizTryCount >= 2 ? " em 5 minutos" : "";
                            var wrongText = wrongCount == 1 ? "questão, tá quase!" : "questões.";
                            await AppDialogService.ShowErrorAsync($"Você errou {wrongCount} {wrongText}\nLeia as Dúvidas Frequentes e tente novamente{triesText}!", "Não foi desta vez!");
                            PrisaviaSettings.User.QuizLastTryDate = DateTime.Now;
                            PrisaviaSettings.User.QuizTryCount++;

                            // A failure to remove the popup is ignored so that navigation back
                            // still happens.
                            try
                            {
                                await MopupService.Instance.RemovePageAsync(cs);
                            }
                            catch (Exception)
                            {
                                // ignored
                            }

                            await NavigationService.GoBackAsync();
                            return;
                        }

                        AnalyticsService.Firebase?.LogAction("goleiro_finalizou_quiz", ("quiz_aprovado", true), ("quiz_tentativas", PrisaviaSettings.User.QuizTryCount));

                        PrisaviaSettings.User.Current.Goalkeeper.QuizzApproved = true;
                        PrisaviaSettings.User.SaveUserData();
                        // Called after the approval is saved and before GoalkeeperItems is read.
                        AccountDetails.CheckPending();

                        var goalkeeperDetails = AccountDetails.GoalkeeperItems[AccountDetails.RegionDistance];
                        var sucessText = "Parabéns, você acertou todas questões";
                        string falta = null, taquase = null;

                        // Both branches set Availability to Available. They differ only in the
                        // message and in the extra strings passed to the success view.
                        if (goalkeeperDetails.IsComplete)
                        {
                            sucessText += " e habilitou sua conta para receber as convocações dentro da sua área de atuação!";
                            PrisaviaSettings.User.Current.Goalkeeper.Availability = GoalkeeperModelAvailability.Available;
                        }
                        else
                        {
                            sucessText += ", agora cadastre sua área de atuação para ser habilitado a receber convocações.";
                            PrisaviaSettings.User.Current.Goalkeeper.Availability = GoalkeeperModelAvailability.Available;
                            falta = "Falta";
                            taquase = "pouco!";
                        }

                        PrisaviaSettings.User.SaveUserData();
                        cs.SetSuccessText(sucessText, falta, taquase);
                        await cs.ShowSuccess(SuccessCallback);
                    }
                    else
                    {
                        // On API failure the index and recorded answers stay as they are, so
                        // pressing Save again resubmits.
                        await MopupService.Instance.RemovePageAsync(cs);
                        AnalyticsService.Instance.TrackException(r.Exception);
                        await AppDialogService.ShowAlertAsync("Não foi possível analisar suas respostas, verifique se está conectado na internet e tente novamente!");
                    }

                    return;
                }

                // Add is used here because the index advances right after, so each earlier
                // question is recorded once.
                _userAnswers.Add(currentQuestion, answerIndex);
                CurrentQuestionIndex += 1;
                // Clearing the answer fires the SelectedAnswer handler, which closes the snackbar
                // and re-evaluates SaveCommand.
                SelectedAnswer = null;
                // Example: with 5 questions, answering index 3 moves to index 4, which equals
                // Count - 1, so the button changes to "Finalizar".
                if (CurrentQuestionIndex == Questions.Count - 1)
                {
                    ButtonNextText = "Finalizar";
                }
            }
        }

        public async Task<bool> CanGoBack()
        {
            // On the first question the page leaves without asking; otherwise it leaves only if
            // the user answers Yes.
            return CurrentQuestionIndex <= 0 || (await AppDialogService.ConfirmAsync("Deseja sair do questionário?")).Result == PopupResult.Yes;
        }

        private void QuestionDataLoaderExecute()
        {
            ExecuteOnPropertyChanged(nameof(SelectedAnswer), () =>
            {
                NoAnswerSelectedToast?.Dispose();
                SaveCommand.NotifyCanExecuteChanged();
            });

            ListenToPropertyChanges = true;

            QuestionsDataLoader.LoadAction = GetQuestions;

            QuestionsDataLoader.OnFinishLoad = (dataLoader) =>
            {
                // A failed load returns early, so CanExecute stays false and Save stays disabled.
                if (!dataLoader.Data.Success)
                    return;
                
                // An empty question set switches the loader to its Empty layout state and also
                // leaves Save disabled.
                if (!dataLoader.Data.Result.Any())
                {
                    dataLoader.SetState(CommunityToolkit.Maui.Converters.LayoutState.Empty);
                    return;
                }

                Questions.AddRange(dataLoader.Data.Result);
                OnPropertyChanged(nameof(Questions));

                // After short delays CurrentQuestionIndex is set to 1 and then back to 0, so index
                // change notifications fire while the questions are present.
                RunOnMainThreadIfNeeded(async () =>
                {
                    OnPropertyChanged(nameof(Questions));
                    await Task.Delay(2);
                    CurrentQuestionIndex = 1;
                    await Task.Delay(4);
                    CurrentQuestionIndex = 0;
                });

                CanExecute = true;
                AnalyticsService.Firebase?.LogAction("goleiro_iniciou_quiz");
            };

            // Save stays disabled until OnFinishLoad receives a non-empty result.
            CanExecute = false;
        }

        private async Task<CacheItem<IEnumerable<QuizQuestion>>> GetQuestions()
        {
            try
            {
                // Questions are cached under the "quiz_questions" key for one hour.
                return await ContentService.Instance.GetQuizQuestionsWithCacheAsync("quiz_questions", TimeSpan.FromHours(1));
            }
            catch (Exception ex)
            {
                AnalyticsService.Instance.TrackException(ex);
            }

            // When loading throws, an empty question set is returned instead of propagating the
            // exception to the loader.
            return CacheItem<IEnumerable<QuizQuestion>>.Create(Array.Empty<QuizQuestion>(), true);
        }
    }
}
