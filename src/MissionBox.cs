/*
 * Mission panel text with an optional progress bar and a now/req counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionBox : MonoBehaviour
{
    public Text task;
    public Text progress;
    public Slider sliderComplete;

    public void SetText(string text)
    {
        task.text = text;
    }

    public void SetProgress(int now, int req)
    {
        sliderComplete.gameObject.SetActive(true);
        progress.text = string.Format("{0}/{1}", now.ToString(), req.ToString());
        // Float division: 3 of 4 gives 0.75, and a req of 0 gives infinity or NaN instead of an
        // exception.
        sliderComplete.value = (float)now / req;
    }

    public void HideProgress()
    {
        progress.text = string.Empty;
        sliderComplete.gameObject.SetActive(false);
        Debug.Log("HIDE PROGH");
    }
}
