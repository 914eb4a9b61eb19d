/// <summary>
/// One sausage unpacked from its int. Half a is the left or top cell at (x, y), half b the other.
/// "back" is the side now facing down and "front" the side facing up; each counts how often that
/// side was cooked.
/// </summary>
public class ProcSausageDat
{
    public int x;
    public int y;
    public int cookeda_back;
    public int cookeda_front;
    public int cookedb_back;
    public int cookedb_front;

    public ProcSausageDat()
    {
    }

    /// <summary>
    /// Reverses ToInt: the low sixteen bits are the four counters, four bits each, and the rest is
    /// the cell index.
    /// </summary>
    public ProcSausageDat(int packed, ProcGameState gs)
    {
        this.cookedb_front = packed & 15;
        packed >>= 4;
        this.cookedb_back = packed & 15;
        packed >>= 4;
        this.cookeda_front = packed & 15;
        packed >>= 4;
        this.cookeda_back = packed & 15;
        packed >>= 4;
        this.x = packed % gs.width;
        this.y = packed / gs.width;
    }

    /// <summary>
    /// Packs the cell index x + y * width above four 4-bit counters, so sorting the packed ints
    /// orders sausages by position first.
    /// </summary>
    public int ToInt(ProcGameState gs)
    {
        int packed = this.x + this.y * gs.width;
        packed = (packed << 4) | this.cookeda_back;
        packed = (packed << 4) | this.cookeda_front;
        packed = (packed << 4) | this.cookedb_back;
        packed = (packed << 4) | this.cookedb_front;
        return packed;
    }
}
