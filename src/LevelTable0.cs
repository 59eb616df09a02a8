/// <summary>
/// Level layouts of theme 0, one string a level, read by MakeCube.CopyLevelBuffer0: rows split by
/// '-', ended by 'z'; 'x' or 's' is an empty cell, any other character a tile space.
/// </summary>
public class LevelTable0 {
	public static string[] TabDef0 = new string[] {
		// level 1: 16 tiles
		"xxxxxx-" +
		"x....x-" +
		"x....x-" +
		"x....x-" +
		"x....x-" +
		"xxxxxxz",
		// level 2: 24 tiles
		"xxxxxxxx-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"xxxxxxxxz",
		// level 3: 30 tiles
		"xxxxxxxx-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"xxxxxxxxz",
		// level 4: 36 tiles
		"xxxxxxxx-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"xxxxxxxxz",
		// level 5: 44 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x...ss...x-" +
		"x...ss...x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 6: 56 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 7: 60 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x...ss...x-" +
		"x...ss...x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 8: 70 tiles
		"xxxxxxxxxxxx-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"xxxxxxxxxxxxz",
	};
}
