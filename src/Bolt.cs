/*
 * Drives one placed bolt into the armour, one hammer hit at a time. Player calls
 * DecreaseBoltAmount on each hammer click; the first three hits sink the bolt and the fourth
 * counts it as finished on GameManager.
 */
using UnityEngine;

public class Bolt : MonoBehaviour
{
    GameManager gameManager;
    public int boltAmountIn = 3;
    public bool boltIsIn;

    void Start()
    {
        boltAmountIn = 3;
        boltIsIn = true;

        gameManager = GameObject.Find("Player").GetComponent<GameManager>();
    }

    public void DecreaseBoltAmount()
    {
        if (boltIsIn)
        {
            // Starting at 3, hits one to three each move the bolt down 0.06 and count down to 0.
            // The fourth hit lands here: it lowers GameManager's count, runs the win check and
            // removes the parent BoltPlace's collider, so Player's raycasts stop reaching it.
            if (boltAmountIn <= 0)
            {
                gameManager.currentBoltsRemaining--;
                gameManager.CheckCurrentArmour();
                Destroy(transform.parent.GetComponent<Collider>());
                gameManager.boltIsIn_src.pitch = 1.3f;
                gameManager.boltIsIn_src.Play();
                return;
            }
            if (boltAmountIn > 0)
            {
                transform.Translate(Vector3.down * 0.06f);
                boltAmountIn--;
            }
        }
    }
}
