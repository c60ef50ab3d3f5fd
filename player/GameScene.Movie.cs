// Making the movie: the video player's transition states and the storage-error popup that
// RecordFullStory opens when the phone is short of space.
using UnityEngine;

public partial class GameScene
{
    void BuildMovie(GameObject game)
    {
        VideoPlayer.m_transition.AddState("In", 0.5f);
        VideoPlayer.m_transition.AddState("Out", 0.5f);
        Manager.GetComponent<RecordFullStory>().storageErrorPopup = Popup("StorageError", game, "Not enough space to make your movie");
    }
}
