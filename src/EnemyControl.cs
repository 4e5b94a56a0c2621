using UnityEngine;

/// <summary>
/// Enemy animation state. An enemy that falls off the floor is counted out, and the last one ends
/// the round with the result panel.
/// </summary>
public class EnemyControl : MonoBehaviour
{
    public Animator animator;
    //可以跑
    [HideInInspector]
    public bool isRun = true;

    void Update()
    {
        //掉下去
        if (transform.position.y <= -2f)
        {
            // Destroy takes effect at the end of the frame, so this runs once.
            Manager._instance.enemyNum--;
            Destroy(gameObject);
            if (Manager._instance.enemyNum == 0)
            {
                Manager._instance.resultPanel.gameObject.SetActive(true);
            }
        }
    }

    //被抓住
    public void setAnim()
    {
        animator.SetInteger("isrun", 1);
    }

    //恢复跑
    public void RecoverRun()
    {
        isRun = true;
        animator.SetInteger("isrun", 0);
    }
}
