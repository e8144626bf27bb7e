/*
 * An asset that, whenever the editor validates it, fills its Rigidbody, Collider and
 * CharacterJoint fields from the assigned body-part object.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SO/RagdollBodyPartPreset")]
public class RagdollBodyPartPresetSO : ScriptableObject
{
    public Rigidbody Rigidbody;
    public CharacterJoint CharacterJoint;
    public Collider Collider;
    
    [SerializeField] private GameObject RagdollBodyPart;

    private void OnValidate()
    {
        if (RagdollBodyPart == null)
        {
            return;
        }
        
        Rigidbody = RagdollBodyPart.GetComponent<Rigidbody>();
        Collider = RagdollBodyPart.GetComponent<Collider>();
        var cj = RagdollBodyPart.GetComponent<CharacterJoint>();
        // The joint field is overwritten only when one is found. Rigidbody and Collider are
        // overwritten even when the lookup returns null.
        if (cj)
        {
            CharacterJoint = cj;
        }
    }
}
