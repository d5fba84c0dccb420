/// <summary>
/// Runs a ProcessRunner, reading its standard output and standard error as they come.
/// </summary>
internal static partial class BlockWriter
{
    internal static void ddc(ProcessRunner runner)
    {
        runner.RunCapturingOutput();
    }
}
