/*
 * Drives the player each frame. It runs forward while the game is playing, grabs an enemy found by
 * a short forward ray on a click, carries it, and throws it on a quick second click. Holding is
 * read from the child count: grabbing parents the enemy under the player, so three children means
 * holding and fewer means empty-handed. Animator integers isrun and isrun2 select animations, and
 * Invoke chains (ThrowComplete then OverThrow, PlayRun then TomakeplayAttake, BreakFree then
 * ReturnRun) reset flags after fixed delays.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControler : MonoBehaviour
{
    //Dynamic   动画组件
    public Animator animator;

    public static PlayerControler instence;

    // 相交次数[超过3次生效]
    private int clickTimer;

    // 触发点击
    private bool isTriggerClick;

    //触发双击捕捉
    private bool isTriggerDoubleClick;

    //是否需要使敌人动画
    private bool isEnemyAnim;

    //当前是否正在投掷
    private bool isThrow;

    //未摆脱
    [HideInInspector]
    public bool isFail;
    //必须逃出
    [HideInInspector]
    public bool isMustGetOut;
    //抓取的目标
    [HideInInspector]
    public Transform terget;
    public ETCJoystick etc;
    //无敌状态
    [HideInInspector]
    public bool isInvincible = false;
    public GameObject wdEffect;
    private bool isEmbrace = true;
    public Text nameLabel;
    //可以跑
    [HideInInspector]
    public bool isRun = true;
    public int hitProbability = 9;

    void Awake()
    {
        instence = this;
    }

    /// <summary>
    /// Adds an event at the very end of the controller's fourth clip (index 3), so PlayRun fires
    /// each time that clip finishes; the controller needs at least four clips.
    /// </summary>
    void Start()
    {
        //倒数第二个动画结束时
        AnimationClip clip = animator.runtimeAnimatorController.animationClips[3];
        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.functionName = "PlayRun";//这个方法要与事件挂接的物体在同一个脚本上
        animationEvent.time = clip.length * 1;//动画剪辑的长度
        clip.AddEvent(animationEvent);
    }

    //设置动画变化
    public void setAnim()
    {
        animator.SetInteger("isrun",6);
        animator.SetInteger("isrun2", 0);
    }

    void Update()
    {
        //设置动画
        if (transform.childCount == 3)
        {
            animator.SetInteger("isrun", 2);
        }
        if (isThrow)
        {
            animator.SetInteger("isrun", 8);
        }

        //未逃脱失败
        if (isFail)
        {
            isFail = true;
            UIControler.instence.stuggleImg.SetActive(false);
        }
        //使被抓住的敌人移动动画
        EnemyAnim(terget, new Vector3(0.769f, 2.063f, -0.643f));
        //点击次数，点2下视为双击，触发双击捕捉
        if (isTriggerClick)
            IsDoubleHit();

        //移动
        if (Manager._instance.isPlay && isRun)
        {
            // Moves 3 units per second along the facing direction in world space, independent of
            // frame rate.
            transform.Translate(transform.forward * Time.deltaTime * 3, Space.World);
        }
        //抓取后能被敌人挣脱
        if (transform.childCount == 3)
        {
            // Random.Range with ints excludes the upper bound, so this picks 1 to 499, and the
            // held enemy slips free with a 1-in-499 chance per frame.
            if (Random.Range(1, 500) == 1)
            {
                // The enemy goes back to the enemy container with a new Rigidbody and an enabled
                // collider, undoing what Scoop removed.
                terget.SetParent(UIControler.instence.enemys.transform);
                Rigidbody rg = terget.gameObject.AddComponent<Rigidbody>();
                rg.constraints = RigidbodyConstraints.FreezeRotationX;
                rg.constraints |= RigidbodyConstraints.FreezeRotationZ;
                terget.transform.GetComponent<CapsuleCollider>().enabled = true;
                if (transform.childCount < 3)
                {
                    animator.SetInteger("isrun", 0);
                }
                if (terget.GetComponent<EnemyControl>() != null)
                    terget.GetComponent<EnemyControl>().RecoverRun();
                terget = null;
            }
            //手动挣脱
            if (Input.GetMouseButtonDown(0))
            {
                // IsDoubleHit sets isTriggerDoubleClick only on frames after the first click, so a
                // throw needs a second click inside the 40-frame window; the first click only sets
                // isTriggerClick below.
                if (isTriggerDoubleClick)
                {
                    clickTimer = 0;
                    isThrow = true;
                    animator.SetInteger("isrun", 8);
                    animator.SetInteger("isrun2", 1);
                    // The enemy is released 0.2 seconds later in ThrowComplete, after the throw
                    // animation has started.
                    Invoke("ThrowComplete", 0.2f);
                    isTriggerClick = false;
                    isTriggerDoubleClick = false;
                }
                isTriggerClick = true;
            }
        }

        RaycastHit hit;
        Vector3 rayOrigin;
        //生成射线
        rayOrigin = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
        // The ray starts 0.8 units above the player and reaches 1 unit ahead; with no hit, a click
        // plays the empty grab animation instead.
        if (Physics.Raycast(rayOrigin, transform.forward * 1.2f, out hit, 1f))
        {
            //检测是否碰撞到目标
            if (hit.transform.tag.Equals("enemy") && Input.GetMouseButtonDown(0) && transform.childCount < 3 && hit.transform.childCount < 3 && !isThrow)
            {
                // Random.Range(1,11) yields 1 to 10, so the default 9 succeeds on 1 to 8 (80%); at
                // 11, every roll succeeds.
                if (Random.Range(1,11)<hitProbability)
                {
                    //设置主角动画状态
                    animator.SetInteger("isrun", 2);
                    animator.SetInteger("isrun2", 0);
                    //抓取
                    Scoop(hit.transform);
                }
            }
        }
        else
        {
            //点击屏幕，并且没抓取物体，并且没有在捉鸡
            if (Input.GetMouseButtonDown(0) && isEmbrace && transform.childCount < 3 && Manager._instance.isPlay && !isThrow)
            {
                // isEmbrace stays false until TomakeplayAttake runs, half a second after PlayRun,
                // so the empty grab cannot restart mid-animation.
                isEmbrace = false;
                animator.SetInteger("isrun", 3);
            }
        }

        //掉下去
        if (transform.position.y <= -2f)
        {
            // This is set every frame while the player is below -2; FailPanel's ad request runs
            // only when the panel becomes active.
            UIControler.instence.failPanel.SetActive(true);
        }
        Debug.DrawRay(rayOrigin, transform.forward * 1.2f, Color.red);
    }

    //抓取
    void Scoop(Transform t)
    {
        SDKManager._instance.Shake();
        //设置该敌人为该主角的子物体--改为我的子物体
        t.transform.parent = transform;
        terget = t.transform;
        //开始使该目标进行动画
        isEnemyAnim = true;
        //设置目标旋转角度
        t.transform.localEulerAngles = new Vector3(-138.71f, 88.519f, .71f);
        //关闭该目标碰撞器
        t.transform.GetComponent<CapsuleCollider>().enabled = false;
        //关闭该目标刚体
        Destroy(t.transform.GetComponent<Rigidbody>());
        // The Rigidbody destroyed above keeps physics from moving the enemy while it is carried;
        // the target must have EnemyControl or these calls throw.
        t.transform.GetComponent<EnemyControl>().setAnim();
        t.transform.GetComponent<EnemyControl>().isRun = false;
    }

    //使被抓住的敌人移动之制定位置
    void EnemyAnim(Transform enemy, Vector3 posEnd)
    {
        if (isEnemyAnim)
        {
            //敌人为空就关闭该动画
            if (enemy == null)
            {
                isEnemyAnim = false;
                return;
            }
            // Moves at most 0.1 units per frame toward posEnd; a start 1 unit away arrives in 10
            // frames, then the flag clears.
            enemy.transform.localPosition = Vector3.MoveTowards(enemy.transform.localPosition, posEnd, 0.1f);
            if (enemy.transform.localPosition == posEnd)
            {
                isEnemyAnim = false;
                return;
            }
        }
    }
    //跑起来
    public void PlayRun()
    {
        animator.SetInteger("isrun", 0);//动画一
        Invoke("TomakeplayAttake", 0.5f);
    }

    //投掷动画完成
    public void ThrowComplete()
    {
        // If no throw is in progress, no child is named "enemy(Clone)" or no target is set,
        // nothing is thrown, but the throw state is still reset 0.4 seconds later.
        if (!isThrow || transform.Find("enemy(Clone)") == null || terget == null)
        {
            Invoke("OverThrow", 0.4f);
            return;
        }
        //前方施加力
        Rigidbody rd = transform.Find("enemy(Clone)").gameObject.AddComponent<Rigidbody>();
        // Reparenting to the player's parent detaches the enemy so it no longer counts as held;
        // the impulse of 10 along forward plus up sends it forward and upward.
        transform.Find("enemy(Clone)").parent = transform.parent;
        rd.AddForce((transform.forward + Vector3.up) * 10f, ForceMode.Impulse);
        Invoke("OverThrow", 0.4f);
    }

    //结束投掷
    public void OverThrow()
    {
        isThrow = false;
        animator.SetInteger("isrun", 0);
    }

    //抓完后变位置
    public void TomakeplayAttake()
    {
        isEmbrace = true;
    }

    //设置一个主角抓不抓鸡动画的方法
    public void setPlayerAnim()
    {
        animator.SetInteger("isrun", 1);
        animator.SetInteger("isrun2",1);
    }

    /// <summary>
    /// 是否触发双击要捉
    /// </summary>
    public void IsDoubleHit()
    {
        // Counts frames, not seconds, since the click: frames 1 to 39 allow a double click, and at
        // 40 the window and both flags reset, so its length in time depends on frame rate.
        clickTimer++;
        if (clickTimer < 40)
        {
            isTriggerDoubleClick = true;
        }
        else if (clickTimer >= 40)
        {
            clickTimer = 0;
            isTriggerClick = false;
            isTriggerDoubleClick = false;
        }
    }

    //挣脱
    public void BreakFree()
    {
        // Moves this object directly under its topmost ancestor; if it is already a root, nothing
        // changes.
        transform.SetParent(transform.root);
        transform.GetComponent<CapsuleCollider>().enabled = true;
        if (transform.GetComponent<Rigidbody>() == null)
        {
            gameObject.AddComponent<Rigidbody>();
        }
        Rigidbody rg = transform.GetComponent<Rigidbody>();
        rg.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        // After 3 seconds ReturnRun turns the player to 180 degrees yaw and re-enables play,
        // running and the joystick.
        Invoke("ReturnRun", 3f);
    }

    //恢复跑
    private void ReturnRun()
    {
        transform.localEulerAngles = new Vector3(0,180,0);
        animator.SetInteger("isrun", 1);
        animator.SetInteger("isrun2", 1);
        Manager._instance.isPlay = true;
        isRun = true;
        etc.enabled = true;
    }
}
