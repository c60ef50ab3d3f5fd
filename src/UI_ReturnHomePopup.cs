/*
 * Wires the confirm button of a return popup to go home, go to my stories, or go back to the edit
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ReturnHomePopup : MonoBehaviour
{
    public enum destination
    {
        mystories,
        home,
        editMode
    }

    public Button m_confirm;
    public UI_GameScreenHandler m_handler;
    public destination m_goesHome;

    public void Initialise(destination target)
    {
        m_goesHome = target;

        // Removing the old listeners first keeps an earlier destination from also running on
        // confirm.
        m_confirm.onClick.RemoveAllListeners();

        if (m_goesHome == destination.home) m_confirm.onClick.AddListener(()=> m_handler.CloseAndSwitch(m_handler.m_homePanel));
        if (m_goesHome == destination.mystories) m_confirm.onClick.AddListener(() => m_handler.CloseAndSwitch(m_handler.m_myStoriesPanel));
        if (m_goesHome == destination.editMode) m_confirm.onClick.AddListener(() => ClearGame());
    }

    void ClearGame()
    {
        Debug.LogSpam("Pow");
        m_handler.ShowEditScreen();
    }
}
