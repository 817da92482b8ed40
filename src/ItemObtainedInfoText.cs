/*
 * Shows "item obtained" messages one after another, typing each out letter by letter. Item names
 * become localized text, with English as fallback, and are queued in itemObtainedList. Update
 * starts the typing coroutine for the head of the queue whenever nothing is being written. The
 * coroutine sets writing, removes the head, types the coloured quoted name and the obtained
 * phrase, moves the parent's Animator to status 1 and back to 0, then clears the text so the next
 * entry can start.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Fungus;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemObtainedInfoText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textTMP;
    [SerializeField] private float timeBetweenLetters;
    [SerializeField] private float timeBeforeShowingText;
    [SerializeField] private float timeAfterTextShows;
    /// <summary>
    /// True from the start of a message until its text is cleared; it keeps two messages from being
    /// typed at once.
    /// </summary>
    private bool writing;
    List<string> itemObtainedList = new List<string>();

    [Header("FeedBacks")] 
    [SerializeField] private MMFeedbacks itemFeedbacks;
    
    void Update()
    {
        if(itemObtainedList.Count != 0 && !writing)
        {
            ItemObtainedTextLauncherCoroutine();
        }
    }

    void ItemObtainedTextLauncherCoroutine()
    {
        StartCoroutine(ItemObtainedTextCoroutine(itemObtainedList[0]));
    }
    
    /// <summary>
    /// If neither the localized nor the English key exists, null is queued and the coroutine drops
    /// it without showing anything.
    /// </summary>
    public void ItemObtainedText(string itemReference)
    {
        //if the translated key doesnt esixt, return English key
        itemObtainedList.Add(
            Localization.GetLocalizedString("Item."+itemReference) == null ? 
                Localization.GetEnglishString("Item."+itemReference):
                Localization.GetLocalizedString("Item."+itemReference));
    }

    public void ObtainedText(string itemReference)
    {
        itemObtainedList.Add(
            Localization.GetLocalizedString("Item."+itemReference) == null? 
                Localization.GetEnglishString("Item."+itemReference) 
                : Localization.GetLocalizedString("Item."+itemReference));
    }

    IEnumerator ItemObtainedTextCoroutine(string itemReference)
    {
        if (writing)
            yield break;

        // A null entry is discarded without setting writing, so Update starts the next entry on
        // the following frame.
        if (itemReference == null)
        {
            itemObtainedList.RemoveAt(0);
            yield break;
        }

        writing = true;
        itemFeedbacks?.PlayFeedbacks();
        // The colour tag opens here and applies to everything appended after it until the text is
        // reset.
        textTMP.text += "<color=\"yellow\">"; 
        // The head is removed only after writing is set, so Update cannot launch this entry a
        // second time.
        itemObtainedList.RemoveAt(0);
        yield return new WaitForSeconds(timeBeforeShowingText);
        
        textTMP.text += $"\"";
        yield return new WaitForSeconds(timeBetweenLetters);

        for (int i = 0; i < itemReference.Length; i++)
        {
            textTMP.text += $"{itemReference[i]}";
            yield return new WaitForSeconds(timeBetweenLetters);
        }

        textTMP.text += "\" ";

        // As for the item, English stands in for a missing translation, and nothing for a missing key.
        string obtenido = Localization.GetLocalizedString("Item.Obtained") ?? Localization.GetEnglishString("Item.Obtained") ?? "";
        for (int i = 0; i < obtenido.Length; i++)
        {
            textTMP.text += $"{obtenido[i]}";
            yield return new WaitForSeconds(timeBetweenLetters);
        }
        
        yield return new WaitForSeconds(timeAfterTextShows);

        // Timing example: with a 5-letter name, an 8-letter phrase and letter delay d, typing
        // takes timeBeforeShowingText + d + 5d + 8d, then timeAfterTextShows, then 2 seconds here.
        // The text object's parent must carry an Animator with an integer status parameter.
        textTMP.gameObject.transform.parent.GetComponent<Animator>().SetInteger("status", 1);
        yield return new WaitForSeconds(2f);
        
        textTMP.text = ""; 
        textTMP.gameObject.transform.parent.GetComponent<Animator>().SetInteger("status" , 0);
        writing = false;
    }
}
