using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using Scripts.Controller.MobsCollectionControllers;
using TMPro;
using UnityEngine;

/// <summary>
/// The on-screen notices of quests that start, move on or end, and of enemies that the bestiary now
/// shows. Each notice stays for showTime seconds, one after another; the texts come from the
/// localization ("Quest.New", "Quest.Updated", "Quest.Done", "Mob.Visible"), else the key shows.
/// </summary>
public class QuestInfoText : MonoBehaviour
{
    [SerializeField] private TMP_Text noticeText;
    [SerializeField] private float showTime = 3f;

    private readonly Queue<string> _notices = new Queue<string>();
    private bool _showing;

    public void QuestText(string questId, string newUpdatedDone)
    {
        Quest quest = QuestManager.Instance.QuestList.FirstOrDefault(q => q.Id.ToString() == questId);
        _notices.Enqueue($"{Localized("Quest." + newUpdatedDone)}: {quest?.Title ?? questId}");
    }

    public void UpdatedQuestText(string questId)
    {
        QuestText(questId, QuestManager.QuestNewUpdatedDone.Updated.ToString());
    }

    public void NotifyMobVisible(string enemyId, Mob mob)
    {
        _notices.Enqueue($"{Localized("Mob.Visible")}: {Localized(enemyId)}");
    }

    private void Update()
    {
        if (!_showing && _notices.Count > 0)
        {
            StartCoroutine(Show(_notices.Dequeue()));
        }
    }

    private IEnumerator Show(string notice)
    {
        _showing = true;
        noticeText.text = notice;
        yield return new WaitForSeconds(showTime);
        noticeText.text = "";
        _showing = false;
    }

    private static string Localized(string key)
    {
        return Localization.GetLocalizedString(key) ?? key;
    }
}
