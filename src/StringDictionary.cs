using System.Collections.Generic;

/// <summary>
/// A dictionary keyed by string.
/// </summary>
public class StringDictionary<T> : Dictionary<string, T>
{
}
