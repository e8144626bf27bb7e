/*
 * Asset, creatable from the editor menu, that holds the array of per-notification icon
 * configurations.
 */
using UnityEngine;

namespace Notifications 
{
    [CreateAssetMenu(menuName = "SO/Notifications data")]
    public class NotificationsData : ScriptableObject
    {
        [SerializeField] private NotificationData[] _notifications;
        public NotificationData[] Notifications => _notifications;
    }
}
