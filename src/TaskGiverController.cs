/*
 * Keeps several quests running at once. SetQuest copies a template from QuestsList, builds a
 * QuestControll and a QuestGiverUi row, links them and makes the new quest current. Init's
 * handlers walk ActiveQuestsList on bot deaths and meals, decrement matching counts and call each
 * quest's Progress. Completed quests raise OnCompleteQuest and are then destroyed and removed by
 * DeleteCompletedQuest. Update points the arrow at the current quest's point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaskGiverController : MonoBehaviour
{
    [Header("Quests")]
    public List<Quest> QuestsList;
    [Header("ActualQuests")]
    public List<QuestControll> ActiveQuestsList;

    public Quest CurrentQuest;

    [Header("GameObjects")]
    public GameObject QuestsGui;
    public Transform arrow;

    [Header("Prefabs")]
    public GameObject PrfQuest;
    public GameObject PrfQuestGui;

    public event Action<QuestControll> OnCompleteQuest;

    Vector3 tmpVect3 = new Vector3();
	BotController botController;

	public void Init()
	{
		BotController.Instance.OnDeath += (NPCBehaviour obj) =>
		{

			// Iterates over a snapshot, because Progress can complete a quest and
			// DeleteCompletedQuest then removes it from ActiveQuestsList.
			foreach (QuestControll quest in ActiveQuestsList.ToList())
			{
				// Unlike TaskController, KillThemAll here also needs a matching key.
				if (quest.CurrentQuest.action_req == TaskAction.Kill || quest.CurrentQuest.action_req == TaskAction.Save || quest.CurrentQuest.action_req == TaskAction.KillThemAll)
					foreach (var key in obj.task_key)
					{
						if (key == quest.CurrentQuest.quest_key_value.quest_key && quest.CurrentQuest.quest_key_value.value > 0)
						{
							if ((quest.CurrentQuest.ZoneReq && quest.Correct_zone) || !quest.CurrentQuest.ZoneReq)
							{
								quest.CurrentQuest.quest_key_value.value -= 1;
								obj.dontDestroy = false;
								quest.Progress();
							}
						}
					}
			}
			DeleteCompletedQuest();
		};

		BotController.Instance.OnEated += (NPCBehaviour obj) =>
		{
			foreach (QuestControll quest in ActiveQuestsList.ToList())
			{
				if (quest.CurrentQuest.action_req == TaskAction.Eat)
				{
					var tk = quest.CurrentQuest.quest_key_value;
					if (tk != null && tk.value > 0 && obj.task_key.Contains(tk.quest_key))
					{
						if ((quest.CurrentQuest.ZoneReq && quest.Correct_zone) || !quest.CurrentQuest.ZoneReq)
						{
							tk.value--;
							if (tk.value > 0)
							{
								// Points the quest at another bot with the key, for the arrow to
								// follow.
								quest.CurrentQuest.point = BotController.Instance.FindWithKey(tk.quest_key).transform;
							}
							quest.Progress();
						}
						else if (!quest.Correct_zone)
						{
							if (!obj.task_key.Contains(tk.quest_key)) continue;

							tk.value--;
							if (tk.value > 0)
							{
								quest.CurrentQuest.point = BotController.Instance.FindWithKey(tk.quest_key).transform;
							}
							quest.Progress();
						}
					}
				}
			}
			DeleteCompletedQuest();
		};

		botController = MainConroller.Instance.spawn_controller;
	}




	/// <summary>
	/// Collects indices in ascending order and removes them from the highest down, so earlier
	/// removals don't shift pending ones; with [1, 3], index 3 goes first, then 1. Both the UI row
	/// and the quest object are destroyed.
	/// </summary>
	void DeleteCompletedQuest()
	{
		List<int> itemsComplete = new List<int>();
		for (int i = 0; i < ActiveQuestsList.Count; i++)
		{
			if (ActiveQuestsList[i].isComleted)
			{
				itemsComplete.Add(i);
			}
		}
		for (int i = itemsComplete.Count - 1; i >= 0; i--)
		{
			Destroy(ActiveQuestsList[itemsComplete[i]].CurrentQuest.QuestGiverUi.gameObject);
			Destroy(ActiveQuestsList[itemsComplete[i]].gameObject);
			ActiveQuestsList.RemoveAt(itemsComplete[i]);
		}
	}

	private void Update()
	{
		// The arrow is managed here only when StaticData.MissionLevel is 0.
		if (StaticData.MissionLevel != 0) return;

		if (ActiveQuestsList.Count == 0)
		{
			arrow.gameObject.SetActive(false);
			return;
		}

		if (!CurrentQuest.ZoneReq)
		{
			arrow.gameObject.SetActive(false);
			return;
		}

		arrow.LookAt(CurrentQuest.point.transform);
		tmpVect3 = arrow.eulerAngles;
		tmpVect3.x += 60f;
		arrow.eulerAngles = tmpVect3;

		// CurrentQuest is the active QuestControll's own instance, so that controller's trigger
		// updates this flag.
		arrow.gameObject.SetActive(CurrentQuest.ZoneReq && !CurrentQuest.correct_zone);

	}

	[ContextMenu("SET")]
	public int RandomQuest()
	{
		// The integer overload of Range excludes the maximum, so the result runs from 0 to Count -
		// 1.
		return UnityEngine.Random.Range(0, QuestsList.Count);
	}

	/// <summary>
	/// The row's OnActivate is wired before Init and the quest's OnComplete after it; ActivateQuest
	/// then makes the new quest current.
	/// </summary>
	public void SetQuest(int ID)
	{

		GameObject PrfQ = Instantiate(PrfQuest);
		PrfQ.transform.SetParent(this.gameObject.transform);
		QuestControll q = PrfQ.GetComponent<QuestControll>();
		q.CurrentQuest = new Quest(QuestsList[ID]);

		GameObject itemInObj = Instantiate(PrfQuestGui);
		itemInObj.transform.SetParent(QuestsGui.transform);
		itemInObj.transform.localScale = Vector3.one;
		itemInObj.transform.localPosition = Vector3.zero; // = new Vector3(0, 0, 0)
		QuestGiverUi itemInRole = itemInObj.GetComponent<QuestGiverUi>();

		itemInRole.OnActivate += ActivateQuest;
		itemInRole.Init(q);

		q.Init(itemInRole);
		ActiveQuestsList.Add(q);

		q.OnComplete += questControll_OnComplete;

		this.CurrentQuest = new Quest(QuestsList[ID]);

		ActivateQuest(q);

		MainConroller.Instance.popup.Show(q.CurrentQuest.description);
	}

	/// <summary>
	/// Only one quest is current at a time, and the arrow follows its point.
	/// </summary>
	void ActivateQuest(QuestControll obj)
	{
		foreach (QuestControll q in ActiveQuestsList)
		{
			q.isCurrentQuest = false;
		}
		obj.isCurrentQuest = true;
		CurrentQuest = obj.CurrentQuest;

		MainConroller.Instance.popup.Show(CurrentQuest.description);
	}

	void questControll_OnComplete(QuestControll obj)
	{
		if (OnCompleteQuest != null)
		{
			OnCompleteQuest(obj);
		}
		// An empty Quest has no point, so ZoneReq is false and Update hides the arrow.
		CurrentQuest = new Quest();
        Debug.Log(obj);
		DeleteCompletedQuest();
	}
}
