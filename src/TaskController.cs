/*
 * Runs the single active mission. Task is a serializable template shaped like Quest, and SetTask
 * copies one from tasks into current_task. Init subscribes to the bot death, bot eaten, grab and
 * drop events, which decrement the remaining count or move this object's sphere trigger. Progress
 * updates task_box and raises OnComplete at 0. The trigger sets correct_zone, which gates counting
 * for zone tasks and finishes Reach, Bring and Take tasks, and an arrow points toward the trigger
 * while the player is outside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class Task {
    public string description;
    public TaskAction action_req;
    public TaskKeyValuePair task_key_value;
    public Transform point;
    public Transform takePoint;
    public float radius = 0f;
    public int reward;

    [Serializable]
    public class TaskKeyValuePair {
        public TaskKeyValuePair(string task_key, int value) {
            this.task_key = task_key;
            this.value = value;
        }

        public TaskKeyValuePair(TaskKeyValuePair other) {
            this.task_key = other.task_key;
            this.value = other.value;
        }
        public TaskKeyValuePair() {
            task_key = string.Empty;
            value = 0;
        }

        public string task_key;
        public int value;
    }

    public Task() {
        action_req = TaskAction.Eat;
        task_key_value = new TaskKeyValuePair();
        point = null;
        radius = 0f;
        description = string.Empty;
        reward = 0;
    }

    /// <summary>
    /// Copies the template so decrements affect only the running task; the Transforms stay shared.
    /// </summary>
    public Task(Task other) {
        action_req = other.action_req;
        task_key_value = new TaskKeyValuePair(other.task_key_value);
        point = other.point;
        takePoint = other.takePoint;
        radius = other.radius;
        description = other.description;
        reward = other.reward;
    }

    public Task(string Description, TaskAction action, TaskKeyValuePair TasKey, Transform point, float Radius) {
        this.description = Description;
        this.action_req = action;
        this.task_key_value = TasKey;
        this.point = point;
        this.radius = Radius;
    }

    /// <summary>
    /// Zone gate used by the counting handlers: without a point, or with radius 0, kills and meals
    /// count anywhere.
    /// </summary>
    public bool ZoneReq { get { return point != null && radius > 0f; } }
    public int TotalReq {
        get {
            return (task_key_value == null) ? 0 : task_key_value.value;
        }
    }
}

public class TaskController : MonoBehaviour {
    public Task current_task;
    public List<Task> tasks;
    public Task Current_task { get { return current_task; } }
    public MissionBox task_box;
    public Transform arrow;
    public MissionPoints MP;
    public TextAsset TaskText;
    public SetObjActiveOnLevel SOAOL; 
    BotController BC;
    Vector3 tmpVect3 = new Vector3();
    public bool correct_zone;
    public UnityEngine.UI.InputField lvlFiled;
    /// <summary>
    /// Handle of cr_FollowDestination, kept so that SetTask and a grab can stop it.
    /// </summary>
    Coroutine follow_routine;
    public event Action OnComplete;

    /// <summary>
    /// Raises OnComplete directly; TutorialController calls it when its last step is closed.
    /// </summary>
    public void CompleteMission() {
        OnComplete();
    }

    /// <summary>
    /// Starting count captured in SetTask, which Progress uses for the done figure.
    /// </summary>
    int total_req;

    /// <summary>
    /// Needs the BotController, PlayerController and MainConroller instances to exist. Each call
    /// adds another set of handlers.
    /// </summary>
    public void Init() {
        BotController.Instance.OnDeath += (NPCBehaviour obj) => {

            // Each entry in the bot's task_key that matches counts once while value stays above 0.
            // With value 1 and the key listed twice, only the first match counts.
            if (current_task.action_req == TaskAction.Kill || current_task.action_req == TaskAction.Save)
                for (int i = 0; i < obj.task_key.Length; i++) {
                    if (obj.task_key[i] == this.current_task.task_key_value.task_key && this.current_task.task_key_value.value > 0) {
                        // Passes when the task has no zone, or when it has one and the player is
                        // inside it.
                        if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq) {
                            current_task.task_key_value.value -= 1;
                            // Releases a bot that SetTask spawned with dontDestroy set.
                            obj.dontDestroy = false;
                            Progress();
                        }
                    }
                }

            // KillThemAll counts any death, whatever the bot's keys.
            if (current_task.action_req == TaskAction.KillThemAll && current_task.task_key_value.value > 0) {
                if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq) {
                    current_task.task_key_value.value -= 1;
                    obj.dontDestroy = false;
                    Progress();
                }
            }

            if (current_task.action_req == TaskAction.Take)
                for (int i = 0; i < obj.task_key.Length; i++) {
                    if (obj.task_key[i] == this.current_task.task_key_value.task_key && this.current_task.task_key_value.value > 0) {

                    }
                }
		};

        BotController.Instance.OnEated += (NPCBehaviour obj) => {
            if (current_task.action_req == TaskAction.Eat) {
                var tk = current_task.task_key_value;
                try {
                    tk = current_task.task_key_value;
                } catch (InvalidOperationException) {
                    tk = null;
                }

                // Only a bot that carries the task key counts.
                if (tk != null && tk.value > 0 && obj.task_key.Contains(tk.task_key)) {
                    if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq) {
                        tk.value--;
                        // While more are needed, point moves to another bot with the key, and
                        // cr_FollowDestination then moves the trigger there.
                        if (tk.value > 0) {
                            current_task.point = BotController.Instance.FindWithKey(tk.task_key).transform;
                        }
                        Progress();
                    }
                    else if (!correct_zone) {
                        if (!obj.task_key.Contains(tk.task_key)) return;

                        // This branch takes the same steps as the one above, so an eaten bot with
                        // the key counts whether or not the player is in the zone.
                        tk.value--;
                        if (tk.value > 0) {
                            current_task.point = BotController.Instance.FindWithKey(tk.task_key).transform;
                        }
                        Progress();
                    }
                }
            }
        };

        PlayerController.Instance.OnGrab += (NPCBehaviour obj) => {
            if (current_task.action_req == TaskAction.Take) {
                // FirstOrDefault gives null when no key matches, so IsNullOrEmpty filters out bots
                // without the task key.
                string result = obj.task_key.FirstOrDefault((key) => { return key == current_task.task_key_value.task_key; });
                if (!string.IsNullOrEmpty(result)) {
                    // Stops following so the trigger stays at takePoint, where entering it
                    // finishes the Take task.
                    if (follow_routine != null) StopCoroutine(follow_routine);
                    transform.position = current_task.takePoint.position;
                    correct_zone = false;
                }
            }
        };

        PlayerController.Instance.OnDrop += (NPCBehaviour obj) => {
            if (current_task.action_req == TaskAction.Take) {
                string result = obj.task_key.FirstOrDefault((key) => { return key == current_task.task_key_value.task_key; });
                if (!string.IsNullOrEmpty(result)) {
                    // Dropping moves the trigger back to point, so TaskPointMathes turns false and
                    // entering the trigger no longer completes the task.
                    transform.position = current_task.point.position;
                    correct_zone = false;
                }
            }
        };

        BC = MainConroller.Instance.spawn_controller;
    }

    /// <summary>
    /// Food counterpart of the OnEated handler: any eaten Food counts, under the same zone gate and
    /// with no retargeting.
    /// </summary>
    public void ItemEated(Food obj) {
        if (current_task.action_req == TaskAction.Eat) {
            var tk = current_task.task_key_value;
            if (tk != null && tk.value > 0) {
                if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq) {
                    tk.value--;
                    Progress();
                }
            }
        }
    }

    public void SetTask(int ID) {
        // Stops the previous task's follow loop before the trigger is reused.
        if (follow_routine != null) StopCoroutine(follow_routine);
        current_task = new Task(tasks[ID]);
        total_req = current_task.TotalReq;
        task_box.SetText(current_task.description);
        // ID 0 also hides progress, as Reach and Bring do because they have no count.
        if (current_task.action_req == TaskAction.Reach || ID == 0 || current_task.action_req == TaskAction.Bring) {
            task_box.HideProgress();
        }
        else {
            Progress();
        }
        
        // Task 1 pauses the game and opens the tutorial, whose last click completes the mission.
        if (ID == 1)
        {
            Debug.Log("Запуск");
            MainConroller.Instance.Pause();
            MainConroller.Instance.tutorialObj.GetComponent<TutorialController>().Show();
        }
        
        // Without a point, the task spawns its own bot with the key and keeps it until a counted
        // kill sets dontDestroy back to false. Point stays null, so no zone applies.
        if (current_task.point == null) {
            NPCBehaviour bot = BC.Spawn(current_task.task_key_value.task_key);
            bot.dontDestroy = true;
        }

        // Sizes and places the trigger, then starts following the point once a second.
        if (current_task.ZoneReq) {
            GetComponent<SphereCollider>().radius = current_task.radius;
            transform.position = current_task.point.position;
            follow_routine = StartCoroutine(cr_FollowDestination());

            arrow.gameObject.SetActive(true);
        }
        MainConroller.Instance.popup.Show(current_task.description);
    }

    /// <summary>
    /// Waits one frame, then every second moves the trigger to point while the count is not 0,
    /// since point may be reassigned to another bot. It also shows the arrow only while the player
    /// is outside the zone.
    /// </summary>
    IEnumerator cr_FollowDestination() {
        var wfs = new WaitForSeconds(1f);
        yield return null;
        while (true) {
            if (current_task != null && current_task.TotalReq != 0) {
                this.transform.position = current_task.point.position;
            }

            arrow.gameObject.SetActive(current_task.ZoneReq && !correct_zone);

            yield return wfs;
        }
    }

    void Update() {
        if (!current_task.ZoneReq) {
            arrow.gameObject.SetActive(false);
            return;
        }

        arrow.LookAt(transform);
        tmpVect3 = arrow.eulerAngles;
        // After the arrow faces the trigger, 90 degrees are added to its pitch.
        tmpVect3.x += 90f;
        arrow.eulerAngles = tmpVect3;
        
          
        arrow.gameObject.SetActive(current_task.ZoneReq && !correct_zone);
    }

    void OnTriggerEnter(Collider trigger) {
        if (trigger.tag == "Player") {
            Debug.Log("ENTER PLAYER");
            correct_zone = true;
            // Reach and Bring finish as soon as the player enters.
            if (current_task.action_req == TaskAction.Reach || current_task.action_req == TaskAction.Bring) {
                if (OnComplete != null) {
                    OnComplete();
                }
            }
            else if (current_task.action_req == TaskAction.Kill) {

            }
            else if (current_task.action_req == TaskAction.Take) {
                // Take finishes only when the trigger sits at takePoint, which holds after a grab
                // has moved it there.
                if (TaskPointMathes)
                    if (OnComplete != null) {
                        OnComplete();
                    }
            }
        }
    }

    /// <summary>
    /// Compares each axis with Mathf.Approximately instead of exact equality.
    /// </summary>
    bool TaskPointMathes {
		get {
            return Mathf.Approximately(current_task.takePoint.position.x, transform.position.x)
                && Mathf.Approximately(current_task.takePoint.position.y, transform.position.y)
                && Mathf.Approximately(current_task.takePoint.position.z, transform.position.z);
		}
	}

    void OnTriggerExit(Collider trigger) {
        if (trigger.tag == "Player") {
            correct_zone = false;
            Debug.Log(Current_task.action_req);
        }
    }

    /// <summary>
    /// Example: with total_req 4 and 1 left, the box shows 3/4; at 0 left, OnComplete is raised.
    /// </summary>
    public void Progress() {
        int now = current_task.TotalReq;
        task_box.SetProgress(total_req - now, total_req);
        if (now == 0) {
            if (OnComplete != null) {
                OnComplete();
            }
        }
    }

    /// <summary>
    /// Draws the trigger radius as a translucent sphere in the Editor view.
    /// </summary>
    void OnDrawGizmos() {
        if (current_task != null) {
            Gizmos.color = new Color(255, 0, 0, 0.1f);
            Gizmos.DrawSphere(transform.position, current_task.radius);
        }
    }

    public void TelepotFromMissionTarget() {
        if (Current_task.point == null) return;

        Vector3 offset = Vector3.zero;
        // Offsets along world z by twice the radius plus the player capsule height. With radius 3
        // and height 2 the player lands 8 units away, then turns to face the point.
        offset.z = 2f * Current_task.radius + PlayerController.Instance.GetComponent<CapsuleCollider>().height;
        PlayerController.Instance.transform.position = Current_task.point.position + offset;
        PlayerController.Instance.transform.LookAt(Current_task.point);
    }
}
