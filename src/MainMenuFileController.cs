using UnityEngine;

/// <summary>
/// One save slot of the file menu: it shows the slot's saved game, or that the slot is empty.
/// </summary>
public class MainMenuFileController : MonoBehaviour
{
    public int fileNumber;
    [SerializeField] private GameObject savedGameInfo;
    [SerializeField] private GameObject emptySlotInfo;

    private void Start()
    {
        InitParameters();
    }

    /// <summary>Shows whether the slot holds a saved game.</summary>
    public void InitParameters()
    {
        bool saved = ESAsync.SlotExists(fileNumber);
        savedGameInfo.SetActive(saved);
        emptySlotInfo.SetActive(!saved);
    }
}
