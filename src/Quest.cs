/*
 * Holds a quest's fixed stage list and its position in it. The setter clamps the index into the
 * list's range, and Started, Completed and CurrentStage are all read from that index alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class Quest
{
    private int _currentStageIndex;

    public QuestManager.QuestId Id { get; }
    public bool MainStory { get; }
    public string Title { get; set; }
    public List<QuestStage> Stages { get; }

    public int CurrentStageIndex
    {
        get => _currentStageIndex;
        set
        {
            // For example, a stored 9 on a six-stage quest becomes 5, the last index, which also
            // makes Completed true.
            _currentStageIndex = Mathf.Clamp(value, 0, Stages.Count - 1);
        }
    }
    public QuestStage CurrentStage => Stages[_currentStageIndex];
    public bool Started => _currentStageIndex > 0;
    public bool Completed => _currentStageIndex >= Stages.Count - 1;

    public Quest(QuestManager.QuestId questId, bool mainStory, string title, List<QuestStage> stages)
    {
        Id = questId;
        MainStory = mainStory;
        Title = title;
        Stages = stages;
    }
}
