/*
 * Menu panel actions: showing an interstitial ad or quitting the application.
 */
using UnityEngine;

public class ExitGamePanel : MenuPanel
{

    public void MoreGames()
    {
        AdsManager.ShowInterstetial(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
