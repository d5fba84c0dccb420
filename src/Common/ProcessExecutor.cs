/// <summary>
/// Runs a ProcessRunner and waits for it.
/// </summary>
internal static partial class ProcessExecutor
{
    internal static void Run(ProcessRunner runner)
    {
        runner.RunWithTimeout();
    }
}
