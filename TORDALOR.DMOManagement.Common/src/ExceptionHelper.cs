#pragma warning disable CS1591

using System.Text;


namespace TORDALOR.DMOManagement.Common;

public static class ExceptionHelper
{
    /// <summary>
    /// Formats the exception and any inner exceptions into a string.
    /// This method is robust against failures and will return a string even if it fails to format the exception.
    /// </summary>
    /// <param name="ex"></param>
    /// <returns>Returns the formatted string.</returns>
    public static string FormatException(Exception ex)
    {
        try
        {
            StringBuilder buffer = new StringBuilder();
            FormatException(buffer, ex, 0);
            return buffer.ToString();
        }
        catch
        {
            return "Failed to format exception";
        }
    }

    private static void FormatException(StringBuilder buffer, Exception ex, int indentLevel)
    {
        string indent = new string(' ', indentLevel * 4);
        buffer.AppendLine($"{indent}EXCEPTION:{ex.Message}");
        if (ex.StackTrace is not null)
        {
            buffer.AppendLine($"{indent}STACK:{ex.GetType()}");
            using (StringReader reader = new StringReader(ex.StackTrace))
            {
                while (true)
                {
                    if (reader.ReadLine() is { } line)
                    {
                        buffer.AppendLine($"{indent}{line}");
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            buffer.AppendLine($"{indent}NO STACK TRACE");
        }
        if (ex is AggregateException aggregateException)
        {
            foreach (Exception innerEx in aggregateException.InnerExceptions)
            {
                buffer.AppendLine($"{indent}AggregateINNEREXCEPTION({indentLevel}):");
                FormatException(buffer, innerEx, indentLevel + 1);
            }
        }
        else if (ex.InnerException is not null)
        {
            buffer.AppendLine($"{indent}INNEREXCEPTION({indentLevel}):");
            FormatException(buffer, ex.InnerException, indentLevel + 1);
        }
    }

    /// <summary>
    /// Callback to get backtrace.
    /// If LoggerConfiguration is added to the HostApplicationBuilder, this callback is registered.
    /// </summary>
    public static Func<string> GetBacktrace { get; set; }
}
