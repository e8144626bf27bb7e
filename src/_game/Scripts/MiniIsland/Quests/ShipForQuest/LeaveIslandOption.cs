/*
 * Click handler that runs an optional callback and then destroys its own GameObject; without Init,
 * clicking only destroys it.
 */
using System;
using UnityEngine;

namespace MiniIslandQuests
{
    public class LeaveIslandOption : MonoBehaviour
    {
        private Action _onClick;

        public void Init(Action onClick)
        {
            _onClick = onClick;
        }

        public void OnClick()
        {
            _onClick?.Invoke();
            Destroy(gameObject);
        }
    }
}
