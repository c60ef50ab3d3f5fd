/*
 * Wires the terms and privacy buttons to the LocalWebpage on the UI_ScreenHandler singleton,
 * removing earlier listeners first so only these run. SetPrefs stores Startup.completeKey under
 * Startup.firstUseKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TermsPopup : MonoBehaviour
{
    public Button m_privacy;
    public Button m_terms ;
    
    void Start()
    {
        LocalWebpage web = Singleton<UI_ScreenHandler>.Instance.GetComponent<LocalWebpage>();
        m_terms.onClick.RemoveAllListeners();
        m_privacy.onClick.RemoveAllListeners();
        m_terms.onClick.AddListener(() => { web.ShowTerms(); });
        m_privacy.onClick.AddListener(() => { web.ShowPrivacy(); });
    }

    public void SetPrefs()
    {
        PlayerPrefs.SetString(Startup.firstUseKey, Startup.completeKey);
    }
}
