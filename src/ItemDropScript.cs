/*
 * Launches an item upward. It either switches on the object already placed in the scene or spawns
 * a copy at this object's position, then gives its Rigidbody2D an upward impulse.
 */
using UnityEngine;
public class ItemDropScript : MonoBehaviour
{
    [SerializeField] GameObject itemToDropPrefab;
    [SerializeField] bool itemInScene;

    public void Drop()
    {
        Vector2 dropDirection;
        if (itemInScene)
        {
            itemToDropPrefab.SetActive(true);
            Rigidbody2D rb2d = itemToDropPrefab.GetComponent<Rigidbody2D>();
            dropDirection = Vector2.up;
            // Random.Range with floats can return either bound, so the impulse strength lies
            // between 10 and 15 inclusive; Vector2.up already has length 1.
            rb2d.AddForce(dropDirection.normalized * Random.Range(10f, 15f), ForceMode2D.Impulse);
        }
        else
        {
            if (Instantiate(itemToDropPrefab, transform.position, Quaternion.identity).TryGetComponent(out Rigidbody2D rb2d))
            {
                dropDirection = Vector2.up;
                rb2d.AddForce(dropDirection.normalized * Random.Range(10f, 15f), ForceMode2D.Impulse);
            }
        }
    }
}
