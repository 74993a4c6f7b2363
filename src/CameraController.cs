/*
 * Moves a shared Cinemachine orbit target between three towers, numbered 1 to 3, and lets the
 * player orbit only while the left mouse button is held. Rotation is stopped by zeroing both axis
 * speeds, with the inspector speeds saved in Start so they can be restored. The
 * isCameraRotationEnabled flag is read by the block and hover scripts, which highlight only while
 * it is false. curCamTarget is 1-based while towerPositions and towers are 0-based, so both arrays
 * need at least three entries.
 */
using UnityEngine;
using Cinemachine;

public class CameraController : MonoBehaviour
{
    public GameObject camTarget;
    public Transform[] towerPositions;
    public CinemachineFreeLook cam;
    public float camXSpeed;
    public float camYSpeed;
    public int curCamTarget = 1;
    public bool isCameraRotationEnabled = true;
    public TowerController[] towers;
    private bool hasSim1 = false;
    private bool hasSim2 = false;
    private bool hasSim3 = false;

    /// <summary>
    /// Each tower's test can run once per session; the matching flag is never reset, so a repeat
    /// call for the same tower does nothing.
    /// </summary>
    public void testMyStack(){
        if (curCamTarget == 1 && !hasSim1)
        {
            hasSim1 = true;
            towers[0].PlayTestMyStack();
        }
        else if (curCamTarget == 2 && !hasSim2)
        {
            hasSim2 = true;
            towers[1].PlayTestMyStack();
        }
        else if (curCamTarget == 3 && !hasSim3)
        {
            hasSim3 = true;
            towers[2].PlayTestMyStack();
        }
    }
    /// <summary>
    /// Wraps around: from tower 1, left goes to 3; from 2, left goes to 1, using index 0.
    /// </summary>
    public void MoveCamTargetLeft()
    {
        if (curCamTarget == 1)
        {
            curCamTarget = 3;
            camTarget.transform.position = towerPositions[2].position;
        }
        else
        {
            curCamTarget--;
            camTarget.transform.position = towerPositions[curCamTarget - 1].position;
        }
    }

    public void MoveCamTargetRight()
    {
        if (curCamTarget == 3)
        {
            curCamTarget = 1;
            camTarget.transform.position = towerPositions[0].position;
        }
        else
        {
            curCamTarget++;
            camTarget.transform.position = towerPositions[curCamTarget - 1].position;
        }
    }

    public void SetCamTarget(int target)
    {
        // Out-of-range input falls back to the middle tower, e.g. SetCamTarget(5) moves to tower
        // 2.
        if (target < 1 || target > 3)
        {
            target = 2;
        }
        curCamTarget = target;
        camTarget.transform.position = towerPositions[curCamTarget - 1].position;
    }

    void Start()
    {
        camXSpeed = cam.m_XAxis.m_MaxSpeed;
        camYSpeed = cam.m_YAxis.m_MaxSpeed;
        DisableCameraMovement();
    }

    public void EnableCameraMovement()
    {
        cam.m_XAxis.m_MaxSpeed = camXSpeed;
        cam.m_YAxis.m_MaxSpeed = camYSpeed;
        isCameraRotationEnabled = true;
    }

    public void DisableCameraMovement()
    {
        cam.m_XAxis.m_MaxSpeed = 0.0f;
        cam.m_YAxis.m_MaxSpeed = 0.0f;
        isCameraRotationEnabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("1"))
        {
            SetCamTarget(1);
        }
        else if (Input.GetKeyDown("2"))
        {
            SetCamTarget(2);
        }
        else if (Input.GetKeyDown("3"))
        {
            SetCamTarget(3);
        }

        if (Input.GetMouseButtonDown(0))
        {
            EnableCameraMovement();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            DisableCameraMovement();
        }
    }
}
