/*
 * Scatters dirt patches over the artifact's surface when the object starts. GenerateDirt casts
 * lines inward from random points around centerOfArtifact. Wherever a line hits a collider on
 * mask, it places a dirtObj under childContainer.
 */
using UnityEngine;

public class DirtGenerator : MonoBehaviour
{
    public Transform childContainer;
    public GameObject dirtObj;
    public Transform centerOfArtifact;
    public float centerOffset;
    public int numberOfRays = 30;
    public LayerMask mask;

    void Start()
    {
        // Each new piece comes dirty.
        GenerateDirt(numberOfRays);
    }

    public void GenerateDirt(int numberOfRays)
    {
        for (int i =0; i < numberOfRays; i++)
        {
            Vector3 randomPoint = new Vector3(Random.onUnitSphere.x, Random.onUnitSphere.y, Random.onUnitSphere.z) * centerOffset;
            Debug.DrawLine(centerOfArtifact.position + randomPoint, centerOfArtifact.position, Color.red);

            // A line that hits nothing places no dirt, so numberOfRays is an upper bound on the
            // number of patches. hit.point is the first surface met coming in from outside.
            if(Physics.Linecast(centerOfArtifact.position + randomPoint , centerOfArtifact.position, out RaycastHit hit, mask))
            {
                GameObject newDirt = Instantiate(dirtObj, hit.point, transform.rotation);
                newDirt.transform.parent = childContainer;
            }
        }  
    }

}
