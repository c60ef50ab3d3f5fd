// My Stories: the list of saved stories with new-story slots, the story popup and the delete confirmation.
using UnityEngine;

public partial class GameScene
{
    void BuildStories()
    {
        var stories = MyStories.gameObject;
        // The list hands screen switches to the game screen handler and uses Home as its intro
        // screen.
        MyStories.m_screenHandler = Game;
        MyStories.m_intro = Home;
        MyStories.m_storyHolder = Obj("StoryHolder", stories).transform;
        // Home is top-level, created in BuildCore, so it can be a GoToScreen target.
        Btn("StoriesHomeButton", stories, () => MyStories.GoToScreen(Home.gameObject));

        // A prefab, not a scene object, which the list uses as the template for each saved story's
        // button.
        var button = Host.Prefab("StorySelectButton");
        button.AddComponent<RectTransform>();
        var select = button.AddComponent<UI_StorySelectButton>();
        select.m_butt = Btn("StoryButton", button);
        select.m_bg = select.m_butt.image;
        select.m_title = Txt("StoryTitle", button);
        select.m_title.gameObject.AddComponent<LocalisedText>();
        select.m_delete = Btn("StoryDeleteButton", button);
        // The title gets a LocalisedText with no asset.
        MyStories.m_storyButton = button;

        var newButton = Host.Prefab("StoryNewButton");
        newButton.AddComponent<RectTransform>();
        newButton.AddComponent<UI_StoryNewButton>().m_button = Btn("NewStorySlotButton", newButton);
        MyStories.m_newButton = newButton;

        var load = Screen<UI_LoadStoryPopup>("LoadStoryPopup", false, stories);
        var popup = load.gameObject;
        // The popup points back at the list and keeps the share screen's object.
        load.m_load = MyStories;
        load.m_shareScreen = Share.gameObject;
        // Play and edit close the popup with ForceClose, while the close button uses Close.
        load.m_play = Btn("PlayStoryButton", popup, load.ForceClose);
        load.m_edit = Btn("EditStoryButton", popup, load.ForceClose);
        load.m_share = Btn("ShareStoryButton", popup);
        load.m_delete = Btn("DeleteStoryButton", popup);
        // Of the popup's four buttons, delete alone gets no ButtonEX.
        foreach (var b in new[] { load.m_play, load.m_edit, load.m_share })
            b.gameObject.AddComponent<ButtonEX>();
        Btn("LoadStoryClose", popup, load.Close);
        MyStories.m_popup = load;

        var delete = MyStories.m_deletePopup = Screen<UI_SwitchableScreen>("DeleteStoryPopup", false, stories);
        // DeleteCurrent runs before the confirmation closes.
        Btn("DeleteYesButton", delete.gameObject, () => { MyStories.DeleteCurrent(); delete.Close(); });
        Btn("DeleteNoButton", delete.gameObject, delete.Close);
    }
}
