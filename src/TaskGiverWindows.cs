/*
 * Offers one random quest. Enabling the window pauses the game, rebinds the buttons and shows the
 * chosen quest's description. Accept starts that quest through SetQuest, and either button resumes
 * play.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskGiverWindows : MonoBehaviour
{
	public Button AcceptQuest;
	public Button[] Cancels;
	public Text Description;

	private int _idQuest;

	void OnEnable()
	{
		MainConroller.Instance.Pause();
		// Cleared first so that re-enabling the window doesn't stack listeners.
		AcceptQuest.onClick.RemoveAllListeners();
		AcceptQuest.onClick.AddListener(Accept);
		foreach (Button b in Cancels)
		{
			b.onClick.RemoveAllListeners();
			b.onClick.AddListener(CloseWindows);
		}

		_idQuest = MainConroller.Instance.quest_controller.RandomQuest(); 
		Description.text = MainConroller.Instance.quest_controller.QuestsList[_idQuest].description;

	}

	void CloseWindows()
	{
		MainConroller.Instance.Play(true);
		this.gameObject.SetActive(false);
	}
	void Accept()
	{
		//Ставим квест
		MainConroller.Instance.quest_controller.SetQuest(_idQuest);
		
		this.gameObject.SetActive(false);
		MainConroller.Instance.Play(true);
	}
}
