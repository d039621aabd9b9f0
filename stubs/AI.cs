// Stands in for Unity's navigation, plainly: there is no navigation mesh, and a NavMeshAgent moves its
// object straight toward its destination at its speed each frame, keeping its height on the ground.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;

        private Vector3 destination;
        private bool hasDestination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        internal override void Tick()
        {
            if (hasDestination && !isStopped)
            {
                Vector3 goal = new Vector3(destination.x, transform.position.y, destination.z);
                transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
            }
        }
    }
}
