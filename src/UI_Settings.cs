/*
 * Drives the settings screen: the language preview, the language popup button, the sound toggle
 * and the links to terms and privacy pages. On each enable it refreshes the preview from
 * UI_LanguagePopup.GetLanguageTitle, hides the popup and redraws the sound toggle from UI_Audio's
 * stored value. It also refreshes the preview whenever the localisation manager applies a
 * language. Choosing an entry in the popup calls SetLanguage with an index into m_languages, which
 * the popup fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Settings : MonoBehaviour {
    public Image m_audio;
    public Sprite m_audioOn;
    public Sprite m_audioOff;
    public Text m_soundOnText;
    public Text m_soundOffText;
    public Text m_currentLanguageText;
    public Button m_languagesBtn;
    public Button m_terms;
    public Button m_privacy;
    public List<SystemLanguage> m_languages;
    public UI_LanguagePopup m_languagePopup;
    Font m_currentfont;


    void Start()
    {

        if (m_currentLanguageText != null)
        {
            m_currentfont = m_currentLanguageText.font;
        }
        LocalisationManager.languageApplied += UpdatePreview;
        // Get and assign web
        LocalWebpage web = Singleton<UI_ScreenHandler>.Instance.GetComponent<LocalWebpage>();

        m_languagesBtn.onClick.RemoveListener(() => ShowLanguages());
        m_languagesBtn.onClick.AddListener(() => ShowLanguages());
        m_terms.onClick.AddListener(() => web.ShowTerms());
        m_privacy.onClick.AddListener(() => web.ShowPrivacy());
    }
    void OnEnable()
    {
        Initialise();
    }


    void Initialise()
    {
        UpdatePreview();
        // The popup starts hidden each time the screen is shown; ShowLanguages opens it again
        // through Initialise.
        m_languagePopup.gameObject.SetActive(false);
        SetAudioToggle();
        int currentAudio = Singleton<UI_Audio>.Instance.GetAudio();
        Debug.Log(currentAudio + " <= current audio");

    }
    void OnDestroy()
    {
        LocalisationManager.languageApplied -= UpdatePreview;
    }


    void UpdatePreview()
    {

        string newText = m_languagePopup.GetLanguageTitle();
        // Upper-cased before display; GetLanguageTitle returns "nope" when no asset matches the
        // current language, which shows as "NOPE".
        newText = newText.ToUpper(); 
        Debug.Log(newText);
        m_currentLanguageText.text = newText;
        m_currentLanguageText.GetComponent<LocalisedText>().Localise();
        
       


    }

    public void ShowLanguages()
    {
        m_languagePopup.Initialise(this);
    }
    public void SetLanguage(int lang)
    {
        // lang must be a valid index into m_languages.
        Singleton<LocalisationManager>.Instance.SetLanguage(m_languages[lang]);
        Singleton<LocalisationManager>.Instance.CollectFields();
        UpdatePreview();
    }

    public void SetAudioToggle()
    {
        int currentAudio = Singleton<UI_Audio>.Instance.GetAudio();
        Debug.Log(currentAudio + " <= current audio");
        // A stored value of 1 means sound on, and any other value draws the off state. The active
        // label gets the first colour and sits at y 2; the inactive one gets the second colour at
        // y -3.
        if (currentAudio == 1) { 
             m_audio.sprite = m_audioOn;
            // Colour channels are written as byte/255f so the division is floating point; 224/255f
            // is about 0.878, whereas 224/255 would be integer 0.
            m_soundOnText.color = new Color(224/255f, 38 / 255f, 38 / 255f, 255/255f);
            m_soundOffText.color = new Color(126 / 255f, 26 / 255f, 57 / 255f, 1);
            m_soundOnText.rectTransform.localPosition = new Vector3(m_soundOnText.rectTransform.anchoredPosition.x, 2, 0);
            m_soundOffText.rectTransform.localPosition = new Vector3(m_soundOffText.rectTransform.anchoredPosition.x, -3, 0);
        }
        else
        {
            m_audio.sprite = m_audioOff;
            m_soundOffText.color = new Color(224 / 255f, 38 / 255f, 38 / 255f, 255 / 255f);
            m_soundOnText.color = new Color(126 / 255f, 26 / 255f, 57 / 255f, 1);

            m_soundOffText.rectTransform.localPosition = new Vector3(m_soundOffText.rectTransform.anchoredPosition.x, 2, 0);
            m_soundOnText.rectTransform.localPosition = new Vector3(m_soundOnText.rectTransform.anchoredPosition.x, -3, 0);
        }
    }

    public void ToggleAudio()
    {
        int currentAudio = Singleton<UI_Audio>.Instance.GetAudio();
        Debug.Log(currentAudio + " <= current audio");

        // Draws the opposite of the stored state, using the same layout as SetAudioToggle, then
        // stores the new value: 1 becomes 0 and anything else becomes 1.
        if (currentAudio == 1)
        {
            // Toggle off
            m_audio.sprite = m_audioOff;
            m_soundOffText.color = new Color(224 / 255f, 38 / 255f, 38 / 255f, 255 / 255f);
            m_soundOnText.color = new Color(126 / 255f, 26 / 255f, 57 / 255f, 1);
            m_soundOffText.rectTransform.localPosition = new Vector3(m_soundOffText.rectTransform.anchoredPosition.x, 2, 0);
            m_soundOnText.rectTransform.localPosition = new Vector3(m_soundOnText.rectTransform.anchoredPosition.x, -3, 0);
            Singleton<UI_Audio>.Instance.SetAudio(0);
        }
        else
        {
            // Toggle on
            m_audio.sprite = m_audioOn;
            m_soundOnText.color = new Color(224 / 255f, 38 / 255f, 38 / 255f, 255 / 255f);
            m_soundOffText.color = new Color(126 / 255f, 26 / 255f, 57 / 255f, 1);
            m_soundOnText.rectTransform.localPosition = new Vector3(m_soundOnText.rectTransform.anchoredPosition.x, 2, 0);
            m_soundOffText.rectTransform.localPosition = new Vector3(m_soundOffText.rectTransform.anchoredPosition.x, -3, 0);
            Singleton<UI_Audio>.Instance.SetAudio(1);
        }
    }
}
