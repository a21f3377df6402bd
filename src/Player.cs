/*
 * Reads the mouse each frame and turns it into work on the armour until HighScore reports that the
 * game has ended. A short ray on selectionMask picks one of three tools (hammer, bolt or cloth)
 * and lets the cloth scrub dirt. Once a tool is held, a cursor follows the surface hit on mask.
 * Clicks place bolts, bash the armour or drive bolts, and holding the button with the cloth
 * polishes. Results go to DirtAmount, Bolt and GenerateBrokenArmour, which report back to
 * GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public HighScore highScore;
    public Animation hammerAnim;
    public Animation clothAnim;
    public AnimationClip hammerBashClip;

    public Camera cam;
    public LayerMask selectionMask;
    public LayerMask mask;
    public Transform cursorTransform;
    public Transform defaultCursorPosition;
    public Transform hammerHeadTransform;
    public float moveSpeed;
    public float rotateSpeed;
    public float offset;

    public GameObject boltCursor;
    public GameObject hammerCursor;
    public GameObject clothCursor;
    public GameObject clothCursorCloth;

    // Items
    public GameObject boltItem;
    public GameObject hammerItem;
    public GameObject clothItem;

    // Inventory
    public bool hasPickedHammer;
    public bool hasPickedBolt;
    public bool hasPickedCloth;

    // Bolts
    public GameObject boltPrefab;

    // Particles
    public ParticleSystem sparksParticles;
    public Transform sparksParticlesTransform;
    public ParticleSystem smokeSmallParticles;
    public Transform smokeSmallParticlesTransform;
    public ParticleSystem smokeParticles;
    public Transform smokeParticlesTransform;
    public ParticleSystem brushParticles;

    public AudioSource hammer_src;
    public AudioSource bolthammer_src;
    public AudioSource bolt_src;
    public AudioSource pickup_src;
    public AudioSource cloth_src;

    void Update()
    {
        if (!highScore.gameEnded)
        {
           

            // Highlight and pick up items
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit selectionHit, 1.5f, selectionMask))
            {
                // Scrub dirt with the cloth held on it
                if (Input.GetButton("Fire1") && hasPickedCloth && selectionHit.collider.GetComponent<DirtAmount>() != null)
                {
                    selectionHit.collider.GetComponent<DirtAmount>().DecreaseDirt();
                }

                if (Input.GetButtonDown("Fire1"))
                {

                    // Each pickup makes its own flag the only one set, hides its own world item
                    // and shows the other two so they can be taken again. clothCursor is switched
                    // off in all three cases; the cloth shows clothCursorCloth instead.
                    if (selectionHit.collider.CompareTag("HammerItem"))
                    {
                        hammerCursor.SetActive(true);
                        hasPickedHammer = true;

                        boltCursor.SetActive(false);
                        hasPickedBolt = false;

                        clothCursor.SetActive(false);
                        clothCursorCloth.SetActive(false);
                        hasPickedCloth = false;

                        hammerItem.SetActive(false);
                        boltItem.SetActive(true);
                        clothItem.SetActive(true);



                        pickup_src.pitch = Random.Range(0.95f, 1.05f);
                        pickup_src.Play();


                    }
                    if (selectionHit.collider.CompareTag("BoltItem"))
                    {
                        hammerCursor.SetActive(false);
                        hasPickedHammer = false;

                        boltCursor.SetActive(true);
                        hasPickedBolt = true;

                        clothCursor.SetActive(false);
                        clothCursorCloth.SetActive(false);
                        hasPickedCloth = false;

                        hammerItem.SetActive(true);
                        boltItem.SetActive(false);
                        clothItem.SetActive(true);


                        pickup_src.pitch = Random.Range(0.95f, 1.05f);
                        pickup_src.Play();

                    }
                    if (selectionHit.collider.CompareTag("ClothItem"))
                    {
                        hammerCursor.SetActive(false);
                        hasPickedHammer = false;

                        boltCursor.SetActive(false);
                        hasPickedBolt = false;

                        clothCursor.SetActive(false);
                        clothCursorCloth.SetActive(true);
                        hasPickedCloth = true;

                        hammerItem.SetActive(true);
                        boltItem.SetActive(true);
                        clothItem.SetActive(false);



                        pickup_src.pitch = Random.Range(0.95f, 1.05f);
                        pickup_src.Play();

                    }
                }
                
            }


            // Cursor movement and tool actions need a held tool, so before the first pickup only
            // selection runs.
            if (hasPickedBolt || hasPickedHammer || hasPickedCloth)
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 1.5f, mask))
                {
                    // The cursor sits offset units back along the view ray from the hit point,
                    // toward the camera, so the tool hovers in front of the surface. Example: an
                    // offset of 0.1 places it 0.1 units short of the hit point.
                    Vector3 targetOffset = hit.point - ray.direction.normalized * offset;
                    cursorTransform.position = Vector3.Lerp(cursorTransform.position, targetOffset, moveSpeed * Time.deltaTime); // With offset

                    // FromToRotation turns the cursor's up axis onto the surface normal, on top of
                    // its current rotation. Lerp with rotateSpeed times deltaTime eases toward
                    // that rotation each frame.
                    Quaternion rotation = Quaternion.FromToRotation(cursorTransform.up, hit.normal) * cursorTransform.rotation;
                    cursorTransform.rotation = Quaternion.Lerp(cursorTransform.rotation, rotation, rotateSpeed * Time.deltaTime);

                    // The hammer head eases to -200 degrees of local yaw over a surface, and back
                    // to -180 when the ray misses.
                    hammerHeadTransform.localRotation = Quaternion.Lerp(hammerHeadTransform.localRotation, Quaternion.Euler(0, -200, 0), rotateSpeed * Time.deltaTime);
                }
                else
                {
                    // With nothing in reach, the cursor drifts back to defaultCursorPosition at
                    // the fixed rates 7 and 6.
                    cursorTransform.position = Vector3.Lerp(cursorTransform.position, defaultCursorPosition.position, 7f * Time.deltaTime);
                    cursorTransform.rotation = Quaternion.Lerp(cursorTransform.rotation, defaultCursorPosition.rotation, 6f * Time.deltaTime);
                    hammerHeadTransform.localRotation = Quaternion.Lerp(hammerHeadTransform.localRotation, Quaternion.Euler(0, -180, 0), rotateSpeed * Time.deltaTime);
                }



                if (Input.GetButtonDown("Fire1"))
                {
                    // The same 1.5-unit ray on mask is taken once, on the click frame.
                    if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit2, 1.5f, mask))
                    {
                        // Bolt pouring
                        if (hit2.collider.CompareTag("BoltPlace") && hasPickedBolt && hit2.transform.childCount <= 0) // Don't do anything if it has a childCount  (has a bolt). 
                        {
                            // The new bolt is parented to the place, which raises childCount and
                            // blocks a second bolt. The place's own renderer is hidden behind the
                            // bolt.
                            Instantiate(boltPrefab, hit2.transform.position, hit2.transform.rotation, hit2.transform);
                            hit2.transform.GetComponent<Renderer>().enabled = false;
                            smokeSmallParticlesTransform.position = hit2.transform.position;
                            smokeSmallParticles.Play();
                            bolt_src.Play();
                        }

                        // Swing to repair
                        if (!hit2.collider.CompareTag("BoltPlace") && hasPickedHammer)
                        {
                            StartCoroutine(BashRepair(hit2));
                            sparksParticlesTransform.position = hammerHeadTransform.position;
                            sparksParticles.Play();

                            hammer_src.pitch = Random.Range(0.8f, 1.15f);
                            hammer_src.Play();


                        }

                        // Decrease amt of bolts left
                        if (hit2.collider.CompareTag("BoltPlace") && hasPickedHammer && hit2.transform.GetComponentInChildren<Bolt>() != null && hit2.transform.GetComponentInChildren<Bolt>().boltIsIn)
                        {
                            hit2.transform.GetComponentInChildren<Bolt>().DecreaseBoltAmount();
                            smokeParticlesTransform.position = hammerHeadTransform.position;
                            smokeParticles.Play();

                            bolthammer_src.pitch = Random.Range(0.95f, 1.05f);
                            bolthammer_src.Play();
                        }
                    }


                    // The swing animation restarts on every hammer click, hit or not. Stopping
                    // first makes a swing already in progress start over.
                    if (hasPickedHammer)
                    {
                        hammerAnim.Stop();
                        hammerAnim.CrossFade("hammer_bash", 0.05f);
                    }

                }



                

                // Polishing takes a fresh ray every frame and needs the button held on a
                // BrokenArmourCol collider whose transform carries GenerateBrokenArmour.
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit3, 1.5f, mask))
                {
                    // Cloth polish
                    if (Input.GetButton("Fire1") && hasPickedCloth && hit3.collider.CompareTag("BrokenArmourCol") && !hit3.collider.CompareTag("BoltPlace") && hasPickedCloth)
                    {
                        clothAnim.CrossFade("cloth_brush", 0.05f);
                        var emissionModule = brushParticles.emission;
                        emissionModule.enabled = true;
                        hit3.transform.GetComponent<GenerateBrokenArmour>().PolishArmour();

                        // cloth_src volume acts as an on/off switch: 1 while polishing, and 0 on a
                        // miss, on release and after the game ends.
                        cloth_src.volume = 1f;
                    }
                }
                else
                {
                    // A miss stops the brush effects even while the button is held.
                    clothAnim.CrossFade("cloth_idle", 0.05f);
                    var emissionModule = brushParticles.emission;
                    emissionModule.enabled = false;
                    cloth_src.volume = 0f;
                }




                // Releasing the button also stops them, which covers frames where the ray still
                // hits the armour.
                if (!Input.GetButton("Fire1"))
                {
                    clothAnim.CrossFade("cloth_idle", 0.05f);
                    var emissionModule = brushParticles.emission;
                    emissionModule.enabled = false;

                    cloth_src.volume = 0f;
                }
            }
           
        }
        else
        {
            cloth_src.volume = 0f;
        }
    }


    /// <summary>
    /// Applies the bash 0.05 seconds after the click. RaycastHit is a struct, so the clicked
    /// transform is kept even if the mouse moves in the meantime.
    /// </summary>
    IEnumerator BashRepair(RaycastHit armourSurface)
    {
        yield return new WaitForSeconds(0.05f);
        armourSurface.transform.GetComponent<GenerateBrokenArmour>().DoBash();
    }
}
