// Stand-in for NaughtyAttributes.EButtonEnableMode: when an inspector button can be clicked.
namespace NaughtyAttributes
{
    public enum EButtonEnableMode
    {
        Always
    }
}
