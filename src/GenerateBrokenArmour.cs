/*
 * Tracks repair of the current armour piece in two stages. Hammer hits arrive in DoBash and lower
 * a blend-shape weight from 100; at zero the bolt list appears and its count is passed to
 * GameManager. After that, PolishArmour, called every frame the cloth is on the piece, raises
 * glossiness and lowers occlusion on the shared material until the piece counts as polished.
 * SetCurrentArmour resets all of this for each new piece.
 */
using UnityEngine;

public class GenerateBrokenArmour : MonoBehaviour
{
    public Player playerObj;
    public GameManager gameManager;
    public Material triplanarMat;
    public Transform armourHolder;
    public SkinnedMeshRenderer brokenArmourMesh;
    public Transform brokenArmourHolder;
    public float bashes = 100f;
    float materialShine = 0.323f;
    float darkness = 15f;
    public Transform boltListTr;
    bool setBolts;
    public int currentArmour;

    private void Start()
    {
        SetCurrentArmour();
    }

    public void SetCurrentArmour()
    {
        // Takes the first skinned mesh under armourHolder; that mesh's first child holds the bolt
        // places.
        brokenArmourMesh = armourHolder.GetComponentInChildren<SkinnedMeshRenderer>();
        boltListTr = brokenArmourMesh.transform.GetChild(0);
        bashes = 100;
        brokenArmourMesh.SetBlendShapeWeight(0, bashes);
        materialShine = 0.323f;
        triplanarMat.SetFloat("_Glossiness", materialShine);

        darkness = 5f;
        triplanarMat.SetFloat("_OcclusionStrength", darkness);

        setBolts = false;
    }

    

    public void PolishArmour()
    {
        if(bashes <= 0)
        {
            // Gloss climbs 0.35 per second from 0.323, so about 1.9 seconds of polishing bring it
            // to 1. Occlusion falls 3 per second from 5 and reaches zero first, after about 1.7
            // seconds.
            if (materialShine < 1)
            {
                materialShine += 0.35f * Time.deltaTime;
                triplanarMat.SetFloat("_Glossiness", materialShine);
                playerObj.cloth_src.pitch = 0.95f;

                if (darkness > 0)
                {
                    darkness -= 3f * Time.deltaTime;
                    triplanarMat.SetFloat("_OcclusionStrength", darkness);
                }
            }
            else
            {
                gameManager.currentArmourPolished = true;
                gameManager.CheckCurrentArmour();
                playerObj.cloth_src.pitch = 1.3f;
            }
        }
        
    }

    public void DoBash()
    {
        if (bashes > 0)
        {
            // Ten hits take the weight from 100 to 0. The hit that reaches 0 also runs the block
            // below in the same call.
            bashes -= 10;

            brokenArmourMesh.SetBlendShapeWeight(0, bashes);
        }

        if (bashes <= 0)
        {
            boltListTr.gameObject.SetActive(true);
            gameManager.currentArmourUnbroken = true;

            // Only set and count bolts once
            if (!setBolts)
            {
                setBolts = true;
                gameManager.currentBoltsRemaining = boltListTr.childCount;
            }
        }
    }
}
