/*
 * Holds the data of one quest and runs it as a scene object with a row in the UI list. Quest is a
 * serializable template that TaskGiverController copies for each accepted quest, and its key/value
 * pair carries the remaining count that event handlers decrement. QuestControll.Init binds a quest
 * to its QuestGiverUi, takes a snapshot of the starting count and places its sphere trigger.
 * Progress and the trigger callbacks then raise OnComplete. QuestGiverUi shows the text and
 * progress and, when its button is pressed, raises OnActivate with the QuestControll passed to its
 * Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Quest
{   
    /// <summary>
    /// Not serialized, so this link exists only at runtime after QuestControll.Init sets it; the
    /// copy constructor does not carry it over.
    /// </summary>
    [System.NonSerialized]
    public QuestGiverUi QuestGiverUi;
    public string description;
    public TaskAction action_req;
    public QuestKeyValuePair quest_key_value;
    public Transform point;
    public Transform takePoint;
    public float radius = 0f;
    public int reward;
    /// <summary>
    /// Set while the player is inside this quest's trigger; TaskGiverController.Update reads it to
    /// hide the arrow.
    /// </summary>
    public bool correct_zone;
    


    /// <summary>
    /// Names the bot key a quest counts and how many are still needed; handlers subtract from value
    /// until it reaches 0.
    /// </summary>
    [Serializable]
    public class QuestKeyValuePair //пара ключ значений
    {
        public QuestKeyValuePair(string task_key, int value)
        {
            this.quest_key = task_key;
            this.value = value;
        }

        /// <summary>
        /// Copies into a new pair, so a quest copy counts down without changing the template it
        /// came from.
        /// </summary>
        public QuestKeyValuePair(QuestKeyValuePair other)
        {
            this.quest_key = other.quest_key;
            this.value = other.value;
        }
        public QuestKeyValuePair()
        {
            quest_key = string.Empty;
            value = 0;
        }

        public string quest_key;
        public int value;
    }

    public Quest() //конструктор
    {
        action_req = TaskAction.Eat;
        quest_key_value = new QuestKeyValuePair();
        point = null;
        radius = 0f;
        description = string.Empty;
        reward = 0;
    }

    /// <summary>
    /// Makes a runtime copy of a template. The key pair is duplicated, while point and takePoint
    /// still refer to the same Transforms; QuestGiverUi and correct_zone are not copied and keep
    /// their defaults.
    /// </summary>
    public Quest(Quest other) //конструктор
    {
        action_req = other.action_req;
        quest_key_value = new QuestKeyValuePair(other.quest_key_value);
        point = other.point;
        takePoint = other.takePoint;
        radius = other.radius;
        description = other.description;
        reward = other.reward;
    }

    /// <summary>
    /// Stores the given pair itself rather than a copy; takePoint stays null and reward stays 0.
    /// </summary>
    public Quest(string Description, TaskAction action, QuestKeyValuePair TasKey, Transform point, float Radius) //конструктор
    {
        this.description = Description;
        this.action_req = action;
        this.quest_key_value = TasKey;
        this.point = point;
        this.radius = Radius;
    }

    /// <summary>
    /// A zone is required only when a point exists and the radius is positive; with radius 0 the
    /// quest can progress anywhere.
    /// </summary>
    public bool ZoneReq { get { return point != null && radius > 0f; } } //свойство
    /// <summary>
    /// Remaining count. It reads as 0 when no pair is set, which Progress treats as finished.
    /// </summary>
    public int TotalReq { //свойство для задачи содержит значение счетчика
        get
        {
            return (quest_key_value == null) ? 0 : quest_key_value.value;
        }
    }
}



public class QuestControll : MonoBehaviour
{
	public Quest CurrentQuest;
	public bool Correct_zone;
	public bool isCurrentQuest;
	public bool isComleted;
	public GameObject prfQuestGui;

	public event Action<QuestControll> OnComplete;


	/// <summary>
	/// Count taken at Init time; Progress shows the done figure as total_req minus the remaining
	/// count.
	/// </summary>
	int total_req;

	/// <summary>
	/// Must run after CurrentQuest is assigned. Reach and Bring have no count, so their progress
	/// bar is hidden and they finish only through the trigger; other actions show their initial
	/// progress at once. For zone quests the SphereCollider on this object takes the quest radius
	/// and moves to the point, so OnTriggerEnter can fire there.
	/// </summary>
	public void Init(QuestGiverUi box)
	{
		CurrentQuest.QuestGiverUi = box;
		isCurrentQuest = true;

		total_req = CurrentQuest.TotalReq;

		if (CurrentQuest.action_req == TaskAction.Reach || CurrentQuest.action_req == TaskAction.Bring)
		{
			CurrentQuest.QuestGiverUi.HideProgress();
		}
		else
		{
			Progress();
		}


		CurrentQuest.QuestGiverUi.task.text = CurrentQuest.description;

		if (CurrentQuest.ZoneReq)
		{
			this.GetComponent<SphereCollider>().radius = CurrentQuest.radius;
			this.transform.position = CurrentQuest.point.position;
		}
	}


	/// <summary>
	/// Example: with total_req 5 and 3 left, the row shows 2/5 and the slider sits at 0.4. At 0
	/// left, the quest is marked completed and OnComplete is raised, but both happen only when a
	/// handler is attached.
	/// </summary>
	public void Progress()
	{
		int now = CurrentQuest.TotalReq;
		CurrentQuest.QuestGiverUi.SetProgress(total_req - now, total_req);
		if (now == 0)
		{
			if (OnComplete != null)
			{
				isComleted = true;
				OnComplete(this);
			}
		}
	}

	void OnTriggerEnter(Collider trigger)
	{
		if (trigger.tag != "Player")
			return;
		// Written into both this object and the quest, because the arrow logic reads the quest's
		// flag.
		Correct_zone = CurrentQuest.correct_zone = true;

		// Other actions only record the zone here; their counting happens in TaskGiverController's
		// handlers.
		if (CurrentQuest.action_req != TaskAction.Reach && CurrentQuest.action_req != TaskAction.Bring)
			return;
		if (OnComplete != null)
		{
			isComleted = true;
			OnComplete(this);
		}
	}

	void OnTriggerExit(Collider trigger)
	{
		if (trigger.tag == "Player")
		{
			Correct_zone = CurrentQuest.correct_zone = false;
		}
	}
}



/// <summary>
/// Row in the quest list, with text, a progress bar and a button that makes its quest the current
/// one.
/// </summary>
public class QuestGiverUi : MonoBehaviour
{
	public Button SetActiveQuest;
	public Text task;
	public Text progress;
	public Slider sliderComplete;
	QuestControll questControll;

	public event Action<QuestControll> OnActivate;


	public void SetText(string text)
	{
		task.text = text;
	}

	/// <summary>
	/// Shows "now/req" and fills the slider with the fraction done.
	/// </summary>
	public void SetProgress(int now, int req)
	{
		progress.text = string.Format("{0}/{1}", now.ToString(), req.ToString());

		sliderComplete.value = (float)now / req;
	}
	public void HideProgress()
	{
		progress.text = string.Empty;
		sliderComplete.gameObject.SetActive(false);
	}

	public void Init(QuestControll questControll)
	{
		this.questControll = questControll;
	}
	void OnEnable()
	{
		// Clearing first keeps a single listener when the object is enabled more than once.
		SetActiveQuest.onClick.RemoveAllListeners();
		SetActiveQuest.onClick.AddListener(ActivateQuest);
	}
	/// <summary>
	/// Passes the QuestControll given to Init, which SetQuest wires to
	/// TaskGiverController.ActivateQuest.
	/// </summary>
	void ActivateQuest()
	{
		if (OnActivate != null)
		{
			OnActivate(questControll);
		}
	}

}
