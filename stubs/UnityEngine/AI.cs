// Stand-in for the engine's navigation (UnityEngine.AI). No navmesh is baked here: the walkable surface is the plane y = 0,
// and an agent walks straight to its destination.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The plane is the one walkable area, area 0.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            var found = (areaMask & 1) != 0 && Math.Abs(sourcePosition.y) <= maxDistance;
            hit = new NavMeshHit
            {
                position = found ? new Vector3(sourcePosition.x, 0, sourcePosition.z) : new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity)
            };
            return found;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 _destination;
        bool _moving;
        public float speed = 3.5f;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get => _destination; set => SetDestination(value); }
        public Vector3 steeringTarget => _destination;
        public float remainingDistance => _moving ? Vector3.Distance(transform.position, _destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _moving = true;
            return true;
        }

        void Update()
        {
            var from = transform.position;
            if (!_moving || Time.deltaTime <= 0) { velocity = Vector3.zero; return; }
            var to = Vector3.MoveTowards(from, _destination, speed * Time.deltaTime);
            var flat = new Vector3(to.x - from.x, 0, to.z - from.z);
            transform.position = to;
            if (flat.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(flat);
            velocity = (to - from) / Time.deltaTime;
            if (to == _destination) _moving = false;
        }

        // A disabled agent leaves the navmesh and forgets its path.
        void OnDisable()
        {
            _moving = false;
            velocity = Vector3.zero;
        }
    }
}
