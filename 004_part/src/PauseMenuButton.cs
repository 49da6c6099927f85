/*
 * When its button is pressed, reactivates the PauseMenu object it looked up at start and asks that
 * object to show the pause page.
 */
using UnityEngine;

public class PauseMenuButton : MonoBehaviour 
{
	GameObject _pauseMenu;
	
	void Start() 
	{
		_pauseMenu = GameObject.Find ("PauseMenu");
	}
	
	void OnButtonPressed(Vector3 v)
	{
		if (_pauseMenu != null)
		{
			_pauseMenu.SetActive(true);
			_pauseMenu.SendMessage("ShowPauseMenu");
		}
	}
}
