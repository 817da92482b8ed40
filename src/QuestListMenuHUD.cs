/*
 * Runs a quest menu: it creates one QuestItem per quest in QuestManager.Instance.QuestList, sorts
 * them, and lets the player move the selection with axis 15 or, after button 16, scroll the
 * selected quest's description instead until button 17 returns to the list. Two coroutines turn
 * held input into repeated selection steps, while Update each frame switches modes, slides the
 * list so the selected item is visible and scrolls the description. Every selection change
 * rebuilds the description from the quest's stages and recomputes its scroll limits. Start must
 * run first, since OnEnable does nothing until the list exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Corgi.Story;
using DG.Tweening;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ControllerType = Rewired.ControllerType;

public class QuestListMenuHUD : MonoBehaviour {
    [Header("Quest List References")]
    [SerializeField] private QuestItem        itemPrefab;
    [SerializeField] private RectTransform    listViewport;
    [SerializeField] private RectTransform    listContent;
    [SerializeField] private RectTransform    listScrollUpImage;
    [SerializeField] private RectTransform    listScrollDownImage;
    [SerializeField] private float            scrollSpeed = 1000.0f;
    
    [Header("Description References")]
    [SerializeField] private RectTransform    descriptionViewport;
    [SerializeField] private TMP_Text         descriptionText;
    [SerializeField] private RectTransform    descriptionScrollUpImage;
    [SerializeField] private RectTransform    descriptionScrollDownImage;
    [SerializeField] private float            descriptionScrollSpeed = 500.0f;

    [Header("Feedbacks")]
    [SerializeField] private MMFeedbacks      listScrollFeedbacks;
    [SerializeField] private MMFeedbacks      openDescriptionFeedbacks;
    [SerializeField] private MMFeedbacks      closeDescriptionFeedbacks;
    [SerializeField] private MMFeedbacks      listDescriptionScrollFeedbacks;

    private readonly List<QuestItem>            _allItems = new List<QuestItem>();
    private          Rewired.Player              _player;
    /// <summary>
    /// Highest selectable index, the last sorted item whose quest is started or completed; while it
    /// is -1, SetSelected refuses every index.
    /// </summary>
    private          int                         _maxIndex = -1;
    /// <summary>
    /// -1 marks no prior selection, so SetSelected does not treat index 0 as unchanged and plays no
    /// scroll feedback for it.
    /// </summary>
    private          int                         _currentIndex = -1;
    /// <summary>
    /// True while input moves the list selection, false while it scrolls the description.
    /// </summary>
    private          bool                        _scrollInList = true;
    private          QuestItem                   _currentSelected;
    private          bool                        _firstStart = true;
    /// <summary>
    /// World-space Y of the description text's top edge at rest, and the highest Y it may be
    /// scrolled to; both are set by ResetDescriptionScroll.
    /// </summary>
    private          float                       _initialDescriptionY;
    private          float                       _maxDescriptionY;
    private          Coroutine                   _scrollDownCoroutine;
    private          Coroutine                   _scrollUpCoroutine;

    // ----------------------------------------
    // Methods
    // ----------------------------------------

    private void Start() {
        _player = ReInput.players.GetPlayer(0);
        
        // Order matters: items must exist before CheckQuestsStage sorts them and sets _maxIndex,
        // which SelectFirst relies on.
        FillList();
        CheckQuestsStage();
        SelectFirst();
        _scrollDownCoroutine = StartCoroutine(ScrollDownCoroutine());
        _scrollUpCoroutine = StartCoroutine(ScrollUpCoroutine());

        _firstStart = false;
    }

    private void OnEnable() {
        // OnEnable runs before Start on the first activation, when the list is still empty, so
        // Start does that work instead.
        if(_firstStart) { return; }
        
        CheckQuestsStage();
        SelectFirst();
        // In description mode the list coroutines stay stopped; SwitchScroll starts them again on
        // returning to the list.
        if(!_scrollInList) { return; }
        _scrollDownCoroutine = StartCoroutine(ScrollDownCoroutine());
        _scrollUpCoroutine = StartCoroutine(ScrollUpCoroutine());
    }

    private void OnDisable() {
        if(_scrollDownCoroutine != null) { StopCoroutine(_scrollDownCoroutine); }
        if(_scrollUpCoroutine != null) { StopCoroutine(_scrollUpCoroutine); }
        
        // Resetting position and selection here makes the menu reopen at the top of the list.
        listContent.anchoredPosition = Vector2.zero;
        SelectFirst();
        listDescriptionScrollFeedbacks?.StopFeedbacks();
    }
    
    private void Update() {
        SwitchScroll();
        AutoMoveScroll();
        DescriptionScroll();
    }
    
    // ----------------------------------------
    // Fill the list of quests
    private void FillList() {
        foreach(var quest in QuestManager.Instance.QuestList) {
            var currentQuest = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, listContent);
            currentQuest.Quest = quest;
            _allItems.Add(currentQuest);
        }
    }
    
    // ----------------------------------------
    // List scroll down coroutine
    private IEnumerator ScrollDownCoroutine() {
        do {
            // Waits for down input, steps once, then holds about 0.3 seconds of unscaled time
            // before repeating every 0.1 real seconds; releasing restarts the cycle, and holding
            // for one second gives about eight steps. Unscaled timing keeps this working while
            // Time.timeScale is 0.
            yield return new WaitUntil(() => _player != null && ScrollDownConditions());
            SetSelected(_currentIndex + 1);

            for(float i = 0.0f; i <= 1.0f; i += Time.unscaledDeltaTime / 0.3f) {
                yield return null;
                if(!ScrollDownConditions()) { break; }
            }
            
            // Scroll
            while(ScrollDownConditions()) {
                SetSelected(_currentIndex + 1);
                
                yield return new WaitForSecondsRealtime(0.1f);
            }
        } while(isActiveAndEnabled);
    }
    
    // ----------------------------------------
    // Evaluate scroll down conditions
    private bool ScrollDownConditions() {
        // Axis values below the threshold step down the list; when keyboard or mouse was the last
        // active controller, the needed deflection drops from 0.5 to 0.1.
        var axisValueThreshold = -0.5f;
        ControllerType lastControllerType = ReInput.controllers.GetLastActiveControllerType();
        if(lastControllerType.Equals(ControllerType.Keyboard) || lastControllerType.Equals(ControllerType.Mouse)) {
            axisValueThreshold = -0.1f;
        }
        
        return _player.GetAxis(15) < axisValueThreshold;
    }
    
    // ----------------------------------------
    // List scroll up coroutine
    private IEnumerator ScrollUpCoroutine() {
        do {
            yield return new WaitUntil(() => _player != null && ScrollUpConditions());
            SetSelected(_currentIndex - 1);

            for(float i = 0.0f; i <= 1.0f; i += Time.unscaledDeltaTime / 0.3f) {
                yield return null;
                if(!ScrollUpConditions()) { break; }
            }

            // Scroll
            while(ScrollUpConditions()) {
                SetSelected(_currentIndex - 1);
                
                yield return new WaitForSecondsRealtime(0.1f);
            }
        } while(isActiveAndEnabled);
    }
    
    // ----------------------------------------
    // Evaluate scroll up conditions
    private bool ScrollUpConditions() {
        var axisValueThreshold = 0.5f;
        ControllerType lastControllerType = ReInput.controllers.GetLastActiveControllerType();
        if(lastControllerType.Equals(ControllerType.Keyboard) || lastControllerType.Equals(ControllerType.Mouse)) {
            axisValueThreshold = 0.1f;
        }
        
        return _player.GetAxis(15) > axisValueThreshold;
    }

    // ----------------------------------------
    // Switch the scroll from list to description
    private void SwitchScroll() {
        // Entering description mode stops the list coroutines so axis 15 only scrolls the text;
        // the return keeps button 17 from being checked in the same frame.
        if(_scrollInList && _player.GetButtonDown(16)) {
            _scrollInList = false;
            if(_scrollDownCoroutine != null) { StopCoroutine(_scrollDownCoroutine); }
            if(_scrollUpCoroutine != null) { StopCoroutine(_scrollUpCoroutine); }
            openDescriptionFeedbacks?.PlayFeedbacks();
            return;
        }
        
        if(!_scrollInList && _player.GetButtonDown(17)) {
            _scrollInList = true;
            _scrollDownCoroutine = StartCoroutine(ScrollDownCoroutine());
            _scrollUpCoroutine = StartCoroutine(ScrollUpCoroutine());
            closeDescriptionFeedbacks?.PlayFeedbacks();
            listDescriptionScrollFeedbacks?.StopFeedbacks();
        }
    }
    
    // ----------------------------------------
    // Auto move to selected list item
    private void AutoMoveScroll() {
        if(!_currentSelected) { return; }
        float scrollMovement = 0;

        // Corner 0 is bottom-left and corner 1 top-left in world space: if the item's bottom is
        // below the viewport's, the content moves up by the gap (viewport bottom 100, item bottom
        // 80 gives +20); if its top is above, it moves down.
        var viewportCorners = new Vector3[4];
        listViewport.GetWorldCorners(viewportCorners);
        var selectedCorners = new Vector3[4];
        _currentSelected.RTransform.GetWorldCorners(selectedCorners);

        if(viewportCorners[0].y > selectedCorners[0].y) {
            scrollMovement = viewportCorners[0].y - selectedCorners[0].y;
        } else if(viewportCorners[1].y < selectedCorners[1].y) {
            scrollMovement = viewportCorners[1].y - selectedCorners[1].y;
        }

        var endPos = listContent.position + Vector3.up * scrollMovement;

        var velocity = Vector2.zero;
        // Velocity is recreated at zero every frame, so no speed carries over between calls;
        // scrollSpeed is the maxSpeed limit.
        listContent.position = Vector2.SmoothDamp(listContent.position, endPos, ref velocity, 0.0f, scrollSpeed, Time.unscaledDeltaTime);

        var contentCorners = new Vector3[4];
        listContent.GetWorldCorners(contentCorners);

        // Each arrow shows while the content extends past the viewport's top or bottom edge.
        listScrollUpImage.gameObject.SetActive(viewportCorners[1].y < contentCorners[1].y);
        listScrollDownImage.gameObject.SetActive(viewportCorners[0].y > contentCorners[0].y);
    }

    // ----------------------------------------
    // Reset the description scroll anchored position
    private void ResetDescriptionScroll() {
        ((RectTransform)descriptionText.transform).anchoredPosition = Vector2.zero;
        // SetSelected has just replaced the text, so the layout is rebuilt before its corners are
        // read.
        Canvas.ForceUpdateCanvases();
        var viewportCorners = new Vector3[4];
        descriptionViewport.GetWorldCorners(viewportCorners);
        var textCorners = new Vector3[4];
        ((RectTransform)descriptionText.transform).GetWorldCorners(textCorners);

        // Equals the text top plus how far its bottom hangs below the viewport, or the top itself
        // when the text fits: top 500, bottom 100 and viewport bottom 300 give 500 + 200 = 700.
        _maxDescriptionY = Mathf.Max(textCorners[1].y, textCorners[1].y + (viewportCorners[0].y - textCorners[0].y));
        _initialDescriptionY = textCorners[1].y;
    }

    // ----------------------------------------
    // Scroll the description
    private void DescriptionScroll() {
        if(!_scrollInList) {
            // Inputs within 0.3 of zero stop the scroll feedback; past that, speed scales with
            // deflection, so a full -1 moves the text up toward _maxDescriptionY at 500 units per
            // second without passing it.
            var axisVertical = _player.GetAxis(15);

            // Scroll down or up
            if(axisVertical < -0.3f) {
                var targetPos = (Vector2)descriptionText.transform.position;
                targetPos.y = _maxDescriptionY;

                descriptionText.transform.position = Vector2.MoveTowards(
                    descriptionText.transform.position, targetPos, descriptionScrollSpeed * -axisVertical * Time.unscaledDeltaTime);
                if(listDescriptionScrollFeedbacks && !listDescriptionScrollFeedbacks.IsPlaying) {
                    listDescriptionScrollFeedbacks?.PlayFeedbacks();
                }
            }
            else if(axisVertical > 0.3f) {
                var targetPos = (Vector2)descriptionText.transform.position;
                targetPos.y = _initialDescriptionY;

                descriptionText.transform.position = Vector2.MoveTowards(
                    descriptionText.transform.position, targetPos, descriptionScrollSpeed * axisVertical * Time.unscaledDeltaTime);
                if(listDescriptionScrollFeedbacks && !listDescriptionScrollFeedbacks.IsPlaying) {
                    listDescriptionScrollFeedbacks?.PlayFeedbacks();
                }
            }
            else {
                listDescriptionScrollFeedbacks?.StopFeedbacks();
            }
        }
        
        // Evaluated in both modes, so the arrows keep matching the text position while input
        // drives the list.
        descriptionScrollUpImage.gameObject.SetActive(descriptionText.transform.position.y > _initialDescriptionY);
        descriptionScrollDownImage.gameObject.SetActive(descriptionText.transform.position.y < _maxDescriptionY);
    }

    // ----------------------------------------
    // Select the first quest item
    private void SelectFirst() {
        // Clearing the index makes SetSelected accept 0 even if item 0 was already selected, so
        // its description is rebuilt; with _maxIndex at -1 nothing changes.
        _currentIndex = -1;
        SetSelected(0);
    }

    // ----------------------------------------
    // Set a quest item selected
    private void SetSelected(int index) {
        // Repeats, negative indexes and indexes past _maxIndex are ignored, which stops the
        // coroutines at both ends of the list.
        if(index == _currentIndex || index < 0 || index > _maxIndex) { return; }
        if(_currentIndex != -1) { listScrollFeedbacks?.PlayFeedbacks(); }
        if(_currentSelected) { _currentSelected.SetSelected(false); }
        _currentIndex = index;
        _currentSelected = _allItems[_currentIndex];
        
        if(_currentSelected) {
            _currentSelected.SetSelected(true);
            
            // Set description
            if(descriptionText) {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // Stages print newest first, from CurrentStageIndex down to 1, so stage 0 never
                // shows: index 3 gives stage 3, separator, stage 2 faded, separator, stage 1
                // faded; index 0 leaves the text empty.
                int stagesCount = _currentSelected.Quest.CurrentStageIndex;

                for(int i = stagesCount; i > 0; i--) {
                    var killsWithKatana = -1;
                    if(i == _currentSelected.Quest.CurrentStageIndex) {
                        // Check if it's the katana kills side quest
                        if(_currentSelected.Quest.Id == QuestManager.QuestId.Quest31 && _currentSelected.Quest.CurrentStageIndex == 1 && ESAsync.KeyExists("Quest.Quest31")) {
                            // For Quest31 at stage 1 with its save key present, the saved counter
                            // is appended to the current stage as a count out of 43.
                            killsWithKatana = ESAsync.Load("KillsWithKatana", 0);
                        }
                        builder.AppendLine("<align=\"left\">" + _currentSelected.Quest.Stages[i].Description + (killsWithKatana != -1
                            ? " " + killsWithKatana + "/43"
                            : ""));
                    }
                    else { 
                        // Earlier stages get the alpha tag so they appear faded beside the current
                        // one.
                        builder.AppendLine("<align=\"left\"><alpha=#4D>" + _currentSelected.Quest.Stages[i].Description);
                    }

                    if(i > 1) { builder.AppendLine("<align=\"center\"><sprite index=0>"); }
                }
                
                descriptionText.text = builder.ToString();
            }
        }
        else if(descriptionText) {
            descriptionText.text = string.Empty;
        }
        
        // Runs even when no item was set, so the scroll limits always match the current text.
        ResetDescriptionScroll();
    }
    
    // ----------------------------------------
    // Check quest stage
    private void CheckQuestsStage() {
        foreach(var item in _allItems) {
            // Entries of quests not yet started have their children hidden.
            item.ShowInList(item.Quest.Started);
        }
        // Sorts with QuestItem.CompareTo; SetSiblingIndex then makes the on-screen order match the
        // list indexes.
        _allItems.Sort();
        
        for(int i = 0; i < _allItems.Count; i++) {
            _allItems[i].RTransform.SetSiblingIndex(i);
            if(_allItems[i].Quest.Started || _allItems[i].Quest.Completed) {
                _maxIndex = i;
            }
        }
    }
}
