/// <summary>
/// Holds an array of Tile entries as one serializable stack.
/// </summary>
[System.Serializable]
public class TileStack {
	public Tile[] stack;
}
