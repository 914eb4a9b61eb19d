public static class ToStringExtension
{
    /// <summary>
    /// The number's text followed by a comma, the unit that ProcGameState's text form is built of.
    /// </summary>
    public static string ToStringLookup(int value)
    {
        return value.ToString() + ",";
    }
}
