using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Tracks saved story files in the persistent data folder, capped at maxStoryCount slots.
/// </summary>
public class StoryDataManager {

    private List<string> existingFilepaths;

    private int lastStoryNumber;
    public int maxStoryCount = 8;

    // Our save file extensions and basenames
    public string filenamePrefix = "story_";
    public string filenameSuffix = "story";
    public string metadataSuffix = ".meta";
    
    // Our key stored in prefs
    private string lastStoryNumberKey = "last_story_number";

    public StoryDataManager()
    {
        // Stories are numbered upward from this stored counter; it is never lowered, so numbers of
        // deleted stories are not reused.
        lastStoryNumber = PlayerPrefs.GetInt(lastStoryNumberKey, 0);
        // Overrides the field default of 8 with the configured limit.
        maxStoryCount = Singleton<Config>.Instance.m_maxStories;
        existingFilepaths = new List<string>();
        PopulateFilepathList();
    }

    // Returns the list of ALL filepaths that are confirmed to exist in the persistent data folder, according to 
    // the documents on disk rather than PlayerPrefs.
    public List<string> GetFiles(){
        return existingFilepaths;
    }


    private void PopulateFilepathList(){
        existingFilepaths.Clear();
        // Inclusive bound: index lastStoryNumber is the newest story, so it must be checked too.
        for(int i = 0; i <= lastStoryNumber; i++){
            string path = GenerateFilepathForIndex(i);
            if(File.Exists(path)){
                existingFilepaths.Add(path);
            }
        }
    }

    /// <summary>
    /// Deletes one incomplete story per pass and recurses, because DeleteStory changes
    /// existingFilepaths and the loop cannot continue over it safely.
    /// </summary>
    public void RemoveIncompleteStories(){
        Debug.LogSpam("REMOVE INCOMPLETES!");
        if(existingFilepaths.Count > 0){
            // First we find a path that we need to delete, looping through
            // all the paths. Then we delete that one, THEN remove it from the list (within the delete method)
            string pathToDelete = null;
            for(int i = 0; i < existingFilepaths.Count; i++){
                string currentPath = existingFilepaths[i];
                StoryMetadata meta = LoadStoryMetadataForStorypath(currentPath);
                // Stories whose metadata loads as null are kept, not treated as incomplete.
                if(meta == null){
                    continue; //no metadata? Ignore.
                } else {
                    if(!meta.completed){
                        Debug.LogSpam("FOUND AN INCOMPLETE!");
                        pathToDelete = currentPath;
                        break;
                    }
                }
            }
            //now check for empty
            if(!string.IsNullOrEmpty(pathToDelete)){
                Debug.LogSpam("DELET DIS");
                DeleteStory( pathToDelete, /*cleanup=*/true);
                // Each call removes one path from the list, so the recursion ends once no
                // incomplete story remains.
                RemoveIncompleteStories(); //do it all again if we found something and deleted it.
            }
        }
    }


    public bool EmptySaveSlotExists(){
        // A slot is free only while fewer than maxStoryCount stories exist, e.g. 7 of 8.
        return existingFilepaths.Count < maxStoryCount;
    }


    // Removes the story at the specified filepath, including meta data file.
    public void DeleteStory(string path, bool cleanup){
        // Delete the story's contents
        if(File.Exists(path)){

            // Load metadata, delete the webM
            StoryMetadata meta = LoadStoryMetadataForStorypath(path);
            // The metadata is read before its file is deleted below; without it there is no video to delete.
            Debug.LogSpam("<color=yellow>ready to delete the video. the path is " + (meta != null ? meta.videoFilepath : null) + "</color>");
            if(meta != null && meta.videoFilepath != null && meta.videoFilepath != string.Empty){
                // videoFilepath is stored relative to the persistent data folder.
                string testWebmPath = Path.Combine(Application.persistentDataPath, meta.videoFilepath);
                if(File.Exists(testWebmPath)){
                    File.Delete(testWebmPath);
                }   
            }
            meta = null; //end loading metadata        
            // Delete the meta file
            string metapath = path + metadataSuffix;
            if(File.Exists(metapath)){
                File.Delete(metapath);
            }

            // Delete all the story's audio
            Story s = LoadStory(path);
            foreach(var o in s.objects){
                if(o.audioFilename != null && o.audioFilename != string.Empty){
                    // Audio filenames are also relative to the persistent data folder.
                    string audioPath = Path.Combine(Application.persistentDataPath, o.audioFilename);
                    Debug.LogSpam("<color=yellow>prepping to delete audio with path: " + audioPath + "</color>");
                    if(File.Exists(audioPath)){
                        File.Delete(audioPath);
                    }
                }                
            }
            s = null;

            // Now finally delete the file itself
            File.Delete(path);
        }

        // Remove the file name from the list
        existingFilepaths.Remove(path);
        
    }

    /// <summary>
    //  Works incrementally from the latest created story, until it finds one that doesnt exist yet. 
    //  Does not reuse filepaths if some of the stories before it have been deleted.
    /// </summary>
    public string FindFirstUnusedStoryFilepath() {

        // No new path once every slot is taken, as EmptySaveSlotExists counts them. The files are counted
        // again, as another manager (My Stories) may have deleted a story since this list was read.
        PopulateFilepathList();
        if(existingFilepaths.Count >= maxStoryCount){
            return null;
        }

        // Only lastStoryNumber + 1 is tried; if that file exists, the result is null and no later
        // index is tried.
        string path = GenerateFilepathForIndex(lastStoryNumber + 1);
        Debug.LogSpam("findfirstunusedstoryfilepath. lastStoryNumber = " + lastStoryNumber + " and so path = " + path);
        if(!File.Exists(path)){            
            // The counter is persisted right away, so a reserved number stays used even if the
            // save then fails.
            lastStoryNumber++;
            PlayerPrefs.SetInt(lastStoryNumberKey, lastStoryNumber);
            PlayerPrefs.Save();
            Debug.LogSpam("first unused filepath found! its: " + path);
            return path;
        }
        return null;
    }

    private string GenerateFilepathForIndex(int i){
        // Example: index 3 gives "story_3.story".
        string filename = filenamePrefix + i + "." + filenameSuffix;
        string path = Application.persistentDataPath + "/" + filename;
        return path;
    }

    public static string GetFilenameForPath(string path){
        Debug.LogSpam("<color=yellow> path for getting filename from = " + path + "</color>");
        int basePathLength = Application.persistentDataPath.Length;
        // Assumes the path starts with persistentDataPath followed by one separator, as
        // GenerateFilepathForIndex builds it.
        basePathLength += 1; // To remove the trailing "/" too
        string filename = path.Remove(0, basePathLength);
        return filename;
    }

    //  Load our game state from disk if something was saved previously, returning null if no saved games exist.
    public Story LoadStory(string path){

        // If we've never saved, return null
        if(!File.Exists(path)) {
            return null;
        }
        
        // We use our helper script EasySerializer to read the file back into a C# object.

        // Cast into our Story class, as DeserializeObjectFromFile returns a System.Object type.
        Story state = EasySerializer.DeserializeObjectFromFile(path) as Story;

        // Resort the list of our objects so we can overwrite them with any newly added ones.
        state.objects.Sort();
        return state;
    }

    // Loads the metadata belonging to the story at path. Up to the callee to dispose of the metadata 
    // when ready.
    public StoryMetadata LoadStoryMetadataForStorypath(string path){
        // Checks that the story file exists, not the meta file.
        if(!File.Exists(path)) {
            return null;
        }
        // The metadata sits beside the story as "<story path>.meta".
        path = path + metadataSuffix;
        StoryMetadata meta = EasySerializer.DeserializeObjectFromFile(path) as StoryMetadata;
        return meta;
    }

    public string SaveStoryForFilepath(Story s, StoryMetadata meta, string path){
        
        // If we didn't specify where to save it (filepath is null)
        // then we'll save it to the documents folder in a newly generated path (takes index into account)
        if(path == null){            
            path = FindFirstUnusedStoryFilepath();
            if(path == null){
                // Null tells the caller that no new file path could be reserved.
                return null;
            }
        }

        EasySerializer.SerializeObjectToFile(s, path);
        // And save the meta data along with it
        string metaPath = path + metadataSuffix;
        EasySerializer.SerializeObjectToFile(meta, metaPath);

        // Add it to our list of keys if it's not already in there (Say we are overwriting a scene, for example)
        if(!existingFilepaths.Contains(path)){
            existingFilepaths.Add(path);
        }

        return path;
    }
}
