/*
 * Handles the back dialog: closing hides it, and returning requests an interstitial for ggType 2
 * or 3, then loads build scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnPanel : MonoBehaviour
{
    public void OnClose()
    {
        gameObject.SetActive(false);
    }
    //返回
    public void OnReturnMainPanel()
    {
        //回到开始场景
        if (Manager._instance.ggType == 2)
        {
            Manager._instance.InterstitialPlay(1);
        }
        if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(1);
        }
        SceneManager.LoadScene(0);
    }
}
