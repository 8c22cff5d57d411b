/*
 * Shows a loading screen and loads a scene by name in the background. LoadLevel turns on the
 * singleton's Back object and starts a coroutine that copies the load's progress into the Progress
 * slider each frame until the load finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
public class Loading : MonoBehaviour {
	
	#region Instance

	private static Loading instance = null;
	
	public static Loading Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Loading>();
			}

			if (instance == null)
			{
				instance = new GameObject().AddComponent<Loading>();
			}

			return instance;
		}
	}

	#endregion

	public GameObject Back;
	
	public Slider Progress;
	
	public static void LoadLevel(string LevelName)
	{
		Instance.Back.SetActive(true);
		
		Instance.StartCoroutine(Instance.cr_LoadLevel(LevelName));
	}
	
	IEnumerator cr_LoadLevel(string LevelName)
	{
		// Waiting for the end of the frame lets the newly activated Back panel draw before the
		// load starts.
		yield return new WaitForEndOfFrame();
		
		AsyncOperation ao = SceneManager.LoadSceneAsync(LevelName);
		
		while(!ao.isDone)
		{
			Progress.value = ao.progress;
			
			yield return null;
		}
		
		yield return null;
		
		ao.allowSceneActivation = true;
	}
}
