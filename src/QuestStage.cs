/// <summary>
/// One stage of a quest: its description and the reward paid on reaching it, if any.
/// </summary>
public class QuestStage
{
    public string Description { get; set; }
    public QuestReward Reward { get; }

    public QuestStage(string description, QuestReward reward = null)
    {
        Description = description;
        Reward = reward;
    }
}
