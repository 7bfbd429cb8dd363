using System.Text;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker;

public class ResultMessage : IResultMessage
{
    /// <summary>
    /// A result counts as success only when there is no error text and the code is still 0. Text added
    /// without a code, or a code set without text, counts as failure.
    /// </summary>
    public bool Result => string.IsNullOrEmpty(ErrorMessages) && ErrorCode == 0;
    public string ErrorMessages => _stringBuilder.ToString();
    private readonly StringBuilder _stringBuilder = new();
    
    /// <summary>
    /// Each error goes on its own line.
    /// </summary>
    public void AddError(string error)
    {
        _stringBuilder.AppendLine(error);
    }

    public int ErrorCode { get; private set; }

    public void SetErrorCode(int code)
    {
        ErrorCode = code;
    }
}
