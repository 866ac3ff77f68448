// Stand-in for UnityEngine.AsyncOperation: work that the frame loop advances until it is done.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Action activate;

        internal AsyncOperation(Action activate)
        {
            this.activate = activate;
        }

        public float progress { get; private set; }

        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Step()
        {
            if (progress < 0.9f)
            {
                // Progress moves in fixed steps, 0.45 and then 0.9, unlike Unity, where it follows
                // the actual loading.
                progress = progress == 0f ? 0.45f : 0.9f;
            }
            else if (allowSceneActivation)
            {
                activate();
                progress = 1f;
                isDone = true;
            }
        }
    }
}
