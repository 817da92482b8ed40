/// <summary>
/// What a quest stage pays: gold and dark matter.
/// </summary>
public class QuestReward
{
    public int Gold { get; }
    public int DarkMatter { get; }

    public QuestReward(int gold, int darkMatter)
    {
        Gold = gold;
        DarkMatter = darkMatter;
    }
}
