/*
 * Restyles and focuses the entries of four menus: base, game settings, graphics and sound. Each
 * Highlight method underlines the text at the given index and returns the text it underlined
 * before to SmallCaps, keeping one remembered text per menu. Each Focus method starts a coroutine
 * that plays a feedback, clears the EventSystem selection and then selects the button at the given
 * index. The two groups do not depend on each other: highlighting changes only font styles, and
 * focusing changes only the UI selection.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class HighlightOptionsController : MonoBehaviour
{
    [Header("Base Menu")]
    public GameObject[] baseMenuBTNs;
    public TextMeshPro[] baseMenuTMPs;
    /// <summary>
    /// Remembers the text currently underlined in this menu, so the next highlight can set it back
    /// to SmallCaps; it starts null, so the first highlight has nothing to restore.
    /// </summary>
    TextMeshPro lastHighlightedBaseMenu;
    
    [Header("Game Settings Menu")]
    public GameObject[] gameSettingsMenuBTNs;
    public TextMeshPro[] gameSettingsMenuTMPs;
    TextMeshPro lastHighlightedGameSettingsMenu;
    
    [Header("Graphics Menu")]
    public GameObject[] graphicMenuBTNs;
    public TextMeshPro[] graphicMenuTMPs;
    TextMeshPro lastHighlightedGraphicMenu;
    
    [Header("Sound Menu")]
    public GameObject[] soundMenuBTNs;
    public TextMeshPro[] soundMenuTMPs;
    TextMeshPro lastHighlightedSoundMenu;
    
    [Header("Focus Feedbacks")]
    public MMFeedbacks unfocusAllFeedbacks;
    public MMFeedbacks focusGameFeedbacks;
    public MMFeedbacks focusGraphicsFeedbacks;
    public MMFeedbacks focusSoundFeedbacks;
    
    /// <summary>
    /// The loop matches only when index lies inside the array, so a negative or too large index
    /// changes nothing and keeps the current highlight. Calling twice with the same index first
    /// sets SmallCaps and then Underline on the same text, so it stays underlined.
    /// </summary>
    public void HighlightTextBaseMenu(int index)
    {
        for (int i = 0; i < baseMenuTMPs.Length; i++)
        {
            if (i == index)
            {
                if (lastHighlightedBaseMenu)
                {
                    lastHighlightedBaseMenu.fontStyle = FontStyles.SmallCaps;
                }
           
                lastHighlightedBaseMenu = baseMenuTMPs[index];
                lastHighlightedBaseMenu.fontStyle = FontStyles.Underline;
            }
        }
    }
    
    /// <summary>
    /// Same restyling as HighlightTextBaseMenu, with its own remembered text; the sound and game
    /// settings versions follow the same pattern.
    /// </summary>
    public void HighlightGraphicsMenu(int index)
    {
        for (int i = 0; i < graphicMenuTMPs.Length; i++)
        {
            if (i == index)
            {
                if (lastHighlightedGraphicMenu)
                {
                    lastHighlightedGraphicMenu.fontStyle = FontStyles.SmallCaps;
                }
           
                lastHighlightedGraphicMenu = graphicMenuTMPs[index];
                lastHighlightedGraphicMenu.fontStyle = FontStyles.Underline;
            }
        }
    }
    
    public void HighlightSoundMenu(int index)
    {
        for (int i = 0; i < soundMenuTMPs.Length; i++)
        {
            if (i == index)
            {
                if (lastHighlightedSoundMenu)
                {
                    lastHighlightedSoundMenu.fontStyle = FontStyles.SmallCaps;
                }
           
                lastHighlightedSoundMenu = soundMenuTMPs[index];
                lastHighlightedSoundMenu.fontStyle = FontStyles.Underline;
            }
        }
    }
    
    public void HighlightGameSettingsMenu(int index)
    {
        for (int i = 0; i < gameSettingsMenuTMPs.Length; i++)
        {
            if (i == index)
            {
                if (lastHighlightedGameSettingsMenu)
                {
                    lastHighlightedGameSettingsMenu.fontStyle = FontStyles.SmallCaps;
                }
           
                lastHighlightedGameSettingsMenu = gameSettingsMenuTMPs[index];
                lastHighlightedGameSettingsMenu.fontStyle = FontStyles.Underline;
            }
        }
    }
    
    /// <summary>
    /// The coroutine body runs up to its only yield inside StartCoroutine, so the feedback and the
    /// selection happen during this call; an index outside baseMenuBTNs throws there.
    /// </summary>
    public void FocusBaseMenu(int index)
    {
        StartCoroutine(FocusBaseMenuCoroutine(index));
    }
    
    IEnumerator FocusBaseMenuCoroutine(int index)
    {
        unfocusAllFeedbacks?.PlayFeedbacks();
        // Clearing first lets the next call take effect even when that button is already selected,
        // because the EventSystem ignores a request to select the current object.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(baseMenuBTNs[index]);
        yield return null;
    }
    
    /// <summary>
    /// Same steps as FocusBaseMenu, but plays focusGraphicsFeedbacks and selects from
    /// graphicMenuBTNs.
    /// </summary>
    public void FocusGraphicsMenu(int index)
    {
        StartCoroutine(FocusGraphicsMenuCoroutine(index));
    }
    
    IEnumerator FocusGraphicsMenuCoroutine(int index)
    {
        focusGraphicsFeedbacks?.PlayFeedbacks();
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(graphicMenuBTNs[index]);
        yield return null;
    }
    
    public void FocusSoundMenu(int index)
    {
        StartCoroutine(FocusSoundMenuCoroutine(index));
    }
    
    IEnumerator FocusSoundMenuCoroutine(int index)
    {
        focusSoundFeedbacks?.PlayFeedbacks();
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(soundMenuBTNs[index]);
        yield return null;
    }
    
    public void FocusGameSettingsMenu(int index)
    {
        StartCoroutine(FocusGameSettingsMenuCoroutine(index));
    }
    
    IEnumerator FocusGameSettingsMenuCoroutine(int index)
    {
        focusGameFeedbacks?.PlayFeedbacks();
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(gameSettingsMenuBTNs[index]);
        yield return null;
    }
}
