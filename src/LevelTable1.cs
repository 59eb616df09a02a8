/// <summary>
/// Level layouts of theme 1, one string a level, read by MakeCube.CopyLevelBuffer1: rows split by
/// '-', ended by 'z'; 'x' or 's' is an empty cell, any other character a tile space.
/// </summary>
public class LevelTable1 {
	public static string[] TabDef0 = new string[] {
		// level 1: 24 tiles
		"xxxxxxxx-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"xxxxxxxxz",
		// level 2: 36 tiles
		"xxxxxxxx-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"xxxxxxxxz",
		// level 3: 48 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 4: 56 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 5: 60 tiles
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
		// level 6: 70 tiles
		"xxxxxxxxxxxx-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"xxxxxxxxxxxxz",
		// level 7: 80 tiles
		"xxxxxxxxxxxx-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"x..........x-" +
		"xxxxxxxxxxxxz",
		// level 8: 90 tiles
		"xxxxxxxxxxxx-" +
		"x..........x-" +
		"x..........x-" +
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
