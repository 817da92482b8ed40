/*
 * Drives one entry of the quest list: it shows its Quest's title, feeds the quest's state into an
 * Animator, and keeps per-quest Read and Updated flags saved through ESAsync under keys built from
 * the quest Id. Quest has to be assigned after instantiation and before Start, which loads Read;
 * OnEnable refreshes the visuals and loads Updated one frame later. Selecting or deselecting the
 * item marks it read and not updated and saves both flags. CompareTo supplies the order the list
 * menu sorts by.
 */
using Scripts.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Extern
using System;
using System.Collections;

// ----------------------------------------
// QuestItem
// ----------------------------------------

public class QuestItem : MonoBehaviour, IComparable<QuestItem> {
    /// <summary>
    /// Starts true, but Start replaces it with the saved value, which defaults to false for a quest
    /// never selected.
    /// </summary>
    public  bool              Read   { get; private set; } = true;
    public  RectTransform     RTransform { get; private set; }
    public  Quest             Quest { get; set; }
    public  bool              Updated { get; private set; }
    public  bool              Selected { get; private set; }
    private Animator          _animator;
    private Image             _icon;
    private TMP_Text          _titleText;
    private LayoutElement     _layoutElement;
    private static readonly int AnimatorStatus  = Animator.StringToHash("status");
    private static readonly int AnimatorRead    = Animator.StringToHash("read");
    private static readonly int AnimatorUpdated = Animator.StringToHash("updated");
    
    // ----------------------------------------
    // Methods
    // ----------------------------------------
    
    private void Awake() {
        // The cast throws if this object's transform is not a RectTransform.
        RTransform   = (RectTransform)transform;
        _animator    = GetComponent<Animator>();
        _icon        = GetComponentInChildren<Image>();
        _titleText   = GetComponentInChildren<TMP_Text>();
        _layoutElement = GetComponent<LayoutElement>();
    }
    
    // ----------------------------------------
    private void Start() {
        // Set the variables
        Read = ESAsync.Load("Quest." + Quest.Id + ".Read", false);
        SetText();
        SetAnimator();
    }
    
    // ----------------------------------------
    private void OnEnable() {
        StartCoroutine(OnEnableCoroutine());
        SetText();
        SetAnimator();
    }

    // ----------------------------------------
    private IEnumerator OnEnableCoroutine() {
        // Waiting one frame lets the creator assign Quest after Instantiate has already run Awake
        // and OnEnable; SetText and SetAnimator skip a null Quest for the same reason.
        yield return null;
        Updated = ESAsync.Load("Quest." + Quest.Id + ".Updated", false);
        SetAnimator();
    }
    
    // ----------------------------------------
    private void SetText() {
        if(Quest == null || !_titleText) { return; }
        
        name                 = Quest.Title;
        _titleText.text      = Quest.Title;
    }
    
    // ----------------------------------------
    private void SetAnimator() {
        if(Quest == null || !_animator) { return; }

        if(Quest.MainStory) {
            // Main-story states are 4 to 7 and side quests 0 to 3: completed adds 2 and selected
            // adds 1, so a completed, selected main quest gives 4 + 2 + 1 = 7.
            _animator.SetInteger(AnimatorStatus, Quest.Completed ? Selected ? 7 : 6 : Selected ? 5 : 4);
        }
        else {
            _animator.SetInteger(AnimatorStatus, Quest.Completed ? Selected ? 3 : 2 : Selected ? 1 : 0);
        }
        
        // Set the read status
        _animator.SetBool(AnimatorRead, Read);
        // An unread item leaves the animator's updated flag at whatever it last held.
        if(Read) {
            _animator.SetBool(AnimatorUpdated, Updated);
        }
    }
    
    // ----------------------------------------
    // Public Methods
    // ----------------------------------------
    
    // Set the selected state
    public void SetSelected(bool selected) {
        Selected = selected;
        Read = true;
        Updated = false;
        
        // Save
        ESAsync.Save("Quest." + Quest.Id + ".Read", Read);
        ESAsync.Save("Quest." + Quest.Id + ".Updated", Updated);
        
        SetAnimator();
    }

    // ----------------------------------------
    // Show or Hide in list
    public void ShowInList(bool show) {
        // Only the icon, title and direct children are toggled; the item's own GameObject is not
        // touched here.
        _icon.gameObject.SetActive(show);
        _titleText.gameObject.SetActive(show);

        foreach(Transform tf in transform) {
            tf.gameObject.SetActive(show);
        }
    }
    
    // ----------------------------------------
    // IComparable Methods
    // ----------------------------------------
    
    // CompareTo
    public int CompareTo(QuestItem other) {
        // If this one has started return less
        if (Quest.Started && !other.Quest.Started) { return -1; }
        // If this one hasn't started return greater
        if (!Quest.Started && other.Quest.Started) { return 1; }
        // If this one is completed return greater
        if (Quest.Completed && !other.Quest.Completed) { return 1; }
        // If other one is completed return less
        if (!Quest.Completed && other.Quest.Completed) { return -1; }
        // If this one is main story return less
        if (Quest.MainStory && !other.Quest.MainStory) { return -1; }
        // If other one is main story return greater
        if (!Quest.MainStory && other.Quest.MainStory) { return 1; }
        // If all is the same just compare titles
        return string.Compare(Quest.Title, other.Quest.Title, StringComparison.Ordinal);
    }
}
