/*
 * Serializable pairing of a notification ID with the icon sprite shown for that kind of
 * notification.
 */
using UnityEngine;

namespace Notifications 
{
    [System.Serializable]
    public class NotificationData
    {
        [SerializeField] private NotificationID _notificationID;
        public NotificationID NotificationID { get { return _notificationID; } }

        [SerializeField] private Sprite _icon;
        public Sprite Icon { get { return _icon;  } }
      

    }
}
