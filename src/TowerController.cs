/*
 * Binds one grade's standards to a tower of Rigidbody blocks and runs the tower's physics test.
 * LoadStackData is called by GameManagerScript2 once its lists exist, and SetVisuals runs half a
 * second after Start to give blocks their mastery materials. The test destroys the mastery-0
 * blocks, then after transitionTime makes every remaining block non-kinematic so the tower settles
 * or falls. The space key toggles kinematic on all blocks independently of the test.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerController : MonoBehaviour
{
    public int grade = 6;
    public Rigidbody[] blocks;
    public bool isSimulatingPhysics = false;
    public float transitionTime = 1.0f;

    public void LoadStackData()
    {
        // Each block takes the standard at its own place in the grade's list, in file order.
        GameManagerScript2 gameManager = FindObjectOfType<GameManagerScript2>();
        // Any grade other than 6 or 7 uses the eighth-grade list.
        List<StackDataAPI2> gradeList = gameManager.eighthGradeList;
        if (grade == 6)
        {
            gradeList = gameManager.sixthGradeList;
        }
        else if (grade == 7)
        {
            gradeList = gameManager.seventhGradeList;
        }
        // Stops at the shorter of the two, e.g. 10 blocks and 7 standards fill blocks 0 to 6 and
        // leave the rest with their inspector values.
        for (int i = 0; i < blocks.Length && i < gradeList.Count; i++)
        {
            BlockScript block = blocks[i].GetComponent<BlockScript>();
            block.id = gradeList[i].id;
            block.subject = gradeList[i].subject;
            block.grade = gradeList[i].grade;
            block.mastery = gradeList[i].mastery;
            block.domainid = gradeList[i].domainid;
            block.domain = gradeList[i].domain;
            block.cluster = gradeList[i].cluster;
            block.standardid = gradeList[i].standardid;
            block.standarddescription = gradeList[i].standarddescription;
        }
    }

    public void PlayTestMyStack()
    {
        RemoveGlassBlocks();
        // Invoke looks up the method by its name string, so renaming SimulatePhysics stops this
        // call from running it.
        Invoke("SimulatePhysics", transitionTime);
    }

    public void RemoveGlassBlocks()
    {
        foreach (Rigidbody rb in blocks)
        {
            // Destroyed blocks stay in the array but compare equal to null, so they are skipped
            // here and in the physics methods.
            if (rb != null)
            {
                BlockScript block = rb.GetComponent<BlockScript>();
                if (block.mastery == 0)
                {
                    block.GetDestroyed();
                }
            }
        }
    }

    public void SetSimulatePhysics(bool simulating)
    {
        foreach (Rigidbody rb in blocks)
        {
            if (rb != null)
            {
                if (simulating)
                {
                    rb.isKinematic = false;
                }
                else
                {
                    rb.isKinematic = true;
                }
            }
        }
    }

    public void SimulatePhysics()
    {
        foreach (Rigidbody rb in blocks)
        {
            if (rb != null)
            {
                rb.isKinematic = false;
            }
        }
    }

    public void SetVisuals()
    {
        foreach (Rigidbody rb in blocks)
        {
            rb.GetComponent<BlockScript>().UpdateVisuals();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        Invoke("SetVisuals", .5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("space") == true && !isSimulatingPhysics)
        {
            isSimulatingPhysics = true;
            SetSimulatePhysics(isSimulatingPhysics);
        }
        else if (Input.GetKeyDown("space") == true && isSimulatingPhysics)
        {
            isSimulatingPhysics = false;
            SetSimulatePhysics(isSimulatingPhysics);
        }
    }
}
