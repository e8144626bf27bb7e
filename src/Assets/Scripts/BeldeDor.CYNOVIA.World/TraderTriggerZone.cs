namespace World
{
    using Encounters;
    using AlvaNex;
    using BeldeDor.MC.Environment;
    using BeldeDor.MC.UI;
    using BeldeDor.MiscPresenters;
    using BeldeDor.MiscPresenters.Audio;
    using Ship;
    using UI;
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
