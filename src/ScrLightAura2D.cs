/*
 * Each frame, reads the player's position and checks every sprite vertex of the shadow-casting
 * objects that lies within lightRadius of it. For each such vertex it casts two rays against the
 * "Platforms" layer, one on each side of the vertex direction. Each ray is drawn as a debug line
 * ending at its hit point or at lightRadius. It then rebuilds a triangle-fan disc of radius
 * lightRadius into the mesh held by the _rays object's MeshFilter. Start must run first, since it
 * creates that mesh and MeshFilter.
 */
using UnityEngine;
using UnityEngine.U2D;

public class ScrLightAura2D : MonoBehaviour
{
    [SerializeField] private GameObject[] shadowcastObjects;
    [SerializeField] private float angleOffset = 0.1f;
    [SerializeField] private float lightRadius = 10f;
    [SerializeField][Range(1f, 200f)] private int segments = 200;
    [SerializeField] private float xRadius = 5f;

    private Vector2 _kingPos;
    private LayerMask _mask;
    [SerializeField]GameObject _rays;
    Mesh _mesh;

    // Start is called before the first frame update
    void Start()
    {
        _kingPos = KingVariables._Character.transform.position;
        _mask = LayerMask.GetMask("Platforms");

        _rays.AddComponent<MeshFilter>();
        _mesh = new Mesh()
        {
            name = "newRayMesh"
        };
        _rays.GetComponent<MeshFilter>().mesh = _mesh;
    }

    // Update is called once per frame
    void Update()
    {
        _kingPos = KingVariables._Character.transform.position;

        //Shadow-casting
        for(int i = 0; i < shadowcastObjects.Length; i++) //objetos
        {
            Vector2[] verticesOfObject = shadowcastObjects[i].GetComponent<SpriteRenderer>().sprite.vertices;
            for (int j = 0; j < verticesOfObject.Length; j++) //vertices de cada objeto
            {
                //Hacerlo en World-Space
                Vector2 directionToHit = (Vector2)shadowcastObjects[i].transform.TransformPoint(verticesOfObject[j]) - _kingPos;

                if(directionToHit.magnitude <= lightRadius)
                {

                    // A positive angle about +z turns the direction counterclockwise; e.g. with
                    // angleOffset 0.1 and direction (1, 0), the left ray points 0.1 degrees above
                    // it and the right ray 0.1 degrees below.
                    Vector2 leftRay = Quaternion.AngleAxis(angleOffset, Vector3.forward) * directionToHit; //Offsetted to the Left
                    Vector2 rightRay = Quaternion.AngleAxis(-angleOffset, Vector3.forward) * directionToHit; //Offsetted to the Right

                    RaycastHit2D hitLeft = Physics2D.Raycast(_kingPos, leftRay, lightRadius, _mask);
                    RaycastHit2D hitRight = Physics2D.Raycast(_kingPos, rightRay, lightRadius, _mask);

                    if (hitLeft.collider == null)
                    {
                        Debug.DrawLine(_kingPos, leftRay.normalized * lightRadius + _kingPos, Color.green);
                    }
                    else
                    {
                        Debug.DrawLine(_kingPos, hitLeft.point, Color.green);
                    }

                    if (hitRight.collider == null)
                    {

                        Debug.DrawLine(_kingPos, rightRay.normalized * lightRadius + _kingPos, Color.red);

                    }
                    else
                    {

                        Debug.DrawLine(_kingPos, hitRight.point, Color.red);

                    }
                    
                }

            }

        }

        DrawCircle();


    }

    void DrawCircle()
    {

        float x, y;
        float angle = 20f;
        // One rim vertex per segment plus a final slot for the fan centre.
        Vector3[] vertices = new Vector3[segments + 1];

        for (int i = 0; i < segments; i++)
        {

            // Sin for x and cos for y measure the angle from +y toward +x, starting at 20 degrees;
            // with segments 4 the rim sits at 20, 110, 200 and 290 degrees.
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * lightRadius;
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * lightRadius;

            vertices[i] = new Vector3(x, y, 0);

            angle += 360f / segments;
        }

        vertices[vertices.Length - 1] = Vector3.zero;

        // Vertices are assigned before triangles so every index written below is already in range.
        _mesh.vertices = vertices;

        // Each loop pass writes one fan triangle: the centre, vertex j and the next rim vertex.
        int[] triangles = new int[segments * 3];
        int triangleIndex = 0;

        for(int j = 0; j < segments; j++)
        {

            print(triangles[triangleIndex] = vertices.Length - 1);
            print(triangles[triangleIndex + 1] = j);
            // The modulo wraps the last triangle back to vertex 0; with segments 4 the triangles
            // are (4,0,1), (4,1,2), (4,2,3) and (4,3,0).
            print(triangles[triangleIndex + 2] = (j + 1) % segments);

            triangleIndex += 3;
        }

        _mesh.triangles = triangles;

        _rays.GetComponent<MeshFilter>().mesh = _mesh;

        for (int k = 0; k < _mesh.vertexCount; k++)
        {

            // Treats each mesh-local vertex as a world point and draws a line from it to (0.1, 0,
            // 0).
            Debug.DrawLine(_mesh.vertices[k], Vector3.right * 0.1f);

        }

    }

}
