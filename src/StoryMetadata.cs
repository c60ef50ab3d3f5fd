/*
 * Serializable per-story record of name, video path, preview background id and completion flag;
 * new instances start uncompleted.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StoryMetadata
{
	public string name;
	public string videoFilepath;
	public int previewBackgroundId;
	public bool completed;

	public StoryMetadata(){
		completed = false;
	}
};
