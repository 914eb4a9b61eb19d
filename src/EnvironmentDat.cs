/// <summary>
/// An environment's data; only its name is read.
/// </summary>
[System.Serializable]
public class EnvironmentDat {
	public string name;
}
