using UnityEngine;

/// <summary>
/// Shows the chosen background behind the stage: its full image, and its animation (if it has
/// one) spawned under the background holder. The old animation plays its outro and BGRemover
/// removes it.
/// </summary>
public class BackgroundManager : Singleton<BackgroundManager> {
    public BackgroundLibrary m_library;
    public BackgroundObject m_defaultBackground;
    /// <summary>
    /// Shows the full image of the current background
    /// </summary>
    public SpriteRenderer m_fullImage;
    public BackgroundHolder m_holder;
    public int m_backgroundId;

    BackgroundObject m_current;
    GameObject m_animation;

    /// <summary>
    /// An id not in the library shows the default background.
    /// </summary>
    public void SetBackground(int id, bool isStart)
    {
        SetBackground(GetBackground(id), isStart);
    }

    /// <summary>
    /// isStart plays the intro and outro animations; otherwise the change is immediate.
    /// </summary>
    public void SetBackground(BackgroundObject background, bool isStart)
    {
        if (background == null)
        {
            background = m_defaultBackground;
        }
        m_backgroundId = background.m_id;
        if (background == m_current)
        {
            return;
        }
        Debug.LogSpam("Background: " + background.name);
        m_current = background;
        m_fullImage.sprite = background.m_fullImage;

        if (m_animation != null)
        {
            UI_BGAnimationHandler old = m_animation.GetComponent<UI_BGAnimationHandler>();
            if (isStart && old != null)
            {
                old.PlayOutro();
            }
            else
            {
                Destroy(m_animation);
            }
            m_animation = null;
        }
        if (background.m_animation != null)
        {
            m_animation = ObjectUtils.SpawnAndParent(background.m_animation, m_holder.gameObject);
            UI_BGAnimationHandler handler = m_animation.GetComponent<UI_BGAnimationHandler>();
            if (isStart && handler != null)
            {
                handler.PlayIntro();
            }
        }
    }

    /// <summary>
    /// The small picture of a background for story and scene buttons.
    /// </summary>
    public Sprite GetPreviewImage(int id)
    {
        BackgroundObject background = GetBackground(id);
        return background.m_icon != null ? background.m_icon : background.m_fullImage;
    }

    BackgroundObject GetBackground(int id)
    {
        BackgroundObject found = m_library.m_lib.Find(b => b.m_id == id);
        if (found == null && id != m_defaultBackground.m_id)
        {
            Debug.LogWarning("No background with id " + id);
        }
        return found != null ? found : m_defaultBackground;
    }
}
