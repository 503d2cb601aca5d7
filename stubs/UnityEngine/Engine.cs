// A plain stand-in for Unity's engine API (no renderer, no physics solver, no audio output):
// the engine's loop, the stand-in's own, which the host steps.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
        }

        private static readonly List<Routine> routines = new List<Routine>();
        private static int steps;

        /// <summary>
        /// One physics step: Start, FixedUpdate, movement by velocity, the host's contacts, Update,
        /// then the coroutines whose wait is over.
        /// </summary>
        public static void Step(Action contacts = null)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            // Exactly one FixedUpdate runs before each Update, both with deltaTime 0.02. In Unity,
            // FixedUpdate can run zero or several times per frame.
            Each("FixedUpdate");
            foreach (GameObject go in scene.ToArray())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    go.transform.position = go.transform.position + (Vector3)body.velocity * step;
                }
            }
            contacts?.Invoke();
            Each("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && Time.time >= routine.resumeAt - 0.001f)
                {
                    Advance(routine);
                }
            }
            steps++;
            Time.time = steps * step;
            Input.RollOver();
        }

        public static void Reset()
        {
            scene.Clear();
            behaviours.Clear();
            routines.Clear();
            steps = 0;
            Time.time = 0;
            Input.Clear();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        /// <summary>
        /// Removal is immediate, so later callbacks in the same step skip the object. In Unity,
        /// Destroy takes effect only after the current Update loop.
        /// </summary>
        internal static void Remove(GameObject go)
        {
            scene.Remove(go);
            behaviours.RemoveAll(behaviour => behaviour.gameObject == go);
            routines.RemoveAll(routine => routine.owner.gameObject == go);
            foreach (Transform child in go.transform.children)
            {
                Remove(child.gameObject);
            }
        }

        private static void Each(string callback)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviours.Contains(behaviour))
                {
                    behaviour.Call(callback);
                }
            }
        }

        /// <summary>
        /// Runs the routine up to its next yield; WaitForSeconds waits that long, anything else one
        /// step.
        /// </summary>
        private static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.resumeAt = Time.time + (wait != null ? wait.seconds : step);
        }
    }
}
