using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the GameManager object and picks the render pipeline for the scene that just loaded:
/// the listed scenes use the alternative pipeline, the others the default one.
/// </summary>
public class PipelinesManager : MonoBehaviour
{
    [SerializeField] private RenderPipelineAsset defaultPipeline;
    [SerializeField] private RenderPipelineAsset alternativePipeline;
    [SerializeField] private string[] alternativePipelineScenes = new string[0];

    public void SwitchPipeline()
    {
        bool alternative = alternativePipelineScenes.Contains(SceneManager.GetActiveScene().name);
        GraphicsSettings.renderPipelineAsset = alternative ? alternativePipeline : defaultPipeline;
    }
}
