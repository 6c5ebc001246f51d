// values of GUIMySettings.Quality
public static class GameQualityType
{
	public const int LOW = 0;
}
