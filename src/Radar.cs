/*
 * Draws a top-down radar. Each frame it turns the radar with the player's heading and hides every
 * blip. It then gives each tracked character one child Image, places it at the character's offset
 * from the player and colours it by threat. Slots are handed out in order: spawned and quest NPCs
 * first, then transforms registered through AddToRadar, until the Image children run out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Radar : MonoBehaviour
{
    public GameObject pull;

    List<Transform> pullAnimals;
    List<NPCBehaviour> npces;
    [SerializeField]
    List<NPCBehaviour> questNPCes;
    List<Transform> AddedNpc;
    public Image[] radarObjects;
    public GameObject questBots;

    Transform playerTransform;
    const float MAXR = 150;
    Color calpha;
    float x;
    float y;
    float a;

    Image[] botColor;

    void Start()
    {
        // Fully transparent white, used to hide a blip without disabling its Image.
        calpha = new Color(1, 1, 1, 0);
        playerTransform = GameObject.Find("Player").transform;
        pullAnimals = new List<Transform>();
        // GetComponentsInChildren also returns this object's own Image if it has one; indices 0
        // and 1 are never treated as blips.
        radarObjects = GetComponentsInChildren<Image>();
        // Holds the NPCs present at start; ones destroyed later are pruned in Update.
        questNPCes = FindObjectsOfType<NPCBehaviour>().ToList();
        botColor = new Image[radarObjects.Length];
        // botColor mirrors radarObjects only from index 2, so its first two entries stay null and
        // every loop over it starts at 2.
        for (int i = 2; i < radarObjects.Length; i++)
        {
            botColor[i] = radarObjects[i];
        }
    }


    void Update()
    {
        a = playerTransform.transform.rotation.eulerAngles.y;
        // Rolling the radar by the player's yaw keeps blips aligned with the direction the player
        // faces.
        transform.rotation = Quaternion.Euler(0, 0, a);

        // Every blip is reset to invisible first, so slots not filled this frame disappear.
        for (int i = 2; i < botColor.Length; i++)
        {
            botColor[i].color = calpha;
        }

        pullAnimals.Clear();

        npces = BotController.Instance.GetSpawnedObjects();

        foreach (NPCBehaviour animal in npces)
        {
            if (animal.gameObject.activeSelf)
            {
                pullAnimals.Add(animal.gameObject.transform);
            }
        }

        // Destroyed Unity objects compare equal to null, so this drops quest NPCs removed since
        // Start.
        questNPCes.RemoveAll(questNPC => questNPC == null);

        npces.AddRange(questNPCes);

        // The slot index is shared by both loops below; once it reaches botColor.Length, the
        // remaining characters get no blip.
        int ind = 2;
        foreach (NPCBehaviour npc in npces)
        {
            if (ind >= botColor.Length) break;
            Vector3 diff = npc.transform.position - playerTransform.position;

            // 4950 is about 70.4 squared: an offset of (30, 0, 40) gives 2500 and is shown, while
            // (60, 0, 50) gives 6100 and stays hidden.
            if (diff.sqrMagnitude < 4950f)
            {
                // Positive damage with agressive set is red, positive damage without it is yellow,
                // and zero or negative damage is green; the Image object is renamed to match.
                if (npc.damage > 0)
                {
                    if (npc.agressive)
                    {
                        botColor[ind].color = Color.red;
                        botColor[ind].name = string.Format("Enemy {0}", npc.name);
                    }
                    else
                    {
                        botColor[ind].color = Color.yellow;
                        botColor[ind].name = string.Format("Neutral {0}", npc.name);
                    }
                }
                else
                {
                    botColor[ind].color = Color.green;
                    botColor[ind].name = string.Format("Friend {0}", npc.name);
                }
            }
            else
            {
                botColor[ind].color = calpha;
            }

            a = playerTransform.rotation.eulerAngles.y;
            // World X and Z map straight to the radar's local X and Y with no scaling; the
            // parent's rotation handles heading.
            radarObjects[ind].transform.localPosition = new Vector3(diff.x, diff.z, 0);
            ind++;
        }

        // Registered transforms take the slots after the NPCs and are always shown green when in
        // range.
        if (AddedNpc != null)
        {
            foreach (var addedNpc in AddedNpc)
            {
                if (ind >= botColor.Length) break;
                Vector3 diff = addedNpc.position - playerTransform.position;

                if (diff.sqrMagnitude < 4950f)
                {
                    botColor[ind].color = Color.green;
                    botColor[ind].name = string.Format("Friend {0}", addedNpc.name);
                }
                else
                {
                    botColor[ind].color = calpha;
                    botColor[ind].name = string.Format("Clear");
                }

                a = playerTransform.rotation.eulerAngles.y;
                radarObjects[ind].transform.localPosition = new Vector3(diff.x, diff.z, 0);
                ind++;
            }
        }
    }

    /// <summary>
    /// The list is created on first use; duplicates each take their own slot, and no entry is ever
    /// removed.
    /// </summary>
    public void AddToRadar(Transform tObj)
    {
        if (AddedNpc == null)
        {
            AddedNpc = new List<Transform>();
        }

        AddedNpc.Add(tObj);
    }
}
