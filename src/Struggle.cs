/*
 * Runs a struggle meter on a UI Image: each click adds 0.15, and every 0.2 seconds 0.08 drains.
 * Reaching empty sets the player's isFail, reaching full sets isMustGetOut, and then the meter
 * hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Struggle : MonoBehaviour
{
    PlayerControler player;
    Image struggleImg;
    private void OnEnable()
    {
        player = GameObject.Find("player").GetComponent<PlayerControler>();
        struggleImg = GetComponent<Image>();
        // Each enable restarts the meter at 0.7; with no clicks, fillAmount (clamped to 0..1)
        // reaches 0 on the ninth tick, about 1.8 seconds.
        struggleImg.fillAmount = 0.7f;
        StartCoroutine("StruggCd");
    }

    IEnumerator StruggCd()
    {
        while (true)
        {
            struggleImg.fillAmount -= 0.08f;
            yield return new WaitForSeconds(0.2f);
            if (struggleImg.fillAmount <= 0f)
            {
                player.isFail = true;
                StopCoroutine("StruggCd");
                ClosePanel();
            }
            else if (struggleImg.fillAmount >= 1f)
            {
                player.isMustGetOut = true;
                StopCoroutine("StruggCd");
                ClosePanel();
                break;
            }
        }
    }
    // 挣脱
    void Update()
    {
        if (Input.GetMouseButtonDown(0)&&!player.isFail)
        {
            struggleImg.fillAmount += 0.15f;
        }
    }

    //关闭面板
    void ClosePanel()
    {
        gameObject.SetActive(false);
    }

}
