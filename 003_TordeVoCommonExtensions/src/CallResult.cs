namespace TordeVo.Common;

/// <summary>
/// Outcome of a call: success, or failure with a message and the exception, if any.
/// </summary>
public class CallResult
{
    public bool IsSuccess { get; private set; }
    public string? Message { get; private set; }
    public Exception? Exception { get; private set; }

    public void SetSuccess()
    {
        IsSuccess = true;
        Message = null;
        Exception = null;
    }

    public void SetError(string message, Exception? exception = null)
    {
        IsSuccess = false;
        Message = message;
        Exception = exception;
    }
}

/// <summary>
/// A call's outcome with its result; the result given to the constructor is kept as the value
/// before any SetResult.
/// </summary>
public class CallResult<T> : CallResult
{
    public T Result { get; private set; }

    public CallResult(T result) => Result = result;

    public void SetResult(T result)
    {
        Result = result;
        SetSuccess();
    }
}

/// <summary>
/// A call's outcome with its result and a second value the caller reads beside it.
/// </summary>
public class CallResult<T, TExtra> : CallResult<T>
{
    public TExtra ExtraData { get; set; }

    public CallResult(T result) : base(result)
    {
    }
}
