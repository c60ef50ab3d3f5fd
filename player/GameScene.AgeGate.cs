// The age gate under the share screen: three date selectors (day, month, year), the OK button and
// the success and failure popups.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameScene
{
    public UI_SwitchableScreen AgeGateScreen, AgeGateSuccess, AgeGateFailure;
    public UI_AgeGate AgeGate;

    // Entries are 40 high and the panels padded by half that, so entry i is centred at 40 + 40 i.
    const int EntryHeight = 40;

    void BuildAgeGate()
    {
        var share = Share.gameObject;
        AgeGateScreen = Screen<UI_SwitchableScreen>("AgeGatePopup", false, share);
        AgeGateSuccess = Popup("AgeGateSuccess", share, "Thank you!");
        AgeGateFailure = Popup("AgeGateFailure", share, "Sorry, please ask a grown-up.");
        var gate = AgeGateScreen.gameObject;
        AgeGate = gate.AddComponent<UI_AgeGate>();
        AgeGate.manager = Manager;
        AgeGate.mySwitchableScreen = AgeGateScreen;
        AgeGate.successScreen = AgeGateSuccess;
        AgeGate.failureScreen = AgeGateFailure;

        var day = Host.Prefab("DayEntry");
        day.AddComponent<RectTransform>().sizeDelta = new Vector2(200, EntryHeight);
        day.AddComponent<Text>();
        AgeGate.dayPrefab = day;

        // The selectors are the first children of their row, as the language ordering expects.
        var row = Obj("DatePicker", gate);
        row.AddComponent<HorizontalLayoutGroup>();
        AgeGate.daySelector = Selector("Day", row, UI_ScrollSelector.selectorType.Day);
        AgeGate.monthSelector = Selector("Month", row, UI_ScrollSelector.selectorType.Month);
        AgeGate.yearSelector = Selector("Year", row, UI_ScrollSelector.selectorType.Year);
        string[] months = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        foreach (var month in months)
            Txt(month, AgeGate.monthSelector.m_PanelScroll, month).rectTransform.sizeDelta = new Vector2(200, EntryHeight);

        Txt("AgeGateTitle", gate, "Please enter your date of birth");
        Btn("AgeGateOK", gate, AgeGate.checkAgeIsOver, "OK");
        Btn("AgeGateClose", gate, AgeGateScreen.Close);
    }

    /// <summary>A scroll panel (NAMESelector) whose content (NAMEPanel) stacks the entries; the end of a
    /// drag snaps it (EventTrigger EndDrag → checkPosition).</summary>
    UI_ScrollSelector Selector(string name, GameObject row, UI_ScrollSelector.selectorType type)
    {
        var go = Obj(name + "Selector", row);
        ((RectTransform)go.transform).sizeDelta = new Vector2(200, 3 * EntryHeight);
        go.AddComponent<Mask>();
        var panel = Obj(name + "Panel", go);
        panel.AddComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, EntryHeight / 2, EntryHeight / 2);
        var scroll = go.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)panel.transform;
        scroll.horizontal = false;
        var selector = go.AddComponent<UI_ScrollSelector>();
        selector.m_values = new List<GameObject>();
        selector.m_PanelScroll = panel;
        selector.m_myAgeGate = AgeGate;
        selector.myType = type;
        selector.snapTime = 10;
        On(go, EventTriggerType.EndDrag, selector.checkPosition);
        return selector;
    }
}
