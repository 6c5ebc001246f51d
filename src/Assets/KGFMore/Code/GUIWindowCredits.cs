/*
 * Builds the credits screen once in the constructor. It adds a large headed box of credits text, a
 * thanks text block laid over the lower part of that box, and a "game by" label at its upper left.
 * It also adds a button that opens the game's webpage and a home button back to the main menu.
 * Most rects are derived from the background box or the shared back-button rect, so changing those
 * moves the layout with them.
 */
using UnityEngine;

public class GUIWindowCredits : GUIMyWindowBase
{
    public GUIWindowCredits(GUIBase parent) : base(parent)
    {
        // The background box sits 20 in from each side and runs from the ad clearance down to 57.5
        // above the bottom edge.
        Rect bgRect = new Rect(20, MyConst.AD_CLEARANCE_TOP, MyConst.SCREEN_WIDTH - 40, MyConst.SCREEN_HEIGHT - 47.5f - 10f - MyConst.AD_CLEARANCE_TOP);
        // The body uses Unity rich-text size tags. The trailing newlines add only blank rows, and
        // the lower part of the box is covered by the thanks text added next.
        AddElement(new GUIMyBoxWithHeading(bgRect,
                                            "Credits",
                                            "\n<size=22>music by</size>" +
                                            "\nAlex Norden" +
                                            "\n" +
                                            "\n<size=15>Chris Halden (halden-music.example)" +
                                            "\nCreative Commons:" +
                                            "\nReplay icon by Icomoon from Flaticon" +
                                            "\nTa Da sound recorded by Sam Brenner (SoundBible.com)" +
                                            "\nUnity Asset Store: Unity Technologies, VIS Games, Northwave, modeler3d, Pablo Reyes, PROTOFACTOR</size>" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "\n" +
                                            "",
                                            GUIMyBoxWithHeading.Size.BIG));

        Rect thanksRect = new Rect(bgRect);
        // Moving y keeps the height, so the block starts 55% down the box; for example, a 500-high
        // box puts its top 275 below the box top. Setting yMax then ends it at the top of the
        // shared back-button rect.
        thanksRect.y += thanksRect.height * 0.55f;
        thanksRect.yMax = MyConst.Rects.BACK_BUTTON.yMin;
        AddElement(new GUIMyText(thanksRect,
                                    "GREAT THANKS TO EVERYONE WHO HAS HELPED TO CREATE 'ALROTIA THE GAME' and 'MAD ALROTIAING':" +
                                    "\nPaul Martens, Oliver Kessel, Brian Lowe, Carl Steiner, Victor Hale, Julia Berger" +
                                    "\n      freesound.org: bikebell,Oskar,spoonfork,fishtunes,Eddy,rainfall,peterk,JWalker1990,jangle,kidsound," +
                                    "\nLight_Rider,mbello,Rock_Sage,sandyb,turtlesage,Simon Laval,splashy,zip9." +
                                    "\nwww.grungetextures.com" +
                                    "\nGerard Tallon, Nathan Westley, Easy Roads 3D",
                                    "v3_credits_small"));

        Rect gameByRect = new Rect(bgRect);
        // Raising xMin by 20 also shrinks the width by 20 before scaling; for example, a width of
        // 900 becomes 880 and then 264, and the height becomes 30% of the box.
        gameByRect.xMin += 20;
        gameByRect.width *= 0.3f;
        gameByRect.height *= 0.3f;
        AddElement(new GUIMyText(gameByRect, "<size=32>GAME BY</size>" + "\n" + "<size=50>Denis Syneren</size>", "v3_label_middle_left"));

        Rect webpageButtonRect = new Rect(MyConst.Rects.BACK_BUTTON);
        // The button is 2.25 times the back-button width and is centred horizontally.
        webpageButtonRect.width *= 2.25f;
        webpageButtonRect.x = (MyConst.SCREEN_WIDTH - webpageButtonRect.width) * 0.5f;
        // Setting yMax keeps yMin, and then setting yMin keeps that yMax. The button therefore
        // ends 10 above the back button's top and is BTN_HEIGHT - 10 high; for example, a
        // BTN_HEIGHT of 60 gives a button spanning 60 to 10 above that top.
        webpageButtonRect.yMax = webpageButtonRect.yMin - 10;
        webpageButtonRect.yMin -= MyConst.BTN_HEIGHT;
        AddElement(new GUIMyButton(webpageButtonRect, "Mad Snowboarding Webpage", () => Application.OpenURL("http://www.snowboard-game.example/index.php/mad-snowboarding"), true, "v3_btn_highlighted_small_text"));

        //------------------------------------------------------------------------------------------------------------------
        //back button
        Rect backButtonRect = new Rect(bgRect.xMin + 20, MyConst.SCREEN_HEIGHT - MyConst.BTN_SIZE_CIRCLE - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        AddElement(new GUIMyButton(backButtonRect, string.Empty, () => GUIMainMenu.Instance.SetNextWindow(GUIWindowType.MAIN), true, "v3_btn_home"));
    }

    /// <summary>
    /// Draws the texture at upLeft in its native pixel size and lays an invisible button over the
    /// same rect that opens URL, so the whole image is clickable.
    /// </summary>
    private void addSponsor(Texture2D sponsorTex, string URL, Vector2 upLeft)
    {
        Rect rect = new Rect(upLeft.x, upLeft.y, sponsorTex.width, sponsorTex.height);
        AddElement(new GUIMyIcon(rect, sponsorTex, 0f));
        AddElement(new GUIMyButton(rect, string.Empty, () => Application.OpenURL(URL), true, "v3_invisible"));
    }
}
