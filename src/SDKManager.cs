/*
 * Keeps device-level settings and Android back-key handling as a static singleton. Start restores
 * vibration and skin-unlock state from PlayerPrefs, then requests the opening interstitial half a
 * second later. Each frame it checks the Escape key, which quits through the Java activity on the
 * start screen and otherwise toggles a ReturnPanel under the Canvas. The callbacks AddLevelCall
 * and unLockSkinCall change gameplay and saved skins; their string argument is not read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SDKManager : MonoBehaviour
{
    public static SDKManager _instance;

    private Transform canvas;
    public GameObject startButton;
    /// <summary>
    /// 当前是否结算
    /// </summary>
    public bool isDie;
    /// <summary>
    /// 是否震动
    /// </summary>
    [HideInInspector]
    public int isShake=1;
    /// <summary>
    /// 当前获得的是几号皮肤
    /// </summary>
    [HideInInspector]
    public int skinLockNum = 0;
    [HideInInspector]
    public string playerName = "游客";
    /// <summary>
    /// 皮肤解锁状态
    /// </summary>
    [HideInInspector]
    public string skinUnLockStr = "j123456789ABC";
    //结算面板
    public ResultPanel resultPanel;
   
    [HideInInspector]
    public string[] enemyNameArray = new string[] {
        "-----",
        "大王叫我来挤挤",
        "挤挤更健康",
        "拥挤大神多多",
        "华丽的挤爆",
        "低调",
        "一挤有你",
        "最爱贝闲哥",
        "卡布奇诺",
        "小布丁",
        "奈落",
        "牛奶不加糖",
        "小学生朵朵",
        "打个的",
        "米开朗基罗",
        "舒服死了",
        "碰碰我最多",
        "五颜六色",
        "可爱的色块",
        "强力传染源",
        "额外传递",
        "金坷垃",
        "完美走位",
        "草莓小姐姐",
        "活色生香",
        "糊涂蛋蛋",
        "C位出道",
        "人多多",
        "九儿九歌",
        "来加入呀",
        "碰碰你我他",
        "噜啦噜啦也",
        "每天带队撸",
        "跑起来",
        "心病游戏医",
        "戒不掉的倔强",
        "花开若相惜",
        "若水依蓝",
        "只剰沉默",
        "苦妄",
        "喜爱纠缠",
        "桃酥萝莉",
        "娇女薄笑",
        "余厌",
        "苹果你爱泡泡",
        "撩心不撩汉",
        "抱猫软卧",
        "奶气",
        "樱桃奶球",
        "魔法唧唧",
        "酸甜透明夹心",
        "月亮邮递员",
        "桃扇骨",
        "吃兔兔",
        "萤火眠眠",
        "可爱对对碰",
        "深海少女心",
        "自由天空",
        "我要爆炸啦",
        "时光深巷少女",
        "叫我冷场王",
        "佩奇与恐龙",
        "花开花落",
        "至屎方休",
        "一库一库",
        "哈里波特大",
        "取名字真难",
        "菊花朵朵开",
        "麦女孩的小火柴",
        "裤裆响叮当",
        "三岁就会撩汉",
        "别碰我心",
        "顽皮别赛脸",
        "无名氏",
        "安好",
        "短命",
        "久伴你",
        "适可而止",
        "如眉如唇",
        "执伞人",
        "十八闲客",
        "余生无你",
        "再见如陌",
        "很理智",
        "老人与海",
        "愤怒的少年",
        "花季",
        "雨水冰花",
        "全服最叼",
        "我怕帅哭你",
        "沙漠骆驼",
        "而沃尔",
        "Happy",
        "GTA100",
        "123ABc",
        "elephant",
        "KOYOU",
        "IamOne",
        "最强挤爆",
        "钞票太多怎么办",
        "拥挤王",
        "王者挤挤",
        "小挤达人",
        "带队呼呼呼~",
        "带头大哥",
        "风雨雷电",
        "扮猪吃老虎",
        "专挑多的挤",
        "城市鸿门宴",
        "吞噬大餐",
        "同化博士",
        "护输宝ADC",
        "nihao",
        "KeyKey!!",
        "Ok",
        "eye",
        "StartGame",
        "传染源",
        "横行天下",
        "今天我人多",
        "多色人",
        "古惑籽",
        "横扫街市",
        "吞并九州",
        "专吃小姐姐",
        "来吧小哥哥",
        "万人迷姐姐",
        "超厉害小姐姐",
        "李逍遥",
        "天天想你",
        "点对点",
        ".....",
        "007",
        "1997",
        "天天吃泡馍",
        "天狗吃日",
        "`-`",
        "守护大中华",
        "我们一起学猫叫",
        "喵喵喵",
        "英雄本色",
        "隔壁老王",
        "李白收割",
        "小鲁班七号",
        "跑步达人",
        "寻路者",
        "我只是个孩子",
        "暴力犁头",
        "站住，别跑",
        "追你九条街",
        "以德服人",
        "正己化人",
        "冥王",
        "九星斗圣",
        "神符师",
        "永夜",
        "凤凰于飞",
        "江江66",
        "追我是魔鬼",
        "睚眦必报者",
        "虽远必诛",
        "影",
        "白",
        "甜心守护者",
        "张无忌",
        "莱格",
        "杰克森",
        "我是你赵哥",
        "广场舞张大妈",
        "夫子",
        "排山倒海",
        "有来无回",
        "拜托2019",
        "永远2018",
        "新月",
        "愚公移山",
        "强者自强",
        "街头围堵",
        "众志成城",
        "在你家楼下",
        "出头鸟",
        "我是大哥",
        "隔壁村大佬",
        "翠花女神",
        "翠花",
        "花无缺"
    };
    void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Saved values override the defaults only when their keys exist, so a first launch keeps
        // isShake 1 and the initial unlock string.
        if (PlayerPrefs.HasKey("isShake"))
        {
            isShake = PlayerPrefs.GetInt("isShake");
        }
        if (PlayerPrefs.HasKey("skinUnLockStr"))
        {
            skinUnLockStr = PlayerPrefs.GetString("skinUnLockStr");
        }
        // The Canvas is cached once; the back-key handler below relies on it having existed when
        // Start ran.
        canvas = GameObject.Find("Canvas").transform;
        // ggType is read 0.5 seconds after Start; if setGGtype has not run by then, it is still 0
        // and no ad is requested.
        Invoke("Ad", 0.5f);
    }
    // Update is called once per frame
    void Update()
    {
        AndroidReturnButtonClick();
    }
    private void Ad()
    {
        if (Manager._instance.ggType == 1 || Manager._instance.ggType == 2)
        {
            Manager._instance.InterstitialPlay(1);
        }
    }
    public void AndroidReturnButtonClick()
    {
        //判断是否是手机的返回键 
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //当开始界面退出时调用SDK退出
            if (startButton.gameObject.activeInHierarchy)
            {
                // Exceptions from the Java call are caught and logged so the frame continues; the
                // log line after the block runs either way.
                try
                {
                    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            jo.Call("JavaQuit");
                        }
                    }
                }
                catch (System.Exception e)
                {
                    print("Unity调用安卓异常：" + e.Message);
                }
                print("调用安卓退出SDK");
            }
            //否则本地弹出退出框
            else
            {
                // Once created, the panel is reused: a repeat press toggles its active state
                // instead of instantiating it again.
                if (canvas.Find("ReturnPanel") != null)
                {
                    if (canvas.Find("ReturnPanel").gameObject.activeInHierarchy)
                    {
                        canvas.Find("ReturnPanel").gameObject.SetActive(false);
                    }
                    else
                    {
                        canvas.Find("ReturnPanel").gameObject.SetActive(true);
                    }
                }
                else
                {
                    GameObject go = Resources.Load("UI/ReturnPanel") as GameObject;
                    GameObject go1 = Instantiate(go, canvas);
                    // Renaming to the prefab name is what lets canvas.Find("ReturnPanel") locate
                    // it next time.
                    go1.name = go.name;
                }
            }
        }
    }
    //领取增加抓捕率
    public void AddLevelCall(string str)
    {
        // With 11, Random.Range(1,11) < 11 holds for every roll, so every grab attempt on an enemy
        // succeeds; the value is not written to PlayerPrefs.
        Manager._instance.playerCs.hitProbability = 11;
        print("增加捕捉概率领取成功");
    }
    /// <summary>
    /// 领取皮肤成功
    /// </summary>
    /// <param name="str"></param>
    public void unLockSkinCall(string str)
    {
        // string.Replace swaps every occurrence of that character; in the default string each
        // character appears once, so index 1 turns "j123..." into "jj23...".
        skinUnLockStr = skinUnLockStr.Replace(skinUnLockStr[skinLockNum], 'j');
        // The string is saved right away so Start restores the unlock after the reload below.
        PlayerPrefs.SetString("skinUnLockStr", skinUnLockStr);
        resultPanel.jlPanel.SetActive(false);
        print(skinUnLockStr + "号皮肤解锁成功");
        // After 3 seconds the scene named "play" is loaded.
        Invoke("DelayReturnStart", 3f);
    }
    void DelayReturnStart()
    {
        SceneManager.LoadScene("play");
    }
    /// <summary>
    /// 震动
    /// </summary>
    public void Shake()
    {
        // Vibration is off for any stored value other than 1.
        if (isShake == 1)
        {
            Handheld.Vibrate();
        }
    }
}
