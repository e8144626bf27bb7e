/*
 * Drives a sailor's Animator by swapping clips into an override controller with a FullBody slot
 * for the requested clip and a Default slot for the previous default clip. Each frame it sets the
 * animator's speed to the game speed, or zero when paused, and counts down a timer for non-looping
 * clips. When the timer expires, it returns to the Default state. ChangeAnimationClip builds a new
 * override controller on every call.
 */
using UnityEngine;

public class SailorAnimatorController : MonoBehaviour
{
    private static readonly int StartAnimFullBody = Animator.StringToHash("StartAnimFullBody");
    private static readonly int SpeedFactor = Animator.StringToHash("SpeedFactor");
    public Animator Anim;
    
    private const string FullBodyClipName = "FullBody";
    private const string DefaultClipName = "Default";
    private float _fullBodyAnimationTimer = 0f;
    private bool _stopFullBodyAnimation = false;
    private bool _noLerp = false;
    private AnimationClip _previousClip;
    
    private void Update()
    {
        if (Anim == null)
        {
            return;
        }
        
        if(MonoSingleton<GameTimeManager>.Me.GameIsPaused)
        {
            Anim.speed = 0;
        }
        else
        {
            Anim.speed = MonoSingleton<GameTimeManager>.Me.GetCurrentGameSpeed;
        }

        UpdateFullBodyAnimationTimer();
    }

    public void EnableAnimator()
    {
        Anim.enabled = true;
    }
    
    public void EnableRootMotion ()
    {
        if (Anim)
        {
            Anim.applyRootMotion = true;
        }
    }
    
    public void DisableRootMotion ()
    {
        if (Anim)
        {
            Anim.applyRootMotion = false;
        }
    }
    
    /// <summary>
    /// The timer decreases only while the stop flag is set. For example, a 1.5 s clip with a game
    /// DeltaTime of 0.5 reaches 0 after three frames; the fourth frame calls StopAnimationClip,
    /// which clears the flag.
    /// </summary>
    private void UpdateFullBodyAnimationTimer()
    {
        if (_fullBodyAnimationTimer > 0 && _stopFullBodyAnimation)
        {
            _fullBodyAnimationTimer -= MonoSingleton<GameTimeManager>.Me.DeltaTime;
            return;
        }

        if (_fullBodyAnimationTimer <= 0 && _stopFullBodyAnimation)
        {
            StopAnimationClip();
        }
    }
    
    public void ChangeAnimationClip(AnimationClip clip, bool setTimerForNonLoopingAnim = true, 
        bool noLerp = false, bool setNewDefaultAnimToThis = true, float animSpeed = 1f)
    {
        if (clip == null || Anim == null)
        {
            return;
        }

        Anim.ResetTrigger(StartAnimFullBody);
        
        var runtimeAnimatorController = Anim.runtimeAnimatorController;
        // Unwraps an existing override so that the new override always wraps the base controller
        // rather than stacking overrides.
        var rac = (runtimeAnimatorController as AnimatorOverrideController);
        if (rac != null)
        {
            runtimeAnimatorController = rac.runtimeAnimatorController;
        }
        var overrideController = new AnimatorOverrideController
        {
            runtimeAnimatorController = runtimeAnimatorController
        };
        var overrides = new AnimationClipOverrides(overrideController.overridesCount);
        // This also copies noLerp into _noLerp, which the branches below read.
        UpdateAnimationClipsOnOtherLayers(overrideController, clip, noLerp);
        
        overrideController.ApplyOverrides(overrides);
        Anim.runtimeAnimatorController = overrideController;

        // Normally the animator plays Default from the start and then triggers the move into
        // FullBody. With noLerp it jumps straight into FullBody on layer 0 and then clears the
        // flag.
        if (!_noLerp)
        {
            SetTriggerToStartAnimation();
        }
        
        // _previousClip is updated after the Default slot was filled, so the slot gets the earlier
        // clip. For example, calling Walk then Stand sets FullBody to Stand and Default to Walk.
        if(setNewDefaultAnimToThis)
        {
            _previousClip = clip;
        }

        if (_noLerp)
        {
            Anim.Play(FullBodyClipName, 0, 0);
            _noLerp = false;
        }
        
        // The non-short-circuit & on two bools gives the same result as &&.
        if (!clip.isLooping & setTimerForNonLoopingAnim)
        {
            StartTimerForNonLoopedAnimationClip(clip);
        }
        else
        {
            StopTimerForLoopedAnimationClip();
        }

        // Set on every call, so leaving out animSpeed resets the speed to 1.
        Anim.SetFloat(SpeedFactor, animSpeed);
    }

    private void UpdateAnimationClipsOnOtherLayers(AnimatorOverrideController animatorOverride, AnimationClip clip, bool noLerp)
    {
        UpdateFullBodyAnimationClip(animatorOverride, clip, noLerp);
    }

    private void UpdateFullBodyAnimationClip(AnimatorOverrideController animatorOverride, AnimationClip clip, bool noLerp)
    {
        _noLerp = noLerp;
        animatorOverride[FullBodyClipName] = clip;
        
        // On the first call there is no previous clip, so the controller's own Default clip stays
        // in place.
        if (_previousClip != null)
        {
            animatorOverride[DefaultClipName] = _previousClip;
        }
    }
    
    private void SetTriggerToStartAnimation()
    {
        Anim.Play(DefaultClipName, 0, 0f);
        Anim.SetTrigger(StartAnimFullBody);
    }
    
    private void StartTimerForNonLoopedAnimationClip(AnimationClip clip)
    {
        _fullBodyAnimationTimer = clip.length;
        _stopFullBodyAnimation = true;
    }
    
    private void StopTimerForLoopedAnimationClip()
    {
        _stopFullBodyAnimation = false;
    }
    
    /// <summary>
    /// Also ends a running non-looping clip early by clearing the timer flag.
    /// </summary>
    public void StopAnimationClip()
    {
        Anim.Play(DefaultClipName, 0);
        StopTimerForLoopedAnimationClip();
    }
}
