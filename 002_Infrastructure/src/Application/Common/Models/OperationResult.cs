namespace Application.Common.Models
{
    /// <summary>
    /// The outcome of a command: an HTTP-style status code, a message for the user and the data.
    /// </summary>
    public class OperationResult<T>
    {
        public bool Succeeded { get; init; }
        public int StatusCode { get; init; }
        public string Message { get; init; }
        public T Data { get; init; }

        public static OperationResult<T> Success(T data, string message, int statusCode = 200) =>
            new() { Succeeded = true, StatusCode = statusCode, Message = message, Data = data };

        public static OperationResult<T> Fail(int statusCode, string message) =>
            new() { Succeeded = false, StatusCode = statusCode, Message = message };
    }
}
