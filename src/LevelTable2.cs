/// <summary>
/// Level layouts of theme 2, one string a level, read by MakeCube.CopyLevelBuffer2: rows split by
/// '-', ended by 'z'; 'x' or 's' is an empty cell, any other character a tile space.
/// </summary>
public class LevelTable2 {
	public static string[] TabDef0 = new string[] {
		// level 1: 36 tiles
		"xxxxxxxx-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"x......x-" +
		"xxxxxxxxz",
		// level 2: 48 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 3: 64 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 4: 80 tiles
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
		// level 5: 90 tiles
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
		// level 6: 100 tiles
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
		"x..........x-" +
		"xxxxxxxxxxxxz",
		// level 7: 108 tiles
		"xxxxxxxxxxxxxx-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"xxxxxxxxxxxxxxz",
		// level 8: 116 tiles
		"xxxxxxxxxxxxxx-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x.....ss.....x-" +
		"x.....ss.....x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"xxxxxxxxxxxxxxz",
	};
}
