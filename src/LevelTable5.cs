/// <summary>
/// Level layouts read by MakeCube.CopyLevelBuffer5, which nothing calls: rows split by
/// '-', ended by 'z'; 'x' or 's' is an empty cell, any other character a tile space.
/// </summary>
public class LevelTable5 {
	public static string[] TabDef0 = new string[] {
		"xxxx-x..x-xxxxz",
	};
}
