/*
 * Moves a scroll list back so that its first card sits at the content's origin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 滚动列表居中到卡片
/// </summary>
public class CenterOnChild : MonoBehaviour
{
    public List<Image> ImageList = new List<Image>();

    /// <summary>
    /// 列表回到第一张卡片
    /// </summary>
    public void UpdateScrollRect()
    {
        if (ImageList.Count > 0)
        {
            Transform item = ImageList[0].transform.parent;
            // Each image's parent is an item, and the item's parent is the content. Moving the
            // content by the negative item position aligns the first item. For example, an item at
            // (200,0) moves the content to (-200,0).
            item.parent.localPosition = item.localPosition * -1;
        }
    }
}
