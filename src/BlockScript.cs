/*
 * Each block carries one standard's record, copied in by TowerController, and shows it through its
 * material and a shared detail panel. Mastery picks the material: 0 glass, 1 wood, 2 stone, and
 * any other value leaves the current one. Hovering swaps in hoverMat only while CameraController
 * reports rotation disabled, and leaving restores the mastery material. A right-click on a hovered
 * block fills the one shared panel, and the isDisplayingDetails flag on every block decides
 * whether a right-click opens it or closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockScript : MonoBehaviour
{
    public int id;
    public string subject;
    public string grade;
    public int mastery;
    public string domainid;
    public string domain;
    public string cluster;
    public string standardid;
    public string standarddescription;
    public MeshRenderer meshRenderer;
    public Material glassMat;
    public Material woodMat;
    public Material stoneMat;
    public Material baseMat;
    public Material hoverMat;
    public Color defaultColor;
    public bool isMouseHovered;
    public CameraController camController;

    public Text clusterText;
    public Text subText;
    public Text standardIDText;

    public bool isDisplayingDetails;
    public GameObject detailPanel;

    /// <summary>
    /// GameObject.Find returns only active objects, so the panel and the three texts must be active
    /// when this runs, or the fields stay null and ShowDetails throws.
    /// </summary>
    void Start()
    {
        clusterText = GameObject.Find("clusterText").GetComponent<Text>();
        subText = GameObject.Find("subjectText").GetComponent<Text>();
        standardIDText = GameObject.Find("standardIDText").GetComponent<Text>();
        meshRenderer = GetComponent<MeshRenderer>();
        camController = GameObject.Find("CameraController").GetComponent<CameraController>();
        detailPanel = GameObject.Find("MoreDetailPanel");
        
    }

    public void GetDestroyed()
    {
        Destroy(gameObject);
    }

    public void ShowDetails()
    {
        detailPanel.SetActive(true);
        clusterText.text = cluster;
        subText.text = subject;
        standardIDText.text = standardid.ToString();
    }

    public void UpdateVisuals()
    {
        // Called by TowerController.SetVisuals after the tower's data has been copied in.
        if (mastery == 0)
        {
            meshRenderer.material = glassMat;
        }
        else if (mastery == 1)
        {
            meshRenderer.material = woodMat;
        }
        else if (mastery == 2)
        {
            meshRenderer.material = stoneMat;
        }
    }

    void Update()
    {
        // A right-click that shows no other block's details hides an open panel, even when the
        // pointer is over no block, because the close branch ignores hover state.
        if (isMouseHovered && Input.GetMouseButtonDown(1) && !isDisplayingDetails)
        {
            // The panel is shared, so a block that showed it must not close it after this one.
            foreach (BlockScript block in FindObjectsOfType<BlockScript>())
            {
                block.isDisplayingDetails = false;
            }
            isDisplayingDetails = true;
            ShowDetails();
        }
        else if (Input.GetMouseButtonDown(1) && isDisplayingDetails)
        {
            isDisplayingDetails = false;
            detailPanel.SetActive(false);
        }
    }

    void OnMouseEnter()
    {
        if (!camController.isCameraRotationEnabled)
        {
            if (!isMouseHovered)
            {
                isMouseHovered = true;
                meshRenderer.material = hoverMat;
            }
        }
    }

    void OnMouseExit()
    {
        if (isMouseHovered)
        {
            isMouseHovered = false;
            // baseMat is recomputed from mastery on each exit, so a mastery changed while hovered
            // still restores the right material; outside 0 to 2 the last baseMat is kept.
            if (mastery == 0)
            {
                baseMat = glassMat;
            }
            else if (mastery == 1)
            {
                baseMat = woodMat;
            }
            else if (mastery == 2)
            {
                baseMat = stoneMat;
            }
            meshRenderer.material = baseMat;
        }
    }
}
