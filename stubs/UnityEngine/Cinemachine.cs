// A plain stand-in for Cinemachine: the free-look camera's two axes and their speeds, no camera.
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public float m_MaxSpeed;
    }

    public class CinemachineFreeLook : MonoBehaviour
    {
        public AxisState m_XAxis;
        public AxisState m_YAxis;
    }
}
