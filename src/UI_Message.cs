/*
 * Shows a message on the Canvas child named UI_Message and hides it again after the given seconds
 * by a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示信息：在屏幕上显示几秒后隐藏
/// </summary>
public class UI_Message : MonoBehaviour
{
    public static UI_Message GetSingle()
    {
        // Tools.Child also searches inactive children, so the hidden message object is found even
        // though GameObject.Find would skip it.
        return Tools.Child(GameObject.Find("Canvas"), "UI_Message").GetComponent<UI_Message>();
    }

    public void ShowMessage(string message, float seconds)
    {
        GetComponent<Text>().text = message;
        gameObject.SetActive(true);
        StartCoroutine(Hide(seconds));
    }

    private IEnumerator Hide(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        gameObject.SetActive(false);
    }
}
