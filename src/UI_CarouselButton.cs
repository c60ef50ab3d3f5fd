/*
 * Page indicator that jumps its carousel to its own index when clicked and grows to activeSize
 * while it is the current page, shrinking back to normalSize otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CarouselButton : MonoBehaviour
{
    public UI_Carousel myCarousel;
    public int index;
    public bool isActive;
    public float normalSize = 60, activeSize = 80;

    public void changeCarouselPage()
    {
        myCarousel.shiftToIndex(index);
    }

    public void setIsActive(bool value)
    {
        isActive = value;
        if (isActive)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(activeSize, activeSize);
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(normalSize, normalSize);
        }
    }
}
