// The name screen that the movie ends on, with its blocklists, and the share screen with its
// confirm and instructions popups and the age gate.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>
    /// Set in BuildShare.
    /// </summary>
    public UI_NameStory NameStory;
    /// <summary>
    /// Set in BuildShare.
    /// </summary>
    public UI_SwitchableScreen ShareInstructions;

    void BuildShare()
    {
        var name = NameScreen.gameObject;
        NameStory = name.AddComponent<UI_NameStory>();
        Txt("NameTitle", name, "Name your story");
        var field = Obj("NameInput", name).AddComponent<InputField>();
        field.textComponent = Txt("NameText", field.gameObject);
        field.placeholder = Txt("NamePlaceholder", field.gameObject, "Type a name");
        // CheckInput runs on every change to the field's text.
        field.onValueChanged.AddPersistentListener(NameStory.CheckInput);
        // ClearPlaceholder runs when the field is tapped, through an EventTrigger entry that On
        // adds.
        On(field.gameObject, EventTriggerType.PointerClick, NameStory.ClearPlaceholder);
        NameStory.m_inputField = field;
        NameStory.m_confirmButton = Btn("ConfirmNameButton", name);
        NameStory.m_buttonImage = Img("ConfirmNameImage", NameStory.m_confirmButton.gameObject);
        NameStory.m_tick = Blank("Tick");
        NameStory.m_cross = Blank("Cross");
        NameStory.m_badLanguageText = Txt("BadNameText", name, "Please choose another name");
        // The bad-name warning starts hidden.
        NameStory.m_badLanguageText.enabled = false;
        // Only English and French blocklists are loaded, although the settings offer twelve
        // languages.
        NameStory.m_lists = new List<BlacklistObject> { Blacklist(SystemLanguage.English), Blacklist(SystemLanguage.French) };
        // Share was created in BuildCore, so it already exists here.
        NameStory.m_sharePanel = Share;

        var share = Share.gameObject;
        Txt("ShareTitle", share, "Share your story");
        Share.m_doShare = Btn("ShareButton", share);
        Share.m_cancelShare = Btn("CancelShareButton", share);
        Share.m_instructions = Btn("InstructionsButton", share);
        // Reached with GoToScreen, so a screen of its own; its button goes back to the share screen.
        var confirm = Share.m_confirmPopup = Screen<UI_SwitchableScreen>("ShareConfirmPopup", true);
        Txt("ShareConfirmText", confirm.gameObject, "Your story is in your videos");
        Btn("ShareConfirmClose", confirm.gameObject, confirm.ReturnToPrevious);
        // Unlike the confirm popup, the instructions popup sits under the share screen and is not
        // top-level.
        ShareInstructions = Screen<UI_SwitchableScreen>("ShareInstructionsPopup", false, share);
        var howTo = ShareInstructions.gameObject.AddComponent<UI_ShareHowToScreen>();
        howTo.m_display = Img("ShareHowToImage", ShareInstructions.gameObject);
        howTo.m_android = Blank("ShareHowToAndroid");
        Btn("ShareInstructionsClose", ShareInstructions.gameObject, ShareInstructions.Close);
        Share.m_instructionsPopup = ShareInstructions;
        // Start calls BuildAgeGate just before BuildShare.
        Share.m_ageGate = AgeGateScreen;
    }

    /// <summary>A blocklist read from the shipped Blacklist.xml, as the editor's context menu does.</summary>
    static BlacklistObject Blacklist(SystemLanguage lang)
    {
        var list = Asset<BlacklistObject>("Blacklist" + lang);
        list.m_lang = lang;
        list.m_list = new List<string>();
        // The list starts empty, and LoadBlacklist reads its file from the application's base
        // directory plus a slash.
        list.m_listFilePath = AppContext.BaseDirectory + "/";
        list.LoadBlacklist();
        return list;
    }
}
