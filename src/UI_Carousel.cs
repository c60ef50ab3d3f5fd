/*
 * Snaps a horizontal strip of pages to page centres and keeps the page indicators and arrow
 * buttons in step with the current page. OnEnable gathers the children of m_PanelScroll and works
 * out each page's centre in positionArray. checkPosition maps the strip's current x to a page, and
 * shiftLeft, shiftRight and shiftToIndex step to a page directly. Each path ends in snapToPoint,
 * which starts a per-frame lerp of the strip, and changeActiveButton, which enlarges the matching
 * indicator. currentIndexValue is the state they all read and write.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Carousel : MonoBehaviour
{
    /// <summary>
    /// Children of m_PanelScroll in transform order, rebuilt on each enable.
    /// </summary>
    List<GameObject> m_values;
    public GameObject m_PanelScroll;
    public List<UI_CarouselButton> m_carouselButtons;
    public GameObject m_leftButton, m_rightButton;
    /// <summary>
    /// panelLength stays 0 until checkPosition first calls calculateListSizes.
    /// </summary>
    float panelLength, currentScrollPosition;
    int currentIndexValue;
    /// <summary>
    /// Chooses the sign of the page centres: positive offsets growing rightward, or negative
    /// offsets growing leftward.
    /// </summary>
    public bool zeroToPositive = true;
    /// <summary>
    /// Number of frames a snap takes; 0 or less moves the strip in a single step.
    /// </summary>
    public int snapTime;
    Coroutine m_lerp;
    /// <summary>
    /// Target local x of the strip for each page, indexed like m_values.
    /// </summary>
    float[] positionArray;
    float paddingLeft, paddingRight, valueRange, calcValueLength;
    int valueCount;

	void OnEnable ()
	{
	    
        //Get the panel and populate our array
        m_values = new List<GameObject>();
	    foreach (Transform child in m_PanelScroll.transform)
	    {
	        m_values.Add(child.gameObject);
	    }

        //Calculate position values for the snapping
        valueCount          = m_values.Count;

        // The panel needs a HorizontalLayoutGroup, and its left padding offsets every page centre.
        paddingLeft = m_PanelScroll.GetComponent<HorizontalLayoutGroup>().padding.left;
        paddingRight = m_PanelScroll.GetComponent<HorizontalLayoutGroup>().padding.right;
        valueRange = panelLength - paddingLeft - paddingRight;
	    // Width comes from the first page alone and is used for every page, so at least one child
	    // is required and pages are treated as equal width.
	    calcValueLength     = m_values[0].GetComponent<RectTransform>().rect.width;
        positionArray       = new float[valueCount];
        for (int i = 0; i < positionArray.Length; i++ )
        {
            if (zeroToPositive)
            {
                // Centre of page i: with paddingLeft 10 and width 100, pages sit at 60, 160 and
                // 260.
                positionArray[i] = paddingLeft + (calcValueLength / 2f) + (calcValueLength * i);
            }
            else
            {
                // Mirrored layout: with the same numbers, pages sit at -40, -140 and -240.
                positionArray[i] = paddingLeft + (calcValueLength / -2f) + (calcValueLength * -i);
            }

        }
        // currentIndexValue is not reset here, so indicators and arrows show the index kept from
        // before the disable.
        changeActiveButton();
        CheckButtons();
	}

    /// <summary>
    /// Total strip width, e.g. three pages of 100 with padding 10 on each side gives 320; it reads
    /// m_values, so OnEnable must have run first.
    /// </summary>
    public void calculateListSizes()
    {
        
        int valueCount = m_values.Count;
        float paddingLeft = m_PanelScroll.GetComponent<HorizontalLayoutGroup>().padding.left;
        float paddingRight = m_PanelScroll.GetComponent<HorizontalLayoutGroup>().padding.right;
        float valueLength = m_values[0].GetComponent<RectTransform>().rect.width;
        panelLength = (valueCount * valueLength) + paddingLeft + paddingRight;
    }
    public void checkPosition()
    {
        // Sizes are worked out lazily, on the first position check.
        if (panelLength == 0)
        {
            calculateListSizes();
        }
        // The strip's current local x is what gets matched against the page centres.
        currentScrollPosition = m_PanelScroll.GetComponent<RectTransform>().localPosition.x;
        bool found = false;
        // Every index is tested and later matches overwrite earlier ones, so at a shared boundary
        // the higher index wins.
        for (int i = 0; i < valueCount; i++)
        {
            if (zeroToPositive)
            {
                // A single page is always the one found; positionArray[i + 1] needs a second page.
                if (i == 0 && (valueCount == 1 || currentScrollPosition <= positionArray[i + 1])) //If we're at the start of the scroll, and our position is smaller than the second
                {
                    found = true;
                    currentIndexValue = i;
                }
                else if (i == valueCount - 1 && currentScrollPosition >= positionArray[i]) //If we're at the end of the scroll, our our position is larger than the next last
                {
                    found = true;
                    currentIndexValue = i;
                }
                else if (currentScrollPosition >= positionArray[i] && currentScrollPosition <= positionArray[i + 1])
                {
                    found = true;
                    currentIndexValue = i;
                }
                else { }
            }
            else
            {
                // In mirrored mode each range is shifted by half a page: with centres -40 and -140
                // and width 100, index 0 takes any x from -90 upward.
                if (i == 0 && (valueCount == 1 || currentScrollPosition >= positionArray[i + 1] + (calcValueLength / 2f)))
                {
                    found = true;
                    currentIndexValue = i;
                }
                else if (i == valueCount - 1 && currentScrollPosition <= positionArray[i] + (calcValueLength / 2f))
                {
                    found = true;
                    currentIndexValue = i;
                }
                else if (currentScrollPosition <= positionArray[i] + (calcValueLength / 2f) && currentScrollPosition >= positionArray[i + 1] + (calcValueLength / 2f))
                {
                    found = true;
                    currentIndexValue = i;
                }
                else { }
            }
            
        }
        if (found)
        {
            // Snapping to the matched centre makes the strip always come to rest exactly on a
            // page.
            snapToPoint(positionArray[currentIndexValue]);
            changeActiveButton();
        }
        else
        {
            // When no range matches, the strip stays where it is and the indicators are left
            // unchanged.
            Debug.LogError("Scroll value not found on GameObject: " + gameObject.name);
        }
    }
    /// <summary>
    /// Stops a lerp already running, so that of two snaps in quick succession the newer one wins.
    /// </summary>
    void snapToPoint(float point)
    {
        // The lerp starts from the live position, so a snap that interrupts another continues from
        // wherever the strip stopped.
        float firstPoint = m_PanelScroll.GetComponent<RectTransform>().localPosition.x;
        //Lerp to position
        if (m_lerp != null) StopCoroutine(m_lerp);
        m_lerp = StartCoroutine(lerpToPoint(firstPoint, point, snapTime));

        // Arrow visibility follows the target index at once, not when the lerp ends.
        if (currentIndexValue == 0)
        {
            ToggleButton(m_leftButton, false);
            ToggleButton(m_rightButton, true);
        }
        else if (currentIndexValue == valueCount - 1)
        {
            ToggleButton(m_leftButton, true);
            ToggleButton(m_rightButton, false);
        }
        else
        {
            ToggleButton(m_leftButton, true);
            ToggleButton(m_rightButton, true);
        }
    }

    /// <summary>
    /// Moves the strip linearly over time frames: with time 4 it sits at 0, 25, 50 and 75 per cent
    /// of the way, then is set exactly on finalPoint; y is kept.
    /// </summary>
    public IEnumerator lerpToPoint(float firstPoint, float finalPoint, int time)
    {
        float nextPoint = 0;
        for (int i = 0; i < time; i++)
        {
            nextPoint = Mathf.Lerp(firstPoint, finalPoint, (float)i / (float)time);
            m_PanelScroll.GetComponent<RectTransform>().localPosition = new Vector2(nextPoint, m_PanelScroll.GetComponent<RectTransform>().localPosition.y);
            // WaitForSeconds(0) resumes on a later frame, so each step is one frame rather than a
            // fixed duration.
            yield return new WaitForSeconds(0);
        }
        m_PanelScroll.GetComponent<RectTransform>().localPosition = new Vector2(finalPoint, m_PanelScroll.GetComponent<RectTransform>().localPosition.y);
        StopCoroutine(m_lerp);
    }

    //These will be referenced by the UI buttons on either side of the carousel
    public void shiftLeft()
    {
        // Stepping stops at the first and last page; there is no wrap-around.
        if (currentIndexValue > 0)
        {
            currentIndexValue--;
            snapToPoint(positionArray[currentIndexValue]);
            changeActiveButton();
        }
    }
    public void shiftRight()
    {
        if (currentIndexValue < valueCount - 1)
        {
            currentIndexValue++;
            snapToPoint(positionArray[currentIndexValue]);
            changeActiveButton();
        }
    }

    /// <summary>
    /// Shifts screen to given index
    /// </summary>
    public void shiftToIndex(int index)
    {
        // Callers must pass an index from 0 to valueCount - 1, because positionArray is read with
        // it directly.
        if (currentIndexValue != index)
        {
            currentIndexValue = index;
            snapToPoint(positionArray[currentIndexValue]);
            changeActiveButton();
        }
    }

    void changeActiveButton()
    {
        // Indicators change only when there is exactly one per page; otherwise they are left as
        // they are.
        if (m_carouselButtons.Count == m_values.Count)
        {
            for (int i = 0; i < m_carouselButtons.Count; i++)
            {
                if (i == currentIndexValue)
                {
                    m_carouselButtons[i].setIsActive(true);
                }
                else
                {
                    m_carouselButtons[i].setIsActive(false);
                }
            }
        }
    }

    void ToggleButton(GameObject btn, bool enabled)
    {
        // Arrow buttons are optional; unassigned ones are skipped.
        if(btn != null)
            btn.gameObject.SetActive(enabled);
    }

    void CheckButtons()
    {
        // A middle index leaves both arrows as they are.
        if(currentIndexValue == 0)
        {
            ToggleButton(m_leftButton, false);
            ToggleButton(m_rightButton, true);
        }
        if(currentIndexValue == valueCount - 1)
        {
            ToggleButton(m_leftButton, true);
            ToggleButton(m_rightButton, false);
        }
    }
}
