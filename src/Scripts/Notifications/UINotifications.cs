/*
 * MonoBehaviour in the Notifications namespace that declares no members.
 */
using UnityEngine;

namespace Notifications
{
    public class UINotifications : MonoBehaviour
    {
    }
}
