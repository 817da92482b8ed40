/*
 * After StartNow, moves the object toward the king each frame, one axis at a time, and destroys it
 * once it is within 1 unit on both axes.
 */
using UnityEngine;

public class DarkMatterAbsorb : MonoBehaviour
{
    float count;
    bool canStart;

    void Start()
    {
        count = 0;
    }

    void Update()
    {
        if(canStart)
        {

            // Speed grows every frame, because the step is 20 × deltaTime × count. After 10 frames
            // count is 1, giving 20 units per second on each axis that is still more than 1 unit
            // away.
            count += 0.1f;

            Vector3 king = KingVariables._theKing.transform.position;

            if(king.x - transform.position.x > 1)
            {
                transform.position = new Vector3(transform.position.x + 20f*Time.deltaTime*count, transform.position.y, transform.position.z);
            }
            else if(king.x - transform.position.x < -1)
            {
                transform.position = new Vector3(transform.position.x - 20f*Time.deltaTime*count, transform.position.y, transform.position.z);
            }

            if(king.y - transform.position.y > 1)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + 20f*Time.deltaTime*count, transform.position.z);
            }
            else if(king.y - transform.position.y < -1)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - 20f*Time.deltaTime*count, transform.position.z);
            }
            
            // Checked after moving, so the object is destroyed in the same frame it comes within
            // range.
            if(king.x - transform.position.x < 1 && king.x - transform.position.x > -1 && king.y - transform.position.y < 1 && king.y - transform.position.y > -1)
            {
                Destroy(gameObject);
            }
        }
    }

    public void StartNow(){
        canStart = true;
    }
}
