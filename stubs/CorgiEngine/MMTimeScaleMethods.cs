// Stand-in for MoreMountains.Feedbacks.MMTimeScaleMethods: how a time scale event changes time.
namespace MoreMountains.Feedbacks
{
    public enum MMTimeScaleMethods
    {
        Set
    }
}
