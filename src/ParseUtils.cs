public static class ParseUtils
{
    /// <summary>
    /// Reads an optional leading minus sign and then decimal digits, with no other checks.
    /// </summary>
    public static int IntParseFast(string value)
    {
        bool negative = value.Length > 0 && value[0] == '-';
        int result = 0;
        for (int i = negative ? 1 : 0; i < value.Length; i++)
        {
            result = 10 * result + (value[i] - '0');
        }
        return negative ? -result : result;
    }
}
