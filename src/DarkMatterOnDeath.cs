using UnityEngine;
#pragma warning disable 0649
public class DarkMatterOnDeath : MonoBehaviour
{
    private DarkMatterController _darkMatterController;
    public int darkMatterToAdd;
    public int lowestPebblesToAdd;
    public int highestPebblesToAdd;
    public GameObject darkMatterAbsorb;

    // Start is called before the first frame update
    void Start()
    {
        // This looks up the controller once in Start, so the king must already exist when this
        // enemy starts.
        _darkMatterController = KingVariables._theKing.GetComponentInChildren<DarkMatterController>();
    }

    public void AddDarkMatterOnDeath()
    {
        var darkMatterAbsorbFx = Instantiate(darkMatterAbsorb);
        darkMatterAbsorbFx.transform.position = transform.position;
        // System.Random.Next excludes its upper bound, so one is added: a range of 2–5 returns 2,
        // 3, 4 or 5, and equal bounds always return that value.
        var result = new System.Random().Next(lowestPebblesToAdd, highestPebblesToAdd + 1);
        _darkMatterController.AddDarkMatter((darkMatterToAdd));
        _darkMatterController.AddDarkMatterPebble((result));
    }
}
