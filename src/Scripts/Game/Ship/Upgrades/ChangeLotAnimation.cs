/*
 * Plays the Animator's Throw state when the lot-throwing task event fires and its Nothing state
 * when lot pulling fires. Handlers are attached only while the component is enabled, so a disabled
 * object ignores both events.
 */
using Tasks;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ChangeLotAnimation : MonoBehaviour
{
    private Animator _anim;

    private void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        TaskEvents.OnLotThrowing += StartAnimation;
        TaskEvents.OnLotPulling += EndAnimation;
    }

    private void OnDisable()
    {
        TaskEvents.OnLotThrowing -= StartAnimation;
        TaskEvents.OnLotPulling -= EndAnimation;
    }

    private void StartAnimation()
    {
        _anim.Play("Throw");
    }

    private void EndAnimation()
    {
        _anim.Play("Nothing");
    }
}
