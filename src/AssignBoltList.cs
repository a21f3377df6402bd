/*
 * Once, 0.2 seconds after Start, points GenerateBrokenArmour's bolt list at this object's first
 * child and sets GameManager's remaining-bolt count to that child's number of children.
 */
using UnityEngine;

public class AssignBoltList : MonoBehaviour
{
    GameManager gameManager;
    GenerateBrokenArmour brokenArmour;


    void Start()
    {
        brokenArmour = GameObject.Find("BrokenArmourCollider").GetComponent<GenerateBrokenArmour>();
        gameManager = GameObject.Find("Player").GetComponent<GameManager>();
        Invoke("DoBoltSetup", 0.2f);
    }

    void DoBoltSetup()
    {
        brokenArmour.boltListTr = transform.GetChild(0);
        gameManager.currentBoltsRemaining = brokenArmour.boltListTr.childCount;
    }
}
