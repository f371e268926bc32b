/*
 * Keeps one child object per mission and, at runtime, activates only the one whose slot index
 * equals StaticData.MissionLevel. The context-menu methods build that layout in the editor:
 * InstatuateSetActiveObj creates one numbered empty child per task, Sort orders children by the
 * number in their names, InitSetActiveObj refills the slot array from that order, and SetReach
 * fills the slots of Reach tasks with pooled objects. GetRadius reads the dancers inside the
 * active slot.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class SetObjActiveOnLevel : MonoBehaviour
{
    /// <summary>
    /// Slot i holds the content for mission level i, so MissionLevel must be a valid index whenever
    /// Awake, Init or GetRadius run.
    /// </summary>
    public GameObject[] setActiveObj;

    void Awake()
    {
        // Every slot is switched off first, so at most the current level's object stays active.
        foreach (var o in setActiveObj)
        {
            o.SetActive(false);
        }

        if (setActiveObj.Length > 0 && setActiveObj[StaticData.MissionLevel] != null)
        {
            setActiveObj[StaticData.MissionLevel].SetActive(true);
        }
    }
    
    /// <summary>
    /// Repeats the Awake selection so it can be rerun after MissionLevel changes.
    /// </summary>
    public void Init()
    {
        foreach (var o in setActiveObj)
        {
            o.SetActive(false);
        }

        if (setActiveObj.Length > 0 && setActiveObj[StaticData.MissionLevel] != null)
        {
            setActiveObj[StaticData.MissionLevel].SetActive(true);
        }
    }

    /// <summary>
    /// With zero or one NPCDance under the active slot the radius is 5; otherwise it comes from the
    /// last dancer found, e.g. speed 6 and rotation_speed 3 give (6 / 3) × 2 = 4.
    /// </summary>
    public float GetRadius()
    {
        Transform mission = setActiveObj[StaticData.MissionLevel].transform;
        NPCDance[] npcs = mission.GetComponentsInChildren<NPCDance>();

        NPCDance last = null;
        if (npcs != null && npcs.Length > 1)
        {
            last = npcs[npcs.Length - 1];
        }
        else if (npcs != null)
        {
            return 5f;
        }

        if (last)
        {
            return (last.speed / last.rotation_speed) * 2f;
        }

        return 50f;
    }

    [ContextMenu("DestroyOldMission")]
    void DestroyOldMission()
    {
        // Goes from the last index down because DestroyImmediate removes each child at once and
        // would shift the indices still to visit.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    [ContextMenu("InitSetActiveObj")]
    public void InitSetActiveObj()
    {
        // Sorting first makes child order match the numbers in their names, so slot i receives the
        // child numbered i.
        Sort();
        setActiveObj = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            setActiveObj[i] = transform.GetChild(i).gameObject;
        }
    }

    [ContextMenu("InstatuateSetActiveObj")]
    public void InstatuateSetActiveObj()
    {
        DestroyOldMission();

        List<Task> missions = MainConroller.Instance.task_controller.tasks;
        setActiveObj = new GameObject[missions.Count];

        for (int i = 0; i < missions.Count; i++)
        {
            var parent = new GameObject();
            // Names like " (3)" carry the slot number that Sort parses back.
            parent.name = String.Format(" ({0})", i);
            parent.transform.SetParent(transform);

            setActiveObj[i] = parent;
        }
    }

    [ContextMenu("SetReach")]
    public void SetReach()
    {
        var MC = MainConroller.Instance;
        MonoPull pull = MC.pull;
        // The pool is prepared for editor use before any prefab is fetched from it with Get.
        pull.InitForEditor();

        List<Task> missions = MC.task_controller.tasks;
        // index counts every task, not only Reach ones, so it stays equal to the task's position
        // in the list and to its slot.
        int index = 0;
        foreach (Task task in missions)
        {
            if (task.action_req == TaskAction.Reach)
            {
                Transform parent = setActiveObj[index].transform;
                parent.gameObject.SetActive(true);
                parent.name = String.Format(" ({0}) {1}", index, task.action_req.ToString());

                // Existing children are captured before spawning so that only the previous
                // contents, not the new copies, are destroyed at the end.
                Transform[] childs = new Transform[parent.childCount];
                for (int i = 0; i < parent.childCount; i++)
                {
                    childs[i] = parent.GetChild(i);
                }

                if (!string.IsNullOrEmpty(task.task_key_value.task_key))
                {
                    string key = task.task_key_value.task_key;
                    var p = task.point.position;

                    // One copy per unit of task_key_value.value, named like "key (2) M:(4)" for
                    // the second copy in slot 4.
                    for (int i = 0; i < task.task_key_value.value; i++)
                    {
                        GameObject o = Object.Instantiate(pull.Get(key));
                        // Each step moves 3 units along x and then up to 3 more in a random
                        // horizontal direction; p carries over, so the copies trail away from
                        // task.point.
                        p.x += 3;
                        o.SetActive(true);
                        o.name = String.Format("{1} ({2}) M:({0})", index, key, (i + 1));
                        Debug.LogFormat("[{0}] = {1}", o.name, p);
                        o.transform.SetParent(parent);


                        var rnd = Random.insideUnitCircle * 3;
                        p += new Vector3(rnd.x, 0, rnd.y);
                        o.transform.position = p;

                        // Even copies face 270 to 358 degrees and odd ones 90 to 179, since the
                        // integer Random.Range excludes its upper bound.
                        int angle_y = (i % 2 == 0)? Random.Range(270, 359) : Random.Range(90, 180);

                        Debug.Log(angle_y);
                        o.transform.rotation = Quaternion.Euler(0, angle_y, 0);

                        // Placed copies lose NPCBehaviour and the child objects named
                        // InteractableTrigger, Health and SpawnLock.
                        Object.DestroyImmediate(o.GetComponent<NPCBehaviour>());
                        DestroyObjByName(o, "InteractableTrigger", "Health", "SpawnLock");
                    }
                }

                for (int i = 0; i < childs.Length; i++)
                {
                    Object.DestroyImmediate(childs[i].gameObject);
                }
            }
            index++;
        }
    }

    void DestroyObjByName(GameObject go, params string[] Names)
    {
        foreach (var name in Names)
        {
            // Transform.Find with a plain name searches direct children only; names not found are
            // skipped.
            var f = go.transform.Find(name);
            if (f)
            {
                Object.DestroyImmediate(f.gameObject);
            }
        }
    }

    [ContextMenu("Sort")]
    public void Sort()
    {
        // Orders children by the first run of digits in each name: children " (2)", " (0)", " (1)"
        // are moved to the front in the order 2, 1, 0, leaving 0, 1, 2. Numbers must be exactly 0
        // to childCount − 1; a name without digits fails int.Parse, a duplicate fails
        // Dictionary.Add and a gap fails the lookup.
        Dictionary<int, Transform> SortedBounds = new Dictionary<int, Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            string str = Regex.Match(child.name, @"[0-9]+").Value;
            int index = int.Parse(str);
            SortedBounds.Add(index, child);
        }
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            SortedBounds[i].SetAsFirstSibling();
        }
    }

}
