// My Stories: the list of saved stories with new-story slots, the story popup and the delete confirmation.
using UnityEngine;

public partial class GameScene
{
    public UI_LoadStoryPopup StoryPopup;
    public UI_SwitchableScreen DeleteStoryPopup;

    void BuildStories()
    {
        var stories = MyStories.gameObject;
        MyStories.m_screenHandler = Game;
        MyStories.m_intro = Home;
        MyStories.m_storyHolder = Obj("StoryHolder", stories).transform;
        Btn("StoriesHomeButton", stories, () => MyStories.GoToScreen(Home.gameObject));

        var button = Host.Prefab("StorySelectButton");
        button.AddComponent<RectTransform>();
        var select = button.AddComponent<UI_StorySelectButton>();
        select.m_butt = Btn("StoryButton", button);
        select.m_bg = select.m_butt.image;
        select.m_title = Txt("StoryTitle", button);
        select.m_title.gameObject.AddComponent<LocalisedText>();
        select.m_delete = Btn("StoryDeleteButton", button);
        MyStories.m_storyButton = button;

        var newButton = Host.Prefab("StoryNewButton");
        newButton.AddComponent<RectTransform>();
        newButton.AddComponent<UI_StoryNewButton>().m_button = Btn("NewStorySlotButton", newButton);
        MyStories.m_newButton = newButton;

        StoryPopup = Screen<UI_LoadStoryPopup>("LoadStoryPopup", false, stories);
        var popup = StoryPopup.gameObject;
        StoryPopup.m_load = MyStories;
        StoryPopup.m_shareScreen = Share.gameObject;
        StoryPopup.m_play = Btn("PlayStoryButton", popup, StoryPopup.ForceClose);
        StoryPopup.m_edit = Btn("EditStoryButton", popup, StoryPopup.ForceClose);
        StoryPopup.m_share = Btn("ShareStoryButton", popup);
        StoryPopup.m_delete = Btn("DeleteStoryButton", popup);
        foreach (var b in new[] { StoryPopup.m_play, StoryPopup.m_edit, StoryPopup.m_share })
            b.gameObject.AddComponent<ButtonEX>();
        Btn("LoadStoryClose", popup, StoryPopup.Close);
        MyStories.m_popup = StoryPopup;

        DeleteStoryPopup = Screen<UI_SwitchableScreen>("DeleteStoryPopup", false, stories);
        var confirm = DeleteStoryPopup.gameObject;
        Btn("DeleteYesButton", confirm, () => { MyStories.DeleteCurrent(); DeleteStoryPopup.Close(); });
        Btn("DeleteNoButton", confirm, DeleteStoryPopup.Close);
        MyStories.m_deletePopup = DeleteStoryPopup;
    }
}
