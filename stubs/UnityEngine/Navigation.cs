// Stand-in for the Unity engine: navigation agents (walking straight at their destination) and obstacles.
using System;

namespace UnityEngine
{
    // Walks its transform over the ground plane toward the destination at speed while enabled, facing it,
    // and halts within stoppingDistance. A negative speed backs it away.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 target;
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        protected internal override void EngineUpdate()
        {
            if (!hasPath) return;
            var pos = transform.position;
            var to = new Vector3(target.x - pos.x, 0f, target.z - pos.z);
            float dist = to.magnitude;
            if (dist < 1e-4f) return;
            var dir = to / dist;
            float step = speed * Time.deltaTime;
            if (step > 0) step = Math.Min(step, dist - stoppingDistance);
            if (step == 0 || (speed > 0 && step < 0)) return;
            transform.rotation = Quaternion.LookRotation(dir);
            transform.position = pos + dir * step;
        }
    }

    // Marks its object as a blocker for agents; the stand-in keeps only the flag.
    public class NavMeshObstacle : Behaviour { }
}
