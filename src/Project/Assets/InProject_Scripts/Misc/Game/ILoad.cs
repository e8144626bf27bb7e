/*
 * Contract for a coroutine loader with status, load and scene-init callbacks, followed by a
 * confirm call.
 */
using System;
using System.Collections;

namespace Game
{
    public interface ILoad
    {
        IEnumerator StartLoad(Action<string> onStatusChangeCallback, Action onLoadFinishCallback, Action onSceneInitFinishCallback);

        void ConfirmLoad();
    }
}
