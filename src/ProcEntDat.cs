/// <summary>
/// What GetEntAt finds on a cell: a sausage's left or top cell, its orientation and its index in
/// hsausages or vsausages; index -1 is the player and its fork.
/// </summary>
public class ProcEntDat
{
    public int x;
    public int y;
    public bool horizontal;
    public int index;
}
