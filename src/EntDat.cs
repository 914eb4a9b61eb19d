using System.Collections.Generic;

/// <summary>
/// One entity line of a level or save: type, position, and any further fields kept as they are.
/// </summary>
public class EntDat
{
    public string type;
    public Coord pos;
    public List<string> fields = new List<string>();
}
