/*
 * A quiz question, its answer options and the index of the correct one.
 */
namespace TordeVo.ViewModels.User
{
    public class QuizQuestion
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public string[] Answers { get; set; }
        public int CorrectAnswerIndex { get; set; }
    }
}
