/*
 * A vertical picker for one age-gate field (year, month or day). The entries are child objects of
 * m_PanelScroll, all assumed to have the height of the first one, and the panel's local y position
 * decides which entry is selected. checkPosition maps that position to an index, stores the
 * entry's text and index, snaps the panel to the entry's centre and asks the age gate to
 * recalculate. snapToIndex and refresh also move the panel through lerpToPoint, and snapToPoint
 * and snapToIndex first stop the snap held in m_lerp.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class UI_ScrollSelector : MonoBehaviour 
{
    /// <summary>
    /// Filled from the panel's children by repopulateValuesList, not in the inspector.
    /// </summary>
    [HideInInspector]
    public List<GameObject> m_values;
    public GameObject m_PanelScroll;

    public UI_AgeGate m_myAgeGate;

    /// <summary>
    /// Total content height including padding; zero means not yet computed, which checkPosition
    /// tests before using it.
    /// </summary>
    private float panelHeight;

    private float currentScrollPosition;
    private string currentStringValue;
    private int currentIndexValue;

    /// <summary>
    /// Number of frames a snap takes, not seconds.
    /// </summary>
    public int snapTime;

    private Coroutine m_lerp;


    public enum selectorType {Year, Month, Day};
    public selectorType myType;

    void OnEnable()
    {
    }


    /// <summary>
    /// Example: 12 entries of height 40 with top and bottom padding of 100 give 12 * 40 + 100 + 100
    /// = 680. Needs at least one entry.
    /// </summary>
    public void calculateListSizes()
    {
        int numberOfValues = m_values.Count;
        float topValue = m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.top;
        float bottomValue = m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.bottom;

        float textHeight = 0;

        textHeight = m_values[0].GetComponent<RectTransform>().rect.height;

        panelHeight = (numberOfValues * textHeight + topValue + bottomValue);
    }       

    public void checkPosition()
    {
        if (panelHeight == 0)
            calculateListSizes();

        currentScrollPosition = m_PanelScroll.GetComponent<RectTransform>().localPosition.y;

        int numberOfValues = m_values.Count;
        float topValue = m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.top;
        float bottomValue = m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.bottom;

        float usefulPanelHeight = panelHeight - topValue - bottomValue;

        float textHeight = m_values[0].GetComponent<RectTransform>().rect.height; 

        // Entry i spans top + i * h to top + (i + 1) * h; the extra slot closes the last entry.
        // With top 100 and h 40, entry 0 spans 100–140 and entry 1 spans 140–180.
        float[] textPositions = new float[numberOfValues+1];

        for (int i = 0; i < textPositions.Length; i ++)
        {
            textPositions[i] = (topValue + (textHeight * i));
        }

        bool foundPosition = false;

        // The loop does not break, so on a shared boundary the later entry wins: y = 140 matches
        // entry 0, then entry 1, and ends as 1. Anything up to entry 1's start picks entry 0, and
        // anything from the last start upward picks the last entry.
        for (int i = 0; i < numberOfValues; i ++)
        {
            //is current scroll position between the firstheight and 2ndheight?
            
            //if index is 0
            if (i == 0 && currentScrollPosition <= textPositions[i+1])
            {
                foundPosition = true;
                
                currentStringValue = m_values[i].GetComponent<Text>().text; 
                currentIndexValue = i;
            }
                //if index is the last one
            else if (i == numberOfValues-1 && currentScrollPosition >= textPositions[i])
            {
                foundPosition = true;
                
                currentStringValue = m_values[i].GetComponent<Text>().text;
                currentIndexValue = i;
            }
                //if scroll panel position is in between two values
            else if (currentScrollPosition >= textPositions[i] && currentScrollPosition <= textPositions[i+1])
            {
                foundPosition = true;
                
                currentStringValue = m_values[i].GetComponent<Text>().text; 
                currentIndexValue = i;
            }
            
            //if nothing matches
            else
            {

            }
        }
        


        if (foundPosition)
        {
            // Centre of the chosen entry: index 1 with top 100 and height 40 snaps to 100 + 40 +
            // 20 = 160.
            snapToPoint(textPositions[currentIndexValue] + (textHeight/2));
            alertAgeGate();
        }
            
        else
            Debug.LogError("Scroll value not found on GameObject: " + gameObject.name);
    }

    void snapToPoint(float point)
    {
        float currentPosition = m_PanelScroll.GetComponent<RectTransform>().localPosition.y;
        // Stops any snap still running so two coroutines don't fight over the panel position.
        if (m_lerp != null) StopCoroutine(m_lerp);
		m_lerp = StartCoroutine (lerpToPoint (currentPosition, point, snapTime));
        Debug.Log("Snapping to POINT: " + point);
    }
    

    public void snapToIndex(int index)
    {
        float currentPosition = m_PanelScroll.GetComponent<RectTransform>().localPosition.y;
        float height = m_values[0].GetComponent<RectTransform>().rect.height;
        float topValue = m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.top;
        // The centre of the entry, as checkPosition snaps to it. Example: top 100, index 2, height 40 gives 200.
        float point = topValue + (index * height) + (height/2);

		Debug.Log("Snapping to point in SNAPTOINDEX: " + point);
        if (m_lerp != null) StopCoroutine(m_lerp);
		m_lerp = StartCoroutine (lerpToPoint (currentPosition, point, snapTime));
    }

	/// <summary>
	/// Moves y in equal steps from firstPoint toward finalPoint and yields after each step. Because
	/// i / time never reaches 1, the last assignment lands exactly on finalPoint: time 4 visits 0,
	/// 0.25, 0.5 and 0.75 of the way, then the end. A time of 0 jumps straight there.
	/// </summary>
	public IEnumerator lerpToPoint(float firstPoint , float finalPoint, int time)
	{
		float nextPoint = 0;

		for (int i = 0; i < time; i++)
		{
			nextPoint = Mathf.Lerp (firstPoint, finalPoint, (float)i / (float)time);
 
			m_PanelScroll.GetComponent<RectTransform> ().localPosition = new Vector2 (m_PanelScroll.GetComponent<RectTransform> ().localPosition.x, nextPoint);

			yield return new WaitForSeconds (0.0f);
		}

		m_PanelScroll.GetComponent<RectTransform> ().localPosition = new Vector2 (m_PanelScroll.GetComponent<RectTransform> ().localPosition.x, finalPoint);

		StopCoroutine (m_lerp);
	}
    public string getStringValue()
    {
        return currentStringValue;
    }

    public int getIntValue()
    {
        // int.Parse throws if the selected text is not a whole number, or if no value has been set
        // yet.
        return int.Parse(currentStringValue);
    }

    public int getIndexValue()
    {
        return currentIndexValue;
    }


    /// <summary>
    /// Changes only the stored text; currentIndexValue keeps its old value.
    /// </summary>
    void setValueTo(int index)
    {
        currentStringValue = m_values[index].GetComponent<Text>().text;
    }

    /// <summary>
    /// Rebuilds the list in child order, so entry i is the panel's i-th child.
    /// </summary>
    public void repopulateValuesList()
    {
        m_values.Clear();
        foreach(Transform child in m_PanelScroll.transform)
        {
            m_values.Add(child.gameObject);
        }
    }

    void alertAgeGate()
    {
        m_myAgeGate.recalculate(myType);
    }

    /// <summary>
    /// Recomputes the sizes and animates over 40 frames to the centre of the first entry. The
    /// stored text becomes entry 0 at once, before the animation ends, and the age gate is not
    /// told.
    /// </summary>
    public void refresh()
    {
        if (m_values == null) {
            m_values = new List<GameObject>();
        }

        calculateListSizes();

        float topValue = m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.top;
        float textHeight = m_values[0].GetComponent<RectTransform>().rect.height; 

        m_lerp = StartCoroutine(lerpToPoint(m_PanelScroll.GetComponent<RectTransform>().localPosition.y, topValue + (textHeight/2), 40));

        setValueTo(0);
    }
}
