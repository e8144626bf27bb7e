/*
 * NPC ship trigger zone whose specific start and cancel steps are empty, so it uses only the
 * shared spawn, interaction and cancel behaviour.
 */
namespace World
{
    using Encounters;
    using AlvaNex;
    using global::Ship;
    using UnityEngine;

    public class TraderTriggerZone : NPCShipTriggerZone
    {
        protected override void StartSpecificInteraction()
        {
        }

        protected override void OnCancelInteractionSpecificActions()
        {
        }
    }
}
