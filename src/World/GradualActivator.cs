/*
 * Coroutine that activates a serialized array of objects one at a time, a fixed number of frames
 * apart, which spreads the activation work over several frames.
 */
using System.Collections;
using UnityEngine;

namespace World
{
    [ExecuteInEditMode]
    public class GradualActivator : MonoBehaviour
    {
        [SerializeField]
        private int _framesPerObject = 3;

        [HideInInspector]
        [SerializeField]
        private GameObject[] _objectsToActivate;	// to populate this at runtime outside editor: FindObjectsOfType<YourObject>();

        private System.Action _onActivationComplete;
        
        public IEnumerator StartActivateProcess()
        {
            // Starting at _framesPerObject makes the first object activate in the first step. With
            // 3 frames per object, objects activate in steps 1, 4 and 7, and each step yields one
            // frame. Null entries still use up their slot.
            int currFrame = _framesPerObject;
 
            for (int i = 0; i < _objectsToActivate.Length; )
            {
                if(currFrame == _framesPerObject)
                {
                    if (_objectsToActivate[i] != null)
                        _objectsToActivate[i].SetActive(true);
                    i++;
                }
 
                currFrame--;
 
                if(currFrame == 0) 
                {
                    currFrame = _framesPerObject;
                }

                yield return null;
            }
        }
    }
}
