/*
 * Starts a stopwatch on construction and traces the elapsed milliseconds on dispose, labelled with
 * the given name or else the calling member's name.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace WinSpeakWinApp;

/// <summary>
/// Traces how long the using block took.
/// </summary>
public class MeasureTime : IDisposable
{
    private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
    private readonly string _name;

    public MeasureTime(string name = null, [CallerMemberName] string methodName = null)
    {
        _name = name ?? methodName;
    }

    public void Dispose()
    {
        WinUtils.Trace($"{_name} took {_stopwatch.ElapsedMilliseconds} ms", this);
    }
}
