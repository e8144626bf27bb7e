/*
 * Stops the particle system and its children effectDuration seconds after each enable. It also
 * disables any CFX_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{

    public float effectDuration = 2.5f;

    private float timeLeft;
    private void OnEnable()
    {
        timeLeft = effectDuration;
    }

    // Update is called once per frame
    void Update()
    {

        // The countdown only runs while positive, so the stop fires once per enable.
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;

            if (timeLeft <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);

                CFX_Demo_Translate trans = gameObject.GetComponent<CFX_Demo_Translate>();
                if (trans != null)
                {
                    trans.enabled = false;
                }
            }
        }

    }
}
