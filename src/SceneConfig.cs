/// <summary>
/// One row of the scene-config table: a scene, its zone level and its zone on the world map.
/// </summary>
public class SceneConfig
{
    public string sceneName;
    public float zoneLevel;
    public string worldMapZoneName;
}
