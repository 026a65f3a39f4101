/*
 * Loads the configured back and next scenes, showing a loading panel first, and maps the Escape
 * key to going back or, on the title scene, to opening an exit dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NavigationManager : MonoBehaviour 
{
	public string sceneToGoBack;
	public string sceneToGoNext;

	public bool isTitleScene;

	public GameObject exitDialog;

	public GameObject loadingPanel;

	void Start()
	{
		if (exitDialog != null) 
		{
			exitDialog.SetActive (false);
		} 
	}

	void Update ()
	{
		// Requires exitDialog to be set when isTitleScene is true.
		if (Input.GetKeyDown(KeyCode.Escape) && isTitleScene) 
		{
			exitDialog.SetActive (true);
		} 
		else if (Input.GetKeyDown(KeyCode.Escape))
		{
			ButtonBackClick ();
		}
	}

	public void ButtonNextClick()
	{
		loadingPanel.SetActive (true);
		SceneManager.LoadScene (sceneToGoNext);
	}

	public void ButtonBackClick()
	{
		loadingPanel.SetActive (true);
		SceneManager.LoadScene (sceneToGoBack);
	}

	public void ExitGame()
	{
		exitDialog.SetActive (false);
		// Exiting moves the Android activity to the background through moveTaskToBack instead of
		// quitting the application.
		using (AndroidJavaClass curActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject activity = curActivity.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call<bool> ("moveTaskToBack", true);
		}
	}
		
	public void CloseExitDialog()
	{
		exitDialog.SetActive (false);
	}
}
