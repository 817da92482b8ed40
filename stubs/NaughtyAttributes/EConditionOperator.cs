// Stand-in for NaughtyAttributes.EConditionOperator: how several inspector conditions combine.
namespace NaughtyAttributes
{
    public enum EConditionOperator
    {
        And,
        Or
    }
}
