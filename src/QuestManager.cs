/*
 * Keeps the game's fixed catalogue of quests and the player's progress through each.
 * LoadStageAndLocalization restores every quest's saved stage index through ESAsync and swaps in
 * localized titles and stage descriptions wherever a lookup returns text. SetQuestStage is the
 * write path: it moves a quest through its clamping setter, saves the resulting index and an
 * updated flag, pays out the reward on the stage reached, and starts a coroutine that checks for
 * the finish-all-quests achievement one frame later. GetQuestStage and IsNextStageLast are
 * read-only lookups by id over the same list, and they see index 0 for every quest until a load or
 * a set has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Scripts.Controller.AchievementControllers;
using UnityEngine;

/// <summary>
/// Across the catalogue, stage index 0 is the not-started state and a quest counts as completed
/// once its index reaches the last stage. All progress lives in the Quest objects of QuestList plus
/// the keys saved under each quest id.
/// </summary>
public class QuestManager : PersistentSingleton<QuestManager>
{
    /// <summary>
    /// Each member's name is interpolated into save and localization keys, giving keys such as
    /// Quest.Quest3 and Quest.Quest3.title, so renaming a member changes the keys it reads and
    /// writes, and saved progress stored under the old name is no longer found.
    /// </summary>
    public enum QuestId
    {
        Quest1,
        Quest2,
        Quest3,
        Quest4,
        Quest5,
        Quest6,
        Quest7,
        Quest8,
        Quest9,
        Quest10,
        Quest11,
        Quest12,
        Quest13,
        Quest14,
        Quest15,
        Quest16,
        Quest17,
        Quest18,
        Quest19,
        Quest20,
        Quest21,
        Quest22,
        Quest23,
        Quest24,
        Quest25,
        Quest26,
        Quest27,
        Quest28,
        Quest29,
        Quest30,
        Quest31,
        Quest32,
        Quest33,
        Quest34,
        Quest35,
        Quest36,
    }

    /// <summary>
    /// The stages of Quest3 that the bestiary moves the quest between; each value is the stage's
    /// index.
    /// </summary>
    public enum DialogStage
    {
        Index3 = 3,
        Index4 = 4,
        Index7 = 7,
        Index8 = 8,
        Index11 = 11,
        Index12 = 12,
        Index16 = 16,
        Index17 = 17
    }

    /// <summary>
    /// SetQuestStage uses the name of Updated as a key suffix, producing keys such as
    /// Quest.Quest7.Updated.
    /// </summary>
    public enum QuestNewUpdatedDone
    {
        New,
        Updated,
        Done
    }

    
    /// <summary>
    /// Lookups scan this list in order with FirstOrDefault, so only the first entry for a given id
    /// is ever found. Every quest here starts with an empty stage at index 0. Most quests carry a
    /// reward only on their final stage. Quest18 carries one on every stage after 0, paid each time
    /// that stage is set, and Quest28 has no reward on any stage. The MainStory flag is true for
    /// Quest4 and Quest13.
    /// </summary>
    public readonly List<Quest> QuestList = new List<Quest>
    {
        new Quest(QuestId.Quest1, false, "El Amo del Cementerio", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(1000, 0))
        }),
        new Quest(QuestId.Quest2, false, "La Cripta Maldita", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest3, false, "El Arte del Coleccionista", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(50000, 0))
        }),
        new Quest(QuestId.Quest4, true, "Los Siete Fragmentos", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(5000, 0))
        }),
        new Quest(QuestId.Quest5, false, "Un nuevo ciclo", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(500, 500))
        }),
        new Quest(QuestId.Quest6, false, "Las Pruebas del Templo", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(50000, 0))
        }),
        new Quest(QuestId.Quest7, false, "Escapa del Páramo", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(500, 1500))
        }),
        new Quest(QuestId.Quest8, false, "Atraviesa el Cementerio", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(1000, 0))
        }),
        new Quest(QuestId.Quest9, false, "Un Arma Sanguinaria", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage("", new QuestReward(1000, 0))
        }),
        new Quest(QuestId.Quest10, false, "El Culto del Yunque Fundido", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest11, false, "El Oro Goblin", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest12, false, "Liberando al Emperador", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(50000, 0))
        }),
        new Quest(QuestId.Quest13, true, "Termina lo que Empezaste", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(50000, 0))
        }),
        new Quest(QuestId.Quest14, false, "Ascensor Cristalino", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest15, false, "Yo Máquina", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(30000, 0))
        }),
        new Quest(QuestId.Quest16, false, "Los Portones de la Torre Oeste", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2500, 0))
        }),
        new Quest(QuestId.Quest17, false, "El Espejo del Alma", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(50000, 0))
        }),
        new Quest(QuestId.Quest18, false, "Concierto de la Noche", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage("", new QuestReward(500, 0)),
            new QuestStage("", new QuestReward(1000, 0)),
            new QuestStage("", new QuestReward(1500, 0)),
            new QuestStage("", new QuestReward(2000, 0)),
            new QuestStage("", new QuestReward(2500, 0)),
            new QuestStage("", new QuestReward(3000, 0)),
            new QuestStage("", new QuestReward(3500, 0)),
            new QuestStage("", new QuestReward(4000, 0)),
            new QuestStage("", new QuestReward(4500, 0)),
            new QuestStage("", new QuestReward(5000, 0)),
            new QuestStage("", new QuestReward(5000, 0)),
            new QuestStage("", new QuestReward(5000, 0)),
            new QuestStage("", new QuestReward(5000, 0)),
            new QuestStage("", new QuestReward(20000, 0))
        }),
        new Quest(QuestId.Quest19, false, "Un Comerciante Peculiar", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(500, 500))
        }),
        new Quest(QuestId.Quest20, false, "Una Tierra Maldita", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest21, false, "El Tormento de los Reyes", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2500, 0))
        }),
        new Quest(QuestId.Quest22, false, "El Origen de las Maquinas", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(5000, 0))
        }),
        new Quest(QuestId.Quest23, false, "Asalto al Nucleo", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2500, 0))
        }),
        new Quest(QuestId.Quest24, false, "El Templo de la Verdad", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest25, false, "El Poder del Caos", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        }),
        new Quest(QuestId.Quest26, false, "El Acertijo del Oraculo", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        }),
        new Quest(QuestId.Quest27, false, "Tributo al Dios Caido", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        }),
        new Quest(QuestId.Quest28, false, "La Caida de la Luz", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("")
        }),
        new Quest(QuestId.Quest29, false, "El Filo del Maestro", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest30, false, "Shuriken de Sangre", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(2000, 0))
        }),
        new Quest(QuestId.Quest31, false, "El Secreto de un Arma Noble", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage("ok"),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        }),
        new Quest(QuestId.Quest32, false, "Esta Flecha Lleva mi Nombre", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        }),
        new Quest(QuestId.Quest33, false, "Siempre Quise Donar Sangre", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        }),
        new Quest(QuestId.Quest34, false, "El Color Purpura", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        }),
        new Quest(QuestId.Quest35, false, "Odisea Espacial", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage(""),
            new QuestStage("", new QuestReward(5000, 0))
        }),
        new Quest(QuestId.Quest36, false, "Un Ultimo Contratiempo", new List<QuestStage>
        {
            new QuestStage(string.Empty),
            new QuestStage(""),
            new QuestStage("", new QuestReward(3000, 0))
        })
    };

    /// <summary>
    /// Runs over every quest, overwriting its current index with the saved value and its texts with
    /// localized ones. Built-in title and description strings stay in place wherever no localized
    /// text is found.
    /// </summary>
    public void LoadStageAndLocalization()
    {
        foreach (var quest in QuestList)
        {
            // The saved value goes through the clamping setter, so a stored index beyond the
            // quest's last stage lands on that last stage rather than going out of range.
            quest.CurrentStageIndex = ESAsync.Load($"Quest.{quest.Id}", 0);
            var questTitle = Fungus.Localization.GetLocalizedString($"Quest.{quest.Id}.title");
            // An empty or null lookup result keeps the title from the catalogue, so quests without
            // a localization entry still show that title.
            if (!string.IsNullOrEmpty(questTitle))
            {
                quest.Title = questTitle;
            }
            for (var i = 0; i < quest.Stages.Count; i++)
            {
                var questStage = quest.Stages[i];
                // Stage keys combine the quest id and the stage index, for example
                // Quest.Quest2.stage_3.description for the fourth stage of Quest2.
                var stageDesc = Fungus.Localization.GetLocalizedString($"Quest.{quest.Id}.stage_{i}.description");
                if (!string.IsNullOrEmpty(stageDesc))
                {
                    questStage.Description = stageDesc;
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 when the id is absent from QuestList, which keeps it distinct from 0, the
    /// not-started stage.
    /// </summary>
    public int GetQuestStage(QuestId questId) => QuestList.FirstOrDefault(q => q.Id == questId)?.CurrentStageIndex ?? -1;
    /// <summary>
    /// Despite the name, this is true when the current index is already the last one. A six-stage
    /// quest at index 5 gives 6 == 5 + 1, which is true, while at index 4 it gives false. For an id
    /// absent from the list, both nullable sides are null and compare equal, so the result is true.
    /// </summary>
    public bool IsNextStageLast(QuestId questId)
    {
        var quest = QuestList.FirstOrDefault(q => q.Id == questId);
        return quest?.Stages.Count == quest?.CurrentStageIndex + 1;
    }


    /// <summary>
    /// An id that is not in QuestList is ignored with no save and no reward. Each call that lands
    /// on a stage carrying a reward pays it, including a repeat call with the same stage.
    /// Out-of-range values are clamped first: SetQuestStage(Quest9, 10) moves the three-stage
    /// Quest9 to index 2, saves 2, and pays the reward on stage 2.
    /// </summary>
    public void SetQuestStage(QuestId questId, int stage)
    {
        var quest = QuestList.FirstOrDefault(q => q.Id == questId);
        if (quest is not null)
        {
            quest.CurrentStageIndex = stage;
            // Saving the property rather than the stage argument persists the clamped index, so
            // the saved value always matches what LoadStageAndLocalization would restore.
            ESAsync.Save($"Quest.{quest.Id}", quest.CurrentStageIndex);
            ESAsync.Save($"Quest.{quest.Id}.{QuestNewUpdatedDone.Updated}", true);
            // Rewards are read after the index change, so they come from the stage just reached
            // and not from the one left behind.
            CheckRewards(quest);
            // Each call starts its own coroutine on this component, so several calls in quick
            // succession each schedule a separate achievement check.
            StartCoroutine(CheckQuestAchievement());
        }
    }

    /// <summary>
    /// Pays the reward attached to the quest's current stage, if any. Gold is added straight to
    /// GameManager's coin total. Dark matter is only spawned for the player when
    /// KingVariables._characterSoul reports a soul and the player's level is below 20.
    /// </summary>
    private void CheckRewards(Quest quest)
    {
        // CurrentStage indexes the stage list directly. The null check covers a stage entry
        // without a reward, which is how most stages are built.
        if (quest.CurrentStage?.Reward is not null)
        {
            // The full gold amount is credited here. The coin spawn below is not given the amount,
            // so it does not determine how much is added.
            GameManager.Instance.currentCoins += quest.CurrentStage.Reward.Gold;
            // The spawn runs only for rewards with gold in them, so dark-matter-only rewards do
            // not trigger it.
            if (quest.CurrentStage.Reward.Gold > 0)
            {
                KingVariables._darkMatterSpawner.SpawnCoins(0, 1, true);
            }

            // All three conditions must hold. A player at level 19 still receives dark matter,
            // while at level 20 or above the dark matter part of the reward is not spawned at all
            // and is not credited any other way here.
            if (KingVariables._characterSoul.HasSoul && quest.CurrentStage.Reward.DarkMatter > 0 && GameManager.Instance.currentPlayerLevel < 20)
            {
                KingVariables._darkMatterSpawner.SpawnDarkMatter(quest.CurrentStage.Reward.DarkMatter, 2, false);
            }
        }
    }

    /// <summary>
    /// Awards the finish-all-quests achievement once every quest except Quest5 has reached its last
    /// stage. Because SetQuestStage starts this after every stage change, the achieve call repeats
    /// on each later change once the condition holds.
    /// </summary>
    private IEnumerator CheckQuestAchievement()
    {
        // Defers the scan by one frame, so stage changes made in the same frame are all visible to
        // each scheduled check.
        yield return null;
        var completed = true;
        QuestList.ForEach(quest =>
        {
            // Quest5 is exempt, so the achievement can be awarded while it sits at any stage,
            // including 0.
            if (!quest.Completed && quest.Id != QuestId.Quest5)
                completed = false;
        });
        
        if (completed)
        {
            AchievementController.Achievements.achieve(AchievementConstants.Lore.FinishAllQuests);
        }
    }
}
