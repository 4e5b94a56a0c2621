/*
 * Holds shared game state as a static singleton and bridges to the Android activity. Every ad,
 * exit and ad-type request is a named Java method called on UnityPlayer.currentActivity. The ad
 * type comes back as a string through setGGtype, and the panels branch on the resulting ggType.
 * Awake must run before other scripts read _instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    public static Manager _instance;

    //游戏是否开始
    public bool isPlay;
    //敌人数量
    public int enemyNum;
    //广告类型    
    public int ggType;

    //主角
    public PlayerControler a;
    //主角控制脚本
    [HideInInspector]
    public PlayerControler playerCs;
    public AudioSource audioSource;

    //结算面板
    public Transform resultPanel;
    [HideInInspector]
    public Vector3[] enemyPosList = new Vector3[]{
        new Vector3(-7.11f,0,-3.55f),
        new Vector3(-7.11f,0,2.14f),
        new Vector3(8.4f,0,-3.17f),
        new Vector3(9.02f,0,2.55f),
        new Vector3(-1.7f,0,-6.37f),
        new Vector3(1.82f,0,-4.37f),
        new Vector3(2.82f,0,-6.37f),
        new Vector3(-3.51f,0,-1.23f),
    };
       
    void Awake()
    {
        audioSource = this.GetComponent<AudioSource>();
        // Until Awake registers the singleton, Manager._instance is null for any script that reads
        // it.
        _instance = this;
        getGG();
    }
    //获取广告类型
    public void getGG()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The call returns nothing here; ggType only changes when setGGtype is invoked
                // with the value.
                jo.Call("getGtp");
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // With the eight preset positions, enemyNum starts at 8.
        enemyNum = enemyPosList.Length;
        // The first banner check runs after 2 seconds, then every 120 seconds; nothing is shown
        // while ggType is outside 1 to 3.
        InvokeRepeating("setBanner", 2, 120);
        // Requires a scene object named exactly "player" that carries PlayerControler.
        playerCs = GameObject.Find("player").GetComponent<PlayerControler>();
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    public void setBanner()
    {
        if (ggType == 1 || ggType == 2 || ggType == 3)
        {
            BunnerPlay();
        }
    }
    /// <summary>
    /// 设置原生传来的ggType
    /// </summary>
    /// <param name="id"></param>
    public void setGGtype(string id)
    {
        // int.Parse throws on a non-numeric string, which would skip the button update and the log
        // below.
        ggType = int.Parse(id);
        //设置解锁
        UIControler.instence.SetJlButton();
        Debug.Log("Unity取到参数："+ggType);
    }
    /// <summary>
    /// 出现提示
    /// </summary>
    /// <param name="Msg"></param>
    public void ShowPopupHint(string Msg)
    {
        // Only one hint is shown at a time: if a PopupHint already sits under the Canvas, the new
        // message is dropped.
        if ((GameObject.Find("Canvas").transform.Find("PopupHint")) != null)
            return;
        SDKManager._instance.Shake();
        GameObject go = Resources.Load("UI/PopupHint") as GameObject;
        GameObject go1 = Instantiate(go);
        Text t = go1.transform.Find("Text").GetComponent<Text>();
        t.text = Msg;
        go1.transform.SetParent(GameObject.Find("Canvas").transform);
        go1.transform.localPosition = Vector3.zero;
        // Renaming the clone to the prefab name, without "(Clone)", is what lets the check above
        // find it.
        go1.name = go.name;
        // The hint is destroyed after 3.1 seconds, which also frees the slot for the next one.
        Destroy(go1, 3.1f);
    }
    /// <summary>
    /// 插屏广告 type:1开始   2结算
    /// </summary>
    public void InterstitialPlay(int ggTP)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The int is passed unchanged to the Java side; callers in these files pass 1 or
                // 4.
                jo.Call("setInterstitial", ggTP);
            }
        }
    }
    /// <summary>
    /// 视频广告  type:1开始   2结算
    /// </summary>
    public void videoAd(int ggTP)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowVideoAd", ggTP);
            }
        }
    }
    /// <summary>
    /// banner广告 type:1开始   2结算
    /// </summary>
    public void BunnerPlay()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("setBunnerAd");
            }
        }
    }
    /// <summary>
    /// 退出游戏（调用Native的退出）
    /// </summary>
    public void exitGame()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("exit");
            }
        }
    }
}
