/*
 * A floating loot box world object and its parameter type. Awake sets up the floating components
 * taken from EntityRefs. Init starts floating and stores the player ship transform. LateUpdate
 * advances the float simulation each frame. A click raises a static event, marks the marker passed
 * and hides the box.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Ship.Buoyancy;
using UnityEngine;

namespace World
{
    public class LootBox : WorldObjectWithEncounterData
    {
        public static event Action<LootBox> OnLootBoxClick = _ => { }; 

        private FloatingBody _floatingBody;
        private Transform _playerShip;

        protected override void Awake()
        {
            base.Awake();

            // Floating data is initialized before the body that is fetched next.
            GetComponent<global::Ship.EntityRefs>().Get<FloatingData>().Init(); 
            _floatingBody = GetComponent<global::Ship.EntityRefs>().Get<FloatingBody>(); 
            _floatingBody.Init();
        }

        public override void Init(WorldObjectMarker marker)
        {
            base.Init(marker);
            
            _floatingBody.InitFloating();
            // Finds the player ship by scene search on each Init call.
            _playerShip = FindObjectOfType<global::Ship.PlayerShipRefs>().EntityTransform;
        }

        private void LateUpdate()
        {
            _floatingBody.SimulateFloating(); 
        }

        public void OnClick()
        {
            OnLootBoxClick(this);
            // Listeners to OnLootBoxClick run before the marker is marked passed and the box is
            // hidden.
            WorldObjectMarker.SetPassedState(true);
            gameObject.SetActive(false); 
        }
    }
    
    
    [Serializable]
    public class LootBoxParams : WorldObjectParams
    {
        public LootBoxParams(WorldObjectID id) : base(id)
        {
        }
    }
}
