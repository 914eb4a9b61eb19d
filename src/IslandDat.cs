/// <summary>
/// One level of the world: its file name, the name shown to the player, and where it sits.
/// </summary>
public class IslandDat
{
    public string name;
    public string displayname;
    public Coord offset;
}
