/*
 * Throws a physics copy of the current armour into the scene. Spawn takes the rigidbody prefab at
 * GameManager's currentChoice, so armours must be in the same order as brokenArmourPrefabs, and
 * spins it with random torque.
 */
using UnityEngine;

public class SpawnArmour : MonoBehaviour
{
    public GameManager gameManager;
    public Rigidbody[] armours;
    public Transform spawner;
    public ParticleSystem bgSmoke;

    public void Spawn()
    {
        Rigidbody spawnArmour = Instantiate(armours[gameManager.currentChoice], spawner.position, spawner.rotation);

        // Integer Range excludes its upper bound, so each axis gets a value from -100 to 99,
        // scaled by 50 before AddTorque.
        float randX = Random.Range(-100, 100);
        float randY = Random.Range(-100, 100);
        float randZ = Random.Range(-100, 100);
        

        spawnArmour.AddTorque(new Vector3(randX, randY, randZ) * 50);
        bgSmoke.Play();



    }

}
