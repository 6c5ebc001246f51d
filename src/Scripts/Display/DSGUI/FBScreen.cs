using UnityEngine;

public class FBScreen 
{
    private static bool resizable = false;
	
	public static bool FullScreen {
        get { return Screen.fullScreen; }
        set { Screen.fullScreen = value; }
    }
	
	public static bool Resizable {
        get { return resizable; }
    }

    public static int Width {
        get { return Screen.width; }
    }

    public static int Height {
        get { return Screen.height; }
    }

    public static void SetResolution(int width,int height, bool fullscreen, int preferredRefreshRate = 0) {
        Screen.SetResolution(width, height, fullscreen, preferredRefreshRate);
    }

    /// <summary>
    /// Keeps the current height and derives the width from the ratio. Multiplying before dividing
    /// keeps integer precision. For example, height 720 at 16:9 gives 720 * 16 / 9 = 1280.
    /// </summary>
    public static void SetAspectRatio(int width,int height) {
        int newWidth = Screen.height * width / height;
        Screen.SetResolution(newWidth, Screen.height, Screen.fullScreen);
    }
}
