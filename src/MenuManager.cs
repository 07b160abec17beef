using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu canvas: pop-ups, the dialog and the loading screen. disabledObjects holds the pop-ups that
/// start hidden; index 4 is the dialog.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public GameObject loadingHolder;
	public GameObject[] disabledObjects;
	public Text dialogTitle;
	public Text dialogMessage;

	public void ShowPopUpMenu(GameObject popUp)
	{
		popUp.SetActive(true);
		popUp.GetComponent<Menu>().IsOpen = true;
	}

	public void ShowPopUpDialogTitleText(string title)
	{
		dialogTitle.text = title;
	}

	public void ShowPopUpDialogCustomMessageText(string message)
	{
		dialogMessage.text = message;
		ShowPopUpMenu(disabledObjects[4]);
	}

	public void LoadSceneWithLoading(string sceneName)
	{
		loadingHolder.SetActive(true);
		Application.LoadLevel(sceneName);
	}
}
