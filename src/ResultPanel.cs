/*
 * Shows the end-of-round result. On activation it hides the game panel and requests an ad, then
 * offers one still-locked skin as a free reward when ggType is 2 or 3. Skin state is SDKManager's
 * string, in which 'j' marks an unlocked slot; the first other character picks the head prefab,
 * and its index goes to skinLockNum for the unlock callback.
 */
using UnityEngine;

public class ResultPanel : MonoBehaviour
{
    /// <summary>
    /// 免费领取一个头像的容器
    /// </summary>
    public GameObject showTheContainer;
    //头像父物体
    public Transform headParent;
    public GameObject gamePanel;
    //result
    public GameObject jlPanel;//jiangLi
    private void OnEnable()
    {
        print(transform.name);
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
    // Start is called before the first frame update
    void Start()
    {
        // For a ggType other than 2 or 3, both reward views are hidden; ShowSkinLock repeats this
        // in its else branch.
        if (Manager._instance.ggType != 2 && Manager._instance.ggType != 3)
        {
            jlPanel.SetActive(false);
            showTheContainer.SetActive(false);
        }
        ShowSkinLock();
    }
    /// <summary>
    /// Returns true for an empty string too, since the loop never runs.
    /// </summary>
    public bool IsAllJ(string str)
    {
        for (int i = 0; i < str.Length; i++)
        {
            if(str[i]!='j')
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 皮肤解锁
    /// </summary>
    void ShowSkinLock()
    {
        if (Manager._instance.ggType == 2 || Manager._instance.ggType == 3)
        {
            //如果没有全解锁
            if (!IsAllJ(SDKManager._instance.skinUnLockStr))
            {
                print("成功！！！");
                for (int i = 0; i < SDKManager._instance.skinUnLockStr.Length; i++)
                {
                    if (SDKManager._instance.skinUnLockStr[i] != 'j')
                    {
                        print(i);
                        // Slot index i loads head_(i+1); with the default string, index 0 is 'j',
                        // so index 1 gives head_2 and skinLockNum 1.
                        GameObject go = Resources.Load("head/head_" + (i + 1)) as GameObject;
                        GameObject go1 = Instantiate(go);
                        if (headParent != null && headParent.childCount > 0)
                        {
                            Transform t = headParent.GetChild(0);
                            // Destroy takes effect at the end of the frame, so the old head
                            // briefly coexists with the new one.
                            Destroy(t.gameObject);
                        }
                        go1.layer = 8;
                        go1.transform.SetParent(headParent);
                        go1.transform.localPosition = Vector3.zero;
                        go1.transform.localEulerAngles = Vector3.zero;
                        showTheContainer.SetActive(true);
                        SDKManager._instance.skinLockNum = i;
                        // Only the first locked slot is offered.
                        break;
                    }
                }
            }
            else
            {
                showTheContainer.SetActive(false);
                jlPanel.SetActive(false);
            }
        }
        else
        {
            showTheContainer.SetActive(false);
            jlPanel.SetActive(false);
        }
    }
    /// <summary>
    /// 免费领取皮肤（原没有点击过）
    /// </summary>
    public void OnFreeGetSkin()
    {
        // Code 4 goes to the ad call; the unlock itself is applied in SDKManager.unLockSkinCall
        // using the skinLockNum recorded above.
        if (Manager._instance.ggType == 2)
        {
            Manager._instance.videoAd(4);
        }
        else if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(4);
        }
    }
}
