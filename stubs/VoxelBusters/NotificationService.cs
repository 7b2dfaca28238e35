// Stand-in for VoxelBusters Cross Platform Native Plugins (VoxelBusters.NativePlugins notifications and RateMyApp,
// VoxelBusters.Utility): a device notification service that keeps the scheduled local notifications by id.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.Utility
{
    /// <summary>Target of the game's `using Utility = VoxelBusters.Utility.Utility;`.</summary>
    public static class Utility
    {
    }

    public static class StringExtensions
    {
        public static string GetPrintableString(this string s)
        {
            return s == null ? "NULL" : s;
        }
    }
}

namespace VoxelBusters.NativePlugins
{
    [Flags]
    public enum NotificationType
    {
        Badge = 1,
        Sound = 2,
        Alert = 4,
    }

    public enum eNotificationRepeatInterval
    {
        NONE,
    }

    public class CrossPlatformNotification
    {
        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string LargeIcon { get; set; }
        }

        internal string id;

        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public string SoundName { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }

        /// <summary>The id ScheduleLocalNotification gave it (null until scheduled).</summary>
        public string GetNotificationID()
        {
            return id;
        }
    }

    public class NotificationService
    {
        public delegate void RegisterForRemoteNotificationCompletion(string _deviceToken, string _error);
        public delegate void ReceivedNotificationResponse(CrossPlatformNotification _notification);

        // Local notifications are not delivered while the game runs here, so the launch and receive events never fire.
#pragma warning disable 0067
        public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;
        public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;
        public static event ReceivedNotificationResponse DidLaunchWithRemoteNotificationEvent;
        public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;
        public static event ReceivedNotificationResponse DidReceiveRemoteNotificationEvent;
#pragma warning restore 0067

        private readonly List<CrossPlatformNotification> scheduled = new List<CrossPlatformNotification>();
        private NotificationType enabledTypes;

        /// <summary>The local notifications scheduled and not yet cancelled, in scheduling order (for the host and tests).</summary>
        public IReadOnlyList<CrossPlatformNotification> ScheduledNotifications
        {
            get { return scheduled; }
        }

        public void RegisterNotificationTypes(NotificationType _notificationTypes)
        {
            enabledTypes = _notificationTypes;
        }

        public NotificationType EnabledNotificationTypes()
        {
            return enabledTypes;
        }

        /// <summary>This device has no push service: the request finishes on the next frame with an error.</summary>
        public void RegisterForRemoteNotifications()
        {
            Host.Later(() =>
            {
                if (DidFinishRegisterForRemoteNotificationEvent != null)
                    DidFinishRegisterForRemoteNotificationEvent(null, "Remote notifications are not available on this device");
            });
        }

        /// <summary>
        /// Empty in this stub, so no registration with a platform push service is undone, unlike
        /// the plugin.
        /// </summary>
        public void UnregisterForRemoteNotifications()
        {
        }

        public string ScheduleLocalNotification(CrossPlatformNotification _notification)
        {
            _notification.id = Guid.NewGuid().ToString("N").Substring(0, 12);
            scheduled.Add(_notification);
            return _notification.id;
        }

        public void CancelLocalNotification(string _notificationID)
        {
            scheduled.RemoveAll(n => n.id == _notificationID);
        }

        public void CancelAllLocalNotification()
        {
            scheduled.Clear();
        }

        /// <summary>Removes the notifications already delivered (fire date passed) from the notification bar.</summary>
        public void ClearNotifications()
        {
            scheduled.RemoveAll(n => n.FireDate <= DateTime.Now);
        }
    }

    public class RateMyApp
    {
        /// <summary>
        /// Only writes a log line in this stub, while the plugin shows a rating prompt to the
        /// player.
        /// </summary>
        public void AskForReviewNow()
        {
            Debug.Log("RateMyApp: asking the player to rate the app");
        }
    }

    public class Utility
    {
        private readonly RateMyApp rateMyApp = new RateMyApp();

        public RateMyApp RateMyApp
        {
            get { return rateMyApp; }
        }
    }

    public class RateMyAppSettings
    {
        public bool IsEnabled { get; set; }
    }

    public class UtilitySettings
    {
        /// <summary>
        /// Always enabled in this stub, instead of being read from the plugin's settings.
        /// </summary>
        private readonly RateMyAppSettings rateMyApp = new RateMyAppSettings { IsEnabled = true };

        public RateMyAppSettings RateMyApp
        {
            get { return rateMyApp; }
        }
    }

    public static class NPSettings
    {
        private static readonly UtilitySettings utility = new UtilitySettings();

        public static UtilitySettings Utility
        {
            get { return utility; }
        }
    }

    public static class NPBinding
    {
        private static readonly NotificationService notificationService = new NotificationService();
        private static readonly Utility utility = new Utility();

        public static NotificationService NotificationService
        {
            get { return notificationService; }
        }

        public static Utility Utility
        {
            get { return utility; }
        }
    }
}
