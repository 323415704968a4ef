/*
 * Holds an API error body: a message, exception type, message and stack trace, and a ModelState
 * map from keys to string arrays.
 */
namespace TordeVo.Services.Api
{
    public class ModelValidationResult
    {
        public string? Message { get; set; }
        public string? ExceptionMessage { get; set; }
        public string? ExceptionType { get; set; }
        public string? StackTrace { get; set; }
        public Dictionary<string, string[]>? ModelState { get; set; }
    }
}
