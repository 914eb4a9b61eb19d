/// <summary>
/// Holds the flag that is set while levels are being generated in bulk, so the puzzle code stays
/// quiet.
/// </summary>
public static class ProcLevelGenerator
{
    public static bool GENERATING;
}
