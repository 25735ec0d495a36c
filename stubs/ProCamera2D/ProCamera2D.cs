// Stand-in for the ProCamera2D plugin: the camera's list of targets.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public List<Transform> CameraTargets = new List<Transform>();

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f) => CameraTargets.Remove(targetTransform);
    }
}
