/*
 * On activation, hides the game panel and requests a video ad (ggType 1 or 2) or an interstitial
 * (ggType 3), both with code 1.
 */
using UnityEngine;

public class FailPanel : MonoBehaviour
{
    public GameObject gamePanel;
    private void OnEnable()
    {
        //关闭地图上按钮
        gamePanel.SetActive(false);
        if (Manager._instance.ggType == 1 || Manager._instance.ggType == 2)
        {
            Manager._instance.videoAd(1);
        }
        if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(1);
        }
    }
}
