/// <summary>
/// Level layouts of theme 3, one string a level, read by MakeCube.CopyLevelBuffer3: rows split by
/// '-', ended by 'z'; 'x' or 's' is an empty cell, any other character a tile space.
/// </summary>
public class LevelTable3 {
	/// <summary>
	/// Entry i is level i + 1. The count noted above each level equals its '.' cells; for example,
	/// level 8 has 12 inner rows of 12 cells, giving 144, less 4 's' cells for 140. Every level is
	/// framed by a ring of 'x', every row of a level has the same width, and every count is even.
	/// This table holds ten levels where themes 0 to 2 hold eight. Editing a layout means updating
	/// its noted count by the same rule.
	/// </summary>
	public static string[] TabDef0 = new string[] {
		// level 1: 48 tiles
		"xxxxxxxxxx-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"x........x-" +
		"xxxxxxxxxxz",
		// level 2: 64 tiles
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
		// level 3: 80 tiles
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
		// level 4: 100 tiles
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
		// level 5: 108 tiles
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
		// level 6: 120 tiles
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
		"x............x-" +
		"xxxxxxxxxxxxxxz",
		// level 7: 132 tiles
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
		"x............x-" +
		"x............x-" +
		"xxxxxxxxxxxxxxz",
		// level 8: 140 tiles
		"xxxxxxxxxxxxxx-" +
		"x............x-" +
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
		"x............x-" +
		"xxxxxxxxxxxxxxz",
		// level 9: 144 tiles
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
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"xxxxxxxxxxxxxxz",
		// level 10: 156 tiles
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
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"x............x-" +
		"xxxxxxxxxxxxxxz",
	};
}
