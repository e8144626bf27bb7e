/*
 * Rebuilds a ragdoll physics setup on a fixed bone hierarchy under _root by copying settings from
 * eleven preset assets onto the bones. SetRagdoll first strips existing joints and rigidbodies,
 * and colliders if asked, from _root and its descendants. It then caches the bone transforms by
 * child index and adds fresh components to the bones. Finally it links each joint to its parent
 * bone's rigidbody. The cached transforms are shared state, so the add and connect steps are valid
 * only after InitBones has run in the same SetRagdoll call.
 */
using UnityEngine;

public class SetSailorsRagdoll : MonoBehaviour
{
    /// <summary>
    /// Searched together with its descendants by the removal methods; its first child is taken as
    /// the pelvis.
    /// </summary>
    [SerializeField] private Transform _root;

    /// <summary>
    /// Each preset supplies template Collider, Rigidbody and CharacterJoint components whose
    /// settings are copied onto one bone; the pelvis preset's joint is never read.
    /// </summary>
    [SerializeField] private RagdollBodyPartPresetSO _pelvis;
    [SerializeField] private RagdollBodyPartPresetSO _middleSpine;
    [SerializeField] private RagdollBodyPartPresetSO _head;
    [SerializeField] private RagdollBodyPartPresetSO _shoulderRight;
    [SerializeField] private RagdollBodyPartPresetSO _shoulderLeft;
    [SerializeField] private RagdollBodyPartPresetSO _forearmRight;
    [SerializeField] private RagdollBodyPartPresetSO _forearmLeft;
    [SerializeField] private RagdollBodyPartPresetSO _hipRight;
    [SerializeField] private RagdollBodyPartPresetSO _hipLeft;
    [SerializeField] private RagdollBodyPartPresetSO _calfRight;
    [SerializeField] private RagdollBodyPartPresetSO _calfLeft;

    /// <summary>
    /// Filled by InitBones on every SetRagdoll call and null before the first one.
    /// </summary>
    private Transform _pelvisTr;
    private Transform _middleSpineTr;
    private Transform _headTr;
    private Transform _shoulderRightTr;
    private Transform _shoulderLeftTr;
    private Transform _forearmRightTr;
    private Transform _forearmLeftTr;
    private Transform _hipRightTr;
    private Transform _hipLeftTr;
    private Transform _calfRightTr;
    private Transform _calfLeftTr;

    public void RemoveAllCollidersFromBones()
    {
        Collider[] colliders = _root.GetComponentsInChildren<Collider>();
        // GetComponentsInChildren returns a new array that includes _root's own components, so
        // destroying entries does not disturb the loop.
        for (int i = colliders.Length - 1; i >= 0; i--)
        {
            DestroyImmediate(colliders[i]);
        }
    }

    public void RemoveAllRigidbodiesFromBones()
    {
        Rigidbody[] rbs = _root.GetComponentsInChildren<Rigidbody>();
        for (int i = rbs.Length - 1; i >= 0; i--)
        {
            DestroyImmediate(rbs[i]);
        }
    }

    /// <summary>
    /// Used before rigidbody removal in SetRagdoll, because Unity refuses to destroy a Rigidbody
    /// while a CharacterJoint on the same object still requires it.
    /// </summary>
    public void RemoveAllCharacterJointsFromBones()
    {
        CharacterJoint[] joints = _root.GetComponentsInChildren<CharacterJoint>();
        for (int i = joints.Length - 1; i >= 0; i--)
        {
            DestroyImmediate(joints[i]);
        }
    }

    /// <summary>
    /// Parameterless entry that always rebuilds colliders as well.
    /// </summary>
    public void SetRagdoll()
    {
        SetRagdoll(true);
    }

    /// <summary>
    /// With recreateColliders false, the existing colliders stay in place and only rigidbodies and
    /// joints are rebuilt.
    /// </summary>
    public void SetRagdoll(bool recreateColliders)
    {
        if (recreateColliders)
        {
            RemoveAllCollidersFromBones();
        }

        // Joints go before rigidbodies for the dependency reason on
        // RemoveAllCharacterJointsFromBones. Removal also leaves each bone with at most the one
        // component added later, so GetComponent in SetCharacterJointsConnections finds it.
        RemoveAllCharacterJointsFromBones();
        RemoveAllRigidbodiesFromBones();

        // Bones are re-resolved on each call, so the cache follows the current hierarchy rather
        // than an earlier one.
        InitBones();
        AddComponentsToBones(recreateColliders);
    }

    #region Bones

    private void InitBones()
    {
        // Bones are found purely by child index. For example, the head is root child 0, then child
        // 0, then child 0 (the middle spine), then child 0 twice. GetChild throws if an index is
        // out of range, so the rig must match this layout.
        _pelvisTr = _root.GetChild(0);
        _middleSpineTr = _pelvisTr.GetChild(0).GetChild(0);
        _headTr = _middleSpineTr.GetChild(0).GetChild(0);
        // Right shoulder comes from child 2 and left from child 1 of the middle spine; child 0
        // leads to the head.
        _shoulderRightTr = _middleSpineTr.GetChild(2).GetChild(0);
        _shoulderLeftTr = _middleSpineTr.GetChild(1).GetChild(0);

        _forearmRightTr = _shoulderRightTr.GetChild(0);
        _forearmLeftTr = _shoulderLeftTr.GetChild(0);

        // Pelvis child 2 is the right hip and child 1 the left, while child 0 is the spine chain.
        _hipRightTr = _pelvisTr.GetChild(2);
        _hipLeftTr = _pelvisTr.GetChild(1);

        _calfRightTr = _hipRightTr.GetChild(0);
        _calfLeftTr = _hipLeftTr.GetChild(0);
    }

    #endregion

    #region AddComponents

    /// <summary>
    /// Rigidbodies must exist before joints. Adding a CharacterJoint to a bone without one makes
    /// Unity add a default Rigidbody, and a second AddComponent&lt;Rigidbody&gt; would then fail.
    /// </summary>
    private void AddComponentsToBones(bool recreateColliders)
    {
        if (recreateColliders)
        {
            AddCollidersToBones();
        }

        AddRigidbodiesToBones();
        AddCharacterJointsToBones();
        SetCharacterJointsConnections();
    }

    #region Colliders

    private enum ColliderType
    {
        Box,
        Capsule,
        Sphere
    }

    /// <summary>
    /// Shape per bone is fixed here: boxes for pelvis and middle spine, a sphere for the head, and
    /// capsules for the limbs.
    /// </summary>
    private void AddCollidersToBones()
    {
        AddColliderToBone(ColliderType.Box, _pelvis.Collider, _pelvisTr);
        AddColliderToBone(ColliderType.Box, _middleSpine.Collider, _middleSpineTr);
        AddColliderToBone(ColliderType.Sphere, _head.Collider, _headTr);
        AddColliderToBone(ColliderType.Capsule, _shoulderRight.Collider, _shoulderRightTr);
        AddColliderToBone(ColliderType.Capsule, _shoulderLeft.Collider, _shoulderLeftTr);
        AddColliderToBone(ColliderType.Capsule, _forearmRight.Collider, _forearmRightTr);
        AddColliderToBone(ColliderType.Capsule, _forearmLeft.Collider, _forearmLeftTr);
        AddColliderToBone(ColliderType.Capsule, _hipRight.Collider, _hipRightTr);
        AddColliderToBone(ColliderType.Capsule, _hipLeft.Collider, _hipLeftTr);
        AddColliderToBone(ColliderType.Capsule, _calfRight.Collider, _calfRightTr);
        AddColliderToBone(ColliderType.Capsule, _calfLeft.Collider, _calfLeftTr);
    }

    /// <summary>
    /// collRef must be the collider subclass matching collType. The `as` cast gives null for any
    /// other type, and reading its properties then throws.
    /// </summary>
    private void AddColliderToBone(ColliderType collType, Collider collRef, Transform bone)
    {
        switch (collType)
        {
            case ColliderType.Box:
                BoxCollider boxCollider = collRef as BoxCollider;
                BoxCollider boxCollider1 = bone.gameObject.AddComponent<BoxCollider>();

                boxCollider1.center = boxCollider.center;
                boxCollider1.size = boxCollider.size;
                // Every collider this method creates is a trigger, whatever the template's
                // isTrigger setting.
                boxCollider1.isTrigger = true;
                break;
            case ColliderType.Capsule:
                CapsuleCollider capsuleCollider = collRef as CapsuleCollider;
                CapsuleCollider capsuleCollider1 = bone.gameObject.AddComponent<CapsuleCollider>();

                capsuleCollider1.center = capsuleCollider.center;
                capsuleCollider1.radius = capsuleCollider.radius;
                capsuleCollider1.height = capsuleCollider.height;
                capsuleCollider1.direction = capsuleCollider.direction;
                capsuleCollider1.isTrigger = true;
                break;
            case ColliderType.Sphere:
                SphereCollider sphereCollider = collRef as SphereCollider;
                SphereCollider sphereCollider1 = bone.gameObject.AddComponent<SphereCollider>();

                sphereCollider1.center = sphereCollider.center;
                sphereCollider1.radius = sphereCollider.radius;
                sphereCollider1.isTrigger = true;
                break;
        }
    }

    #endregion

    #region Rigidbodies

    /// <summary>
    /// All eleven bones get a body, including the pelvis, which serves as the anchor body for the
    /// spine and hip joints.
    /// </summary>
    private void AddRigidbodiesToBones()
    {
        AddRigidbodyToBone(_pelvisTr, _pelvis.Rigidbody);
        AddRigidbodyToBone(_middleSpineTr, _middleSpine.Rigidbody);
        AddRigidbodyToBone(_headTr, _head.Rigidbody);
        AddRigidbodyToBone(_shoulderRightTr, _shoulderRight.Rigidbody);
        AddRigidbodyToBone(_shoulderLeftTr, _shoulderLeft.Rigidbody);
        AddRigidbodyToBone(_forearmRightTr, _forearmRight.Rigidbody);
        AddRigidbodyToBone(_forearmLeftTr, _forearmLeft.Rigidbody);
        AddRigidbodyToBone(_hipRightTr, _hipRight.Rigidbody);
        AddRigidbodyToBone(_hipLeftTr, _hipLeft.Rigidbody);
        AddRigidbodyToBone(_calfRightTr, _calfRight.Rigidbody);
        AddRigidbodyToBone(_calfLeftTr, _calfLeft.Rigidbody);
    }

    /// <summary>
    /// Only these eight settings are copied; all other Rigidbody properties keep Unity defaults.
    /// </summary>
    private void AddRigidbodyToBone(Transform bone, Rigidbody rigidbodyRef)
    {
        Rigidbody rb = bone.gameObject.AddComponent<Rigidbody>();

        rb.mass = rigidbodyRef.mass;
        rb.drag = rigidbodyRef.drag;
        rb.angularDrag = rigidbodyRef.angularDrag;
        rb.useGravity = rigidbodyRef.useGravity;
        rb.isKinematic = rigidbodyRef.isKinematic;
        rb.interpolation = rigidbodyRef.interpolation;
        rb.collisionDetectionMode = rigidbodyRef.collisionDetectionMode;
        rb.constraints = rigidbodyRef.constraints;
    }

    #endregion

    #region CharacterJoints

    /// <summary>
    /// The pelvis gets no joint, which makes it the root of the joint chain.
    /// </summary>
    private void AddCharacterJointsToBones()
    {
        AddCharacterJointToBone(_middleSpineTr, _middleSpine.CharacterJoint);
        AddCharacterJointToBone(_headTr, _head.CharacterJoint);
        AddCharacterJointToBone(_shoulderRightTr, _shoulderRight.CharacterJoint);
        AddCharacterJointToBone(_shoulderLeftTr, _shoulderLeft.CharacterJoint);
        AddCharacterJointToBone(_forearmRightTr, _forearmRight.CharacterJoint);
        AddCharacterJointToBone(_forearmLeftTr, _forearmLeft.CharacterJoint);
        AddCharacterJointToBone(_hipRightTr, _hipRight.CharacterJoint);
        AddCharacterJointToBone(_hipLeftTr, _hipLeft.CharacterJoint);
        AddCharacterJointToBone(_calfRightTr, _calfRight.CharacterJoint);
        AddCharacterJointToBone(_calfLeftTr, _calfLeft.CharacterJoint);
    }

    /// <summary>
    /// connectedBody is not copied from the template; SetCharacterJointsConnections assigns it once
    /// every bone has its rigidbody.
    /// </summary>
    private void AddCharacterJointToBone(Transform bone, CharacterJoint jointRef)
    {
        CharacterJoint cj = bone.gameObject.AddComponent<CharacterJoint>();
        cj.anchor = jointRef.anchor;
        cj.axis = jointRef.axis;
        // When the copied auto-configure flag is true, Unity recomputes the connected anchor from
        // connectedBody, so the copied connectedAnchor then has no lasting effect.
        cj.autoConfigureConnectedAnchor = jointRef.autoConfigureConnectedAnchor;
        cj.connectedAnchor = jointRef.connectedAnchor;

        cj.swingAxis = jointRef.swingAxis;

        cj.twistLimitSpring = jointRef.twistLimitSpring;
        cj.lowTwistLimit = jointRef.lowTwistLimit;
        cj.highTwistLimit = jointRef.highTwistLimit;

        cj.swingLimitSpring = jointRef.swingLimitSpring;
        cj.swing1Limit = jointRef.swing1Limit;
        cj.swing2Limit = jointRef.swing2Limit;

        cj.enableProjection = jointRef.enableProjection;
        cj.projectionDistance = jointRef.projectionDistance;
        cj.projectionAngle = jointRef.projectionAngle;

        cj.breakForce = jointRef.breakForce;
        cj.breakTorque = jointRef.breakTorque;
        cj.enableCollision = jointRef.enableCollision;
        cj.enablePreprocessing = jointRef.enablePreprocessing;
        cj.massScale = jointRef.massScale;
        cj.connectedMassScale = jointRef.connectedMassScale;
    }

    #endregion

    #endregion

    /// <summary>
    /// Builds the joint tree: spine to pelvis, head and both shoulders to spine, forearms to
    /// shoulders, hips to pelvis, and calves to hips.
    /// </summary>
    private void SetCharacterJointsConnections()
    {
        CharacterJoint middleSpineCj = _middleSpineTr.GetComponent<CharacterJoint>();
        // Fetched once and reused for the spine and both hip joints.
        Rigidbody pelvisRb = _pelvisTr.GetComponent<Rigidbody>();
        middleSpineCj.connectedBody = pelvisRb;

        CharacterJoint headCj = _headTr.GetComponent<CharacterJoint>();
        // Shared parent body for the head and both shoulder joints.
        Rigidbody middleSpineRb = _middleSpineTr.GetComponent<Rigidbody>();
        headCj.connectedBody = middleSpineRb;

        CharacterJoint shoulderRightCj = _shoulderRightTr.GetComponent<CharacterJoint>();
        shoulderRightCj.connectedBody = middleSpineRb;

        CharacterJoint shoulderLeftCj = _shoulderLeftTr.GetComponent<CharacterJoint>();
        shoulderLeftCj.connectedBody = middleSpineRb;

        CharacterJoint forearmRightCj = _forearmRightTr.GetComponent<CharacterJoint>();
        Rigidbody shoulderRightRb = _shoulderRightTr.GetComponent<Rigidbody>();
        forearmRightCj.connectedBody = shoulderRightRb;

        CharacterJoint forearmLeftCj = _forearmLeftTr.GetComponent<CharacterJoint>();
        Rigidbody shoulderLeftRb = _shoulderLeftTr.GetComponent<Rigidbody>();
        forearmLeftCj.connectedBody = shoulderLeftRb;

        CharacterJoint hipRightCj = _hipRightTr.GetComponent<CharacterJoint>();
        hipRightCj.connectedBody = pelvisRb;

        CharacterJoint hipLeftCj = _hipLeftTr.GetComponent<CharacterJoint>();
        hipLeftCj.connectedBody = pelvisRb;

        CharacterJoint calfRightCj = _calfRightTr.GetComponent<CharacterJoint>();
        Rigidbody hipRightRb = _hipRightTr.GetComponent<Rigidbody>();
        calfRightCj.connectedBody = hipRightRb;

        CharacterJoint calfLeftCj = _calfLeftTr.GetComponent<CharacterJoint>();
        Rigidbody hipLeftRb = _hipLeftTr.GetComponent<Rigidbody>();
        calfLeftCj.connectedBody = hipLeftRb;
    }
}
