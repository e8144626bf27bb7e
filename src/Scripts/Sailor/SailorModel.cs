/*
 * Links a Sailor to its rigged model and keeps the model's visual state in step: skinned meshes,
 * props spawned into the hand bones, and the ragdoll. Init must run first, because it records the
 * Sailor, collects the renderers and ragdoll bodies, makes the bodies kinematic and finds the
 * SetSailorsRagdoll beside it, and later methods read those arrays. _sailorVisible and
 * HideObjectInHand together decide whether a hand prop is active. On death, OnSailorDead hands the
 * bones to physics through EnableRagdoll, and OnRagdollDestroyed removes the ragdoll hierarchy.
 */
using DG.Tweening;
using Ship;
using Tasks;
using UnityEngine;

public class SailorModel : MonoBehaviour
{
    #region Variables


    [SerializeField] private MCOutline.MCOutline _mcOutline;
    [SerializeField] private Transform _rootXBone;
    public Transform RootXBone => _rootXBone;
    
    //OBJECTS FOUND IN THE SCENE
    public Transform RightHandBone;
    public Transform LeftHandBone;
    
    //OBJECT AVAILABLE TO SPAWN IN SAILOR
    public GameObject Spoon;
    public GameObject Scoop;
    public GameObject Flask;
    public GameObject Axe;
    public GameObject Plate;
    public GameObject CaptainFeather;

    /// <summary>
    /// The prop currently held in each hand, or null. A new spawn in the same hand destroys and
    /// replaces it.
    /// </summary>
    private GameObject _spawnedObjectInRightHand;
    private GameObject _spawnedObjectInLeftHand;

    public SailorAnimatorController AnimatorController;

    /// <summary>
    /// While true, ToggleVisibility leaves both hand props as they are. HideSpawnedObjectInHand
    /// sets it and ShowObjectInHand clears it, but each does so only when a right-hand prop exists.
    /// </summary>
    public bool HideObjectInHand;

    [SerializeField] private Transform _visualRoot;
    private SkinnedMeshRenderer[] _models;

    [SerializeField] private Transform _ragdollRoot;
    private Rigidbody[] _ragdollRigidbodies;
    private Collider[] _ragdollColliders;

    [SerializeField] private Transform _uiAnchor;
    
    private SetSailorsRagdoll _setSailorsRagdoll;
    #endregion

    #region Setup/Init
    public Sailor Sailor { get; private set; }
    
    /// <summary>
    /// Sets the two-way link with the Sailor and caches components from the visual and ragdoll
    /// hierarchies. Call it before the other methods, which assume the arrays are filled.
    /// </summary>
    public void Init(Sailor newSailor)
    {
        Sailor = newSailor;
        Sailor.SailorModelRef = this;

        SkinnedMeshRenderer[] skinnedMeshes =
            _visualRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
        _models = new SkinnedMeshRenderer[skinnedMeshes.Length];
        for (int i = 0; i < skinnedMeshes.Length; i++)
        {
            _models[i] = skinnedMeshes[i];
        }

        _ragdollRigidbodies = _ragdollRoot.GetComponentsInChildren<Rigidbody>();
        _ragdollColliders = _ragdollRoot.GetComponentsInChildren<Collider>();
        // The sailor starts with kinematic bodies, so physics does not move the bones until death.
        DisableRagdoll();

        _setSailorsRagdoll = GetComponent<SetSailorsRagdoll>();
    }
    #endregion

    #region SailorActions
    public void UpdateActionAnimation(AnimationClip clip, bool noLerp = false)
    {
        AnimatorController.ChangeAnimationClip(clip, true, noLerp, true, 1f);
    }

    public void OnSailorDead()
    {
        // Moves the ragdoll hierarchy under the XZRotatableRoot of the EntityRefs found up the
        // parent chain before the bodies are released.
        _ragdollRoot.SetParent(GetComponentInParent<EntityRefs>().XZRotatableRoot);
        EnableRagdoll();
        Destroy(AnimatorController.Anim);
    }

    public void OnRagdollDestroyed()
    {
        Destroy(_ragdollRoot.gameObject);
    }

    public void ShowCharacterInfo()
    {
        // The null-conditional makes this do nothing when no GUIHub instance exists.
        MonoSingleton<GUIHub>.Me?.ShowCharacterWindow(Sailor);
    }
    #endregion

    #region ObjectsManager
    public void HideMeshOutliner()
    {
        _mcOutline.ToggleOutline(false);
    }
    #endregion

    #region SpawnedObjectsManager

    public void HideSpawnedObjectInHand()
    {
        // Unity's overloaded == also treats a destroyed prop as null, so this returns early after
        // DestroyObjectInHand. Only the right-hand prop is hidden here.
        if (_spawnedObjectInRightHand == null)
            return;

        HideObjectInHand = true;
        _spawnedObjectInRightHand.SetActive(false);
    }

    public void ShowObjectInHand()
    {
        if (_spawnedObjectInRightHand == null)
            return;

        HideObjectInHand = false;
        // The prop becomes active only if the sailor is visible. For example, after
        // ToggleVisibility(false) the prop stays inactive until ToggleVisibility(true).
        _spawnedObjectInRightHand.SetActive(_sailorVisible);
    }
    public void ToggleVisibility(bool v)
    {
        foreach (var model in _models)
        {
            model.enabled = v;
        }
        ToggleVisibilityOfCarriedObjects(v);
    }

    /// <summary>
    /// Last value passed to ToggleVisibility. Props spawned or re-shown later take their active
    /// state from it.
    /// </summary>
    private bool _sailorVisible = true;
    private void ToggleVisibilityOfCarriedObjects(bool v)
    {
        _sailorVisible = v;
        if (_spawnedObjectInRightHand != null && !HideObjectInHand)
        {
            _spawnedObjectInRightHand.SetActive(v);
        }

        if (_spawnedObjectInLeftHand != null && !HideObjectInHand)
        {
            _spawnedObjectInLeftHand.SetActive(v);
        }
    }

    #endregion
    #region Hands

    /// <summary>
    /// Spawns an object in the Sailor.
    /// </summary>
    public GameObject SpawnObjectInSailor(GameObject obj, Vector3 offset, Vector3 rotation, BodyPartToSpawnIn bodyPart = BodyPartToSpawnIn.RightHand)
    {
        // Any prop already in the chosen hand is destroyed first. Destroy is deferred to the end
        // of the frame, so the old and new props exist together briefly. Values outside the two
        // enum members return null.
        if (bodyPart == BodyPartToSpawnIn.RightHand)
        {
            if (_spawnedObjectInRightHand)
                Destroy(_spawnedObjectInRightHand);

            _spawnedObjectInRightHand = SpawnObjectInRoot(RightHandBone, obj, offset, rotation);
            return _spawnedObjectInRightHand;
        }

        if (bodyPart == BodyPartToSpawnIn.LeftHand)
        {
            if (_spawnedObjectInLeftHand)
                Destroy(_spawnedObjectInLeftHand);

            _spawnedObjectInLeftHand = SpawnObjectInRoot(LeftHandBone, obj, offset, rotation);
            return _spawnedObjectInLeftHand;
        }

        return null;
    }

    private GameObject SpawnObjectInRoot(Transform root, GameObject obj, Vector3 offset, Vector3 rotation)
    {
        // The prop is spawned at the bone's position with identity world rotation and parented to
        // the bone. The offset is then added in the bone's local space, and the local rotation is
        // overwritten, so the rotation is relative to the bone. For example, offset (0, 0.1, 0)
        // lifts the prop 0.1 along the bone's local Y.
        GameObject spawned = Instantiate(obj, root.position, Quaternion.identity, root);
        spawned.transform.localPosition += offset;
        spawned.transform.localRotation = Quaternion.Euler(rotation);
        spawned.SetActive(_sailorVisible);
        return spawned;
    }

    public void DestroyObjectInHand()
    {
        if (_spawnedObjectInRightHand)
            Destroy(_spawnedObjectInRightHand);

        if (_spawnedObjectInLeftHand)
            Destroy(_spawnedObjectInLeftHand);
    }

    public enum BodyPartToSpawnIn
    {
        RightHand,        
        LeftHand
    }

    #endregion

    #region Ragdoll & SetSailorsRagdoll

    /// <summary>
    /// Only rigidbodies are touched here; colliders keep whatever trigger state they have.
    /// </summary>
    public void DisableRagdoll()
    {
        foreach (var rb in _ragdollRigidbodies)
        {
            rb.isKinematic = true;
        }
    }

    public void EnableRagdoll()
    {
        // Rebuilds rigidbodies and joints from the presets but keeps the existing colliders,
        // before the loops below release the bodies.
        _setSailorsRagdoll.SetRagdoll(false);

        foreach (var rb in _ragdollRigidbodies)
        {
            rb.isKinematic = false;
            // Zeroing the velocity makes each body start from rest rather than with leftover
            // motion.
            rb.velocity = Vector3.zero;
        }

        foreach (var col in _ragdollColliders)
        {
            // Colliders built by SetSailorsRagdoll are triggers; making them solid lets the limbs
            // collide with other colliders.
            col.isTrigger = false;
        }
    }
    #endregion
}
