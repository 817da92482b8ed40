/*
 * While editing, and only when the GameManager's LevelDebug flag is set, this pins the object's z
 * position to 0 on every editor update.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

[ExecuteInEditMode]
public class FixZOnEditor : MonoBehaviour
{
    public void Update()
    {
        if (!Application.isPlaying && PersistentSingleton<GameManager>.Instance.LevelDebug)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
        }
    }
}
