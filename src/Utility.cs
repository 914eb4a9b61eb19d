public static class Utility {
	/// <summary>
	/// One of the options, picked at random.
	/// </summary>
	public static string Random(string[] options){
		return options[UnityEngine.Random.Range(0,options.Length)];
	}
}
