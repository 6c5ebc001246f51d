/// <summary>
/// Holds fixed XP constants and turns score into XP as score/100 rounded, e.g. 1234→12.
/// </summary>
public class UtilityRPG
{
	public const int XPforGold = 500;
	public const int XPforSilver = 200;
	public const int XPforBronze = 100;

    public static int ScoreToXP(int score)
    {
        return (int)(1F / 100 * score + 0.5F);
    }
}
