/// <summary>
/// Reads the standard output of a ProcessRunner that has run.
/// </summary>
internal static partial class ProcessOutputReader
{
    internal static string GetOutput(ProcessRunner runner)
    {
        return runner.Output;
    }

    internal static string ReadOutput(ProcessRunner runner)
    {
        return runner.Output;
    }

    internal static string dcw(ProcessRunner runner)
    {
        return runner.Output;
    }
}
