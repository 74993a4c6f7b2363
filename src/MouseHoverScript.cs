/*
 * Highlights a hovered object, either a mesh by swapping to hoverMat or, when no MeshRenderer is
 * set, a UI Image by taking hoverMat's colour. Entering highlights only while camera rotation is
 * disabled, but leaving always restores baseMat or defaultColor, so a highlight is not left
 * behind.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseHoverScript : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    public Image image;
    public Material baseMat;
    public Material hoverMat;
    public Color defaultColor;
    public bool isMouseHovered;
    public CameraController camController;

    public int id;
    public string subject;
    public string grade;
    public int mastery;
    public string domainid;
    public string domain;
    public string cluster;
    public string standardid;
    public string standarddescription;

    void OnMouseEnter()
    {
        if (!camController.isCameraRotationEnabled)
        {
            if (!isMouseHovered)
            {
                isMouseHovered = true;
                // With neither renderer nor image set, the flag still flips but nothing changes on
                // screen.
                if (meshRenderer == null)
                {
                    if (image != null)
                    {
                        image.color = hoverMat.color;
                    }
                }
                else
                {
                    meshRenderer.material = hoverMat;

                }
            }
        }
    }

    void OnMouseExit()
    {
        if (isMouseHovered)
        {
            isMouseHovered = false;
            if (meshRenderer == null)
            {
                if (image != null)
                {
                    image.color = defaultColor;
                }
            }
            else
            {
                meshRenderer.material = baseMat;
            }
        }
    }
}
