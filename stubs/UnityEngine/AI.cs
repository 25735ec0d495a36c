// Stand-in for UnityEngine.AI: a NavMeshAgent on an open floor, moving straight toward its
// destination at its speed and stopping at its stopping distance.
using System;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public bool isStopped;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool autoRepath = true;
        [NonSerialized] private Vector3? target;
        [NonSerialized] private Vector3 lastVelocity;

        public Vector3 destination
        {
            get { return target ?? transform.position; }
            set { target = value; }
        }

        public Vector3 velocity => lastVelocity;

        /// <summary>0 before any path.</summary>
        public float remainingDistance => target.HasValue ? Vector3.Distance(transform.position, target.Value) : 0;

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            target = path.corners.Last();
            return true;
        }

        public void ResetPath() => target = null;

        private void Update()
        {
            lastVelocity = Vector3.zero;
            if (!target.HasValue || isStopped || !updatePosition)
            {
                return;
            }
            // The agent moves at full speed at once and never turns the transform, whatever
            // updateRotation says; Unity's agent accelerates and, with updateRotation on, rotates
            // to face its movement.
            var offset = target.Value - transform.position;
            var step = Mathf.Min(speed * Time.deltaTime, offset.magnitude - stoppingDistance);
            if (step > 0)
            {
                transform.position += offset.normalized * step;
                lastVelocity = offset.normalized * (step / Time.deltaTime);
            }
        }
    }
}
