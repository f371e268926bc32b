/*
 * Runs a step-by-step overlay. Show rebuilds the step list and displays the current step. Each
 * click through OnClick closes that step and either shows the next one or, after the last,
 * completes the TaskController mission, hides the overlay and resumes play. A step can lift a real
 * UI object into the overlay so that its own button advances the tutorial, and ClosePreviousStep
 * puts it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    public Text message;
    public RectTransform arrow;
    public RectTransform whale_menu;
    public RectTransform upgrages;
    public RectTransform window;
    public Button clicker;
    public RectTransform popup;

    /// <summary>
    /// Each entry packs the arrow's x and y position into x and y, and its z rotation into z.
    /// </summary>
    [Header("pos: x, pos: y, rt: z")]
    public Vector3[] arrow_values;
    public Vector2[] popup_positions;
    public GameObject[] icons;


    string[] messages = new string[] {
        "Welcome to the Kangaroo Simulator , now you are officially a Kangaroo. Enjoy!"
            +"Use attack button to attack enemies. Use button to grasp enemies. You have health" +
            " indicator and hunger. Your kangaroo needs to eat, if your hunger indicator is getting low" +
            " your health will start to decrease. Hit the kangaroo icon to access main menu"+
            "In the main menu you can also upgrade your kangaroo. Earn gold and spend it for upgrades wisely."+
            "Good luck!"
     };

    /// <summary>
    /// One screen of the tutorial: text, popup placement, an optional arrow, an optional icon group
    /// and an optional object the player must press.
    /// </summary>
    private class TutorialStep {
        public RectTransform refered_object;
        public Vector2 ArrowPosition { get { return new Vector2(arrow_value.x, arrow_value.y); } }
        public Vector3 ArrowRotation { get { return new Vector3(0f, 0f, arrow_value.z); } }
        public GameObject icons_parent;

        public string message = string.Empty;
        public Vector2 popup_position;
        public Vector3 arrow_value = new Vector3();
        public bool show_arrow = true;
    }

    private List<TutorialStep> steps;
    private int step;

    /// <summary>
    /// Where the lifted object came from, restored in ClosePreviousStep; only one such object is
    /// held at a time.
    /// </summary>
    private Transform previous_parent;
    private int previous_sibling_index;
    private void InitSteps() {
        steps = new List<TutorialStep>();

        steps.Add(new TutorialStep {
            message = messages[0],
            show_arrow = false
        });
    }

    public void Show() {
        InitSteps();
        gameObject.SetActive(true);
        ShowStep();
    }

    /// <summary>
    /// Reached from clicker or from a lifted object's button.
    /// </summary>
    public void OnClick() {
        ClosePreviousStep();
        step++;
        // When the index passes the last step the tutorial ends; with the single step built here,
        // that happens on the first click.
        if (step == steps.Count) {
            MainConroller.Instance.task_controller.CompleteMission();
            this.gameObject.SetActive(false);
            window.gameObject.SetActive(false);
            MainConroller.Instance.Play(true);
        } else
            ShowStep();
    }

    void Update()
    {
        
    }

    private void ShowStep() {
        var cs = steps[step];
        message.text = cs.message;
        popup.anchoredPosition = cs.popup_position;
        arrow.gameObject.SetActive(cs.show_arrow);
        if (cs.show_arrow) {
            arrow.anchoredPosition = cs.ArrowPosition;
            arrow.eulerAngles = cs.ArrowRotation;
        }
        if (cs.icons_parent != null) {
            cs.icons_parent.SetActive(true);
        }
        // Moving the object under this transform draws it above the overlay. Its button then
        // advances the tutorial, and clicker is disabled so that only this button does.
        if (cs.refered_object != null) {
            previous_parent = cs.refered_object.parent;
            previous_sibling_index = cs.refered_object.GetSiblingIndex();
            cs.refered_object.SetParent(this.transform);
            var btn = cs.refered_object.GetComponent<Button>();
            btn.onClick.AddListener(OnClick);
            clicker.enabled = false;
        }
    }

    private void ClosePreviousStep() {
        var cs = steps[step];
        if (cs.icons_parent != null) {
            cs.icons_parent.SetActive(false);
        }
        if (cs.refered_object != null) {
            // Restores the parent and sibling index, so the original layout order is kept.
            cs.refered_object.SetParent(previous_parent);
            cs.refered_object.SetSiblingIndex(previous_sibling_index);
            var btn = cs.refered_object.GetComponent<Button>();
            btn.onClick.RemoveListener(OnClick);
            clicker.enabled = true;
        }
    }
}
