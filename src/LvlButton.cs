/*
 * Level-select button that labels and names itself with its level number. When clicked, it stores
 * that level as the mission level and loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvlButton : MonoBehaviour
{
    public Text lvlText;
    public Button btn;
    
    public int lvl = 1;

    public void Set(int level)
    {
        lvl = level;
        btn = GetComponent<Button>();
        lvlText = GetComponentInChildren<Text>(true);
        name = lvl.ToString();
        lvlText.text = lvl.ToString();
        // The delegate reads the lvl field at click time, and each call to Set adds another
        // listener.
        btn.onClick.AddListener(
            delegate ()
            {
                StaticData.MissionLevel = lvl;
                Loading.LoadLevel("game");
            }
            );
    }

}
