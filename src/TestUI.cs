/*
 * Debug actions for UI buttons: raising and saving the player level, adding 1000 gold, showing the
 * win screen with the current task's reward, resetting saved data, and refilling every stat in
 * StaticData.StatLevels to its maximum.
 */
using UnityEngine;

public class TestUI : MonoBehaviour
{
    public void GetLvl() {
        StaticData.PlayerLevel++;
        StaticData.Save();
    }

    public void GetGold() {
        StaticData.AddGold(1000);
    }

    public void Win() {
        var win = MainConroller.Instance.win_screen;
        var task = MainConroller.Instance.task_controller;
        win.Show(task.Current_task.reward);
    }

    public void ClearData() {
        StaticData.LoadDefault();
        MainConroller.Instance.Menu();
    }

    public void RefreshPlayer() {
        var pc = PlayerController.Instance;
        foreach (StatType type in StaticData.StatLevels.Keys) {
            pc.Stats.SetCurrentValue(type, pc.Stats.GetMaxValue(type));
        }
    }
}
