using System.Linq;
using Xunit;

// the in-process tests share the engine stand-in's and the game's static state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void StartSceneEndsInMenuWithDbVersionAndInstallationDate()
	{
		PlayerRun player = new PlayerRun();
		string output = player.Run("frames 200\nshow");
		Assert.Contains("scene loaded: Menu", output);
		Assert.Contains("\"Play\"", output);
		string prefs = player.PlayerPrefs;
		Assert.Matches("(?m)^g0\ti\t1$", prefs);
		Assert.Matches("(?m)^lg7\ts\t\\d{4}-", prefs);
		// A second start loads the menu again.
		Assert.Contains("scene loaded: Menu", player.Run("frames 50"));
		// The version and installation date must stay as the first start wrote them.
		string[] kept = prefs.Split('\n').Where(l => l.StartsWith("g0\t") || l.StartsWith("lg7\t")).ToArray();
		Assert.Equal(kept, player.PlayerPrefs.Split('\n').Where(l => l.StartsWith("g0\t") || l.StartsWith("lg7\t")).ToArray());
	}
}
