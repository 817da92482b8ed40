/// <summary>
/// Pickup that adds one to the health controller's heart piece count.
/// </summary>
public class HeartPieceItem : MoreMountains.CorgiEngine.PickableItem
{
    protected override void Pick()
    {
        KingVariables._healthController.CurrentHeartPieces++;
    }
}
