/// <summary>
/// A whole-numbered cell position in the world grid.
/// </summary>
[System.Serializable]
public struct Coord
{
    public int x;
    public int y;
    public int z;

    public Coord(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
