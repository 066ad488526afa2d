// Stand-in for Unity's navigation (UnityEngine.AI): the whole level counts as walkable unless
// isOnNavMesh is set false, and the agent walks its object straight towards its destination at
// its speed unless stopped.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        public bool isStopped, hasPath;
        public bool isOnNavMesh = true;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        void Update()
        {
            Vector3 d = destination - transform.position;
            if (isStopped || !hasPath || d.sqrMagnitude == 0f) return;
            float step = speed * Time.deltaTime;
            transform.LookAt(destination);
            transform.position = step >= d.magnitude ? destination : transform.position + d.normalized * step;
        }
    }
}
