/*
 * Builds the level-select menu. Awake creates one button per level and groups them into grid
 * blocks of CountInGroup, showing only the first block. Swipe pages between blocks and enables the
 * back and forward buttons according to position. OpenLevels unlocks buttons from saved progress,
 * marking earlier levels completed and the highest reached level open. Buttons hold levels 1 to
 * CountLevels at list indices 0 onward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public Sprite lvl_opened;
    public Sprite lvl_completed;

    public RectTransform Levels;

    public LvlButton PrefabBtn;
    public GridLayoutGroup PrefabBlock;

    public List<LvlButton> lvl_buttons;

    public Button Forw;
    public Button Prew;

    [SerializeField]
    private bool openAllLevels;
    [Header("CountLevels = StaticData.Maxlevel")]
    public int CountLevels = StaticData.MaxLevel;
    public int CountInGroup = 10;
    float Spacing;
    float[] buttonXposs;

    public List<GameObject> Blocks;

    public int currentBlock;
    GridLayoutGroup GLG_Block;

    private void Awake()
    {
        StaticData.Init();
        // Re-read here after StaticData.Init, overwriting any value set in the inspector.
        CountLevels = StaticData.MaxLevel;
        Forw.interactable = true;
        Prew.interactable = false;
        lvl_buttons = new List<LvlButton>();
        GLG_Block = Instantiate(PrefabBlock);
        GLG_Block.transform.SetParent(Levels);
        GLG_Block.transform.localScale = Vector3.one;
        GLG_Block.name = "Block_1";
        GLG_Block.gameObject.SetActive(true);
        Blocks.Add(GLG_Block.gameObject);

        GridLayoutGroup GLG = Levels.GetComponent<GridLayoutGroup>();
        
        Spacing = GLG.spacing.x;
        // Half the horizontal spacing is added as padding on each side.
        GLG.padding.left = (int)Spacing / 2;
        GLG.padding.right = (int)Spacing / 2;
        
        int countblock = 1;
        for (int i = 1; i <= CountLevels; i++)
        {
            LvlButton Lbtn = Instantiate(PrefabBtn);
            Lbtn.transform.SetParent(GLG_Block.transform);
            Lbtn.transform.localScale = Vector3.one;
            Lbtn.Set(i);

            // Opens a new hidden block after every CountInGroup-th button, unless that button is
            // the last level. For example, 25 levels in groups of 10 give blocks of 10, 10 and 5,
            // and 20 levels give exactly two blocks with no empty third.
            if (i % CountInGroup == 0 && i != 0 && i != CountLevels)
            {
                countblock++;
                GLG_Block = Instantiate(PrefabBlock);
                GLG_Block.transform.SetParent(Levels);
                GLG_Block.transform.localScale = Vector3.one;
                GLG_Block.name = "Block_" + countblock;
                GLG_Block.gameObject.SetActive(false);
                Blocks.Add(GLG_Block.gameObject);
            }
            lvl_buttons.Add(Lbtn);
        }
    }

    public void Swipe(int dir)
    {
        currentBlock += dir;
        // Wraps past the last block back to the first: with 3 blocks, index 2 plus 1 becomes 0.
        currentBlock = currentBlock % Blocks.Count;
        foreach(GameObject obj in Blocks)
        {
            obj.SetActive(false);
        }

        Blocks[currentBlock].SetActive(true);

        Prew.interactable = !(currentBlock == 0);
        Forw.interactable = !(currentBlock == Blocks.Count-1);
    }

    public void OpenLevels()
    {
        int LastLvl = 0;
        if (openAllLevels)
        {
            LastLvl = CountLevels;
        }
        else
        {
            // HigestLevel is a 1-based level number. So HigestLevel 3 marks buttons 0 and 1
            // completed and then button 2 opened.
            LastLvl = StaticData.HigestLevel - 1;
        }

        for (int i = 0; i < LastLvl; i++)
        {
            lvl_buttons[i].btn.interactable = true;
            lvl_buttons[i].GetComponent<Image>().sprite = lvl_completed;
        }
        lvl_buttons[StaticData.HigestLevel - 1].btn.interactable = true;
        lvl_buttons[StaticData.HigestLevel - 1].GetComponent<Image>().sprite = lvl_opened;
    }

    public void LoadLevel(int lvl)
    {
        StaticData.MissionLevel = lvl;
        Loading.LoadLevel("game");
    }

    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
