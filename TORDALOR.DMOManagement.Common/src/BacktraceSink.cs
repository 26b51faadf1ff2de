/*
 * Keeps the most recent Serilog events in a fixed-size ring buffer and turns them into text on
 * demand. Emit only stores each event. GetBacktrace formats the buffered events oldest first
 * through the given formatter and puts an extra line break between them.
 */
using System.IO;

using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;


namespace TORDALOR.DMOManagement.Common;

public class BacktraceSink : ILogEventSink
{
    private readonly ITextFormatter _TextFormatter;
    private readonly RingBuffer<LogEvent> _RingBuffer;

    public BacktraceSink(ITextFormatter textFormatter, uint maxBacktraceDepth)
    {
        _TextFormatter = textFormatter;
        _RingBuffer = new RingBuffer<LogEvent>(maxBacktraceDepth);
    }

    void ILogEventSink.Emit(LogEvent logEvent)
    {
        _RingBuffer.Add(logEvent);
    }

    public string GetBacktrace()
    {
        StringWriter stringWriter = new StringWriter();
        bool first = true;
        foreach (LogEvent? logEvent in _RingBuffer.GetItems())
        {
            // Slots that have not been written yet stay null until the buffer wraps, so a partly
            // filled buffer yields only real events.
            if (logEvent is not null)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    stringWriter.WriteLine();
                }
                _TextFormatter.Format(logEvent, stringWriter);
            }
        }
        return stringWriter.ToString();
    }
}
