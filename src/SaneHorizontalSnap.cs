using System;
using UnityEngine;

/// <summary>
/// Horizontal list of town pages, one page per child of content, that snaps to one page. The
/// town menu's arrow buttons scroll it a page at a time.
/// </summary>
public class SaneHorizontalSnap : MonoBehaviour
{
    public RectTransform content;
    public float pageWidth = 1080;
    public float scrollSpeed = 4000;

    public Action<int> selectionChanged;
    public Action<bool> isScrollingStatusChanged;

    private int curPage;
    private bool isScrolling;

    void OnEnable()
    {
        // Starts on the current town.
        curPage = Storage.GetCurTownInd();
        Vector2 pos = content.anchoredPosition;
        pos.x = -curPage * pageWidth;
        content.anchoredPosition = pos;
        selectionChanged(curPage);
    }

    public int GetSelectedTownIndex()
    {
        return curPage;
    }

    // Called by button
    public void ScrollLeft()
    {
        ScrollTo(curPage - 1);
    }

    // Called by button
    public void ScrollRight()
    {
        ScrollTo(curPage + 1);
    }

    private void ScrollTo(int page)
    {
        if (page < 0 || page >= content.childCount)
        {
            return;
        }

        curPage = page;
        if (!isScrolling)
        {
            isScrolling = true;
            isScrollingStatusChanged(true);
        }
    }

    void Update()
    {
        if (!isScrolling)
        {
            return;
        }

        // Moves toward the page by at most scrollSpeed * deltaTime, so it lands on it exactly.
        float target = -curPage * pageWidth;
        float step = scrollSpeed * Time.deltaTime;
        Vector2 pos = content.anchoredPosition;
        pos.x = Mathf.Clamp(target, pos.x - step, pos.x + step);
        content.anchoredPosition = pos;

        if (pos.x == target)
        {
            isScrolling = false;
            isScrollingStatusChanged(false);
            selectionChanged(curPage);
        }
    }
}
