/// <summary>
/// What a camera-target clip does to the camera's targets when the timeline reaches it.
/// </summary>
public enum PC2DAddOrRemoveCameraTarget
{
    Add,
    Remove
}
