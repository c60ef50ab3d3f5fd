/*
 * On each enable, rewrites the sibling Text in upper or lower case according to m_type; normal and
 * sentenceCase leave it unchanged.
 */
using UnityEngine; 
using UnityEngine.UI;

public class UI_TextHandler : MonoBehaviour 
{  
  public enum textType
  {
    normal,
    allCaps,
    allLower,
    sentenceCase
  }
  public textType m_type;
  private Text m_text => GetComponent<Text>();

  private void OnEnable()
  {
    if (m_type == textType.allCaps)
    {
        m_text.text = m_text.text.ToUpper();
    }
    if (m_type == textType.allLower)
    {
        m_text.text = m_text.text.ToLower();
    }
  }
}
