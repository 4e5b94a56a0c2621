using UnityEngine;

/// <summary>
/// Scene UI: the break-free meter, the fail panel, the reward button, the start button's handler
/// and the enemies of the round. Other scripts reach it through instence.
/// </summary>
public class UIControler : MonoBehaviour
{
    public static UIControler instence;

    //挣脱进度条
    public GameObject stuggleImg;
    //失败面板
    public GameObject failPanel;
    //敌人父物体
    public GameObject enemys;
    //奖励按钮
    public GameObject jlButton;
    //敌人预制体
    public GameObject enemy;

    void Awake()
    {
        instence = this;
    }

    void Start()
    {
        // One enemy at each spawn position, so enemyNum counts them.
        foreach (Vector3 pos in Manager._instance.enemyPosList)
        {
            GameObject go = Instantiate(enemy, enemys.transform);
            go.transform.position = pos;
        }
    }

    //设置奖励按钮
    public void SetJlButton()
    {
        // The same rule as ResultPanel's jlPanel: shown for ggType 2 and 3.
        jlButton.SetActive(Manager._instance.ggType == 2 || Manager._instance.ggType == 3);
    }

    //开始游戏
    public void OnStart()
    {
        SDKManager._instance.startButton.SetActive(false);
        Manager._instance.isPlay = true;
        PlayerControler.instence.setPlayerAnim();
    }
}
