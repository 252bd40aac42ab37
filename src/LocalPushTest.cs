/*
 * Builds one local notification that works across platforms. It carries a single user-info entry,
 * iOS action settings, and Android title, ticker, sound and icon settings. The fire time is set
 * relative to the moment of the call. The object is only built and returned; scheduling it is left
 * to the caller.
 */
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

public class LocalPushTest : MonoBehaviour
{
    private CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
    {
        IDictionary _userInfo = new Dictionary<string, string>();

        // UserInfo travels with the notification and holds only this one placeholder entry.
        _userInfo["data"] = "add what is required";

        // iOS specific properties
        CrossPlatformNotification.iOSSpecificProperties	_iOSProperties = new CrossPlatformNotification.iOSSpecificProperties();
        _iOSProperties.HasAction = true;
        _iOSProperties.AlertAction = "alert action";

        // Android specific properties
        CrossPlatformNotification.AndroidSpecificProperties	_androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
        _androidProperties.ContentTitle = "Crossy Raider";
        _androidProperties.TickerText = "You have received a free gift!";
        // The sound and icon are given as file names, which must match assets that ship with the
        // app.
        _androidProperties.CustomSound = "Notification.mp3";
        _androidProperties.LargeIcon = "Icon128x128.png";
        

        // FireDate is local time now plus _fireAfterSec seconds; for example, 3600 fires one hour
        // after this call.
        CrossPlatformNotification	_notification = new CrossPlatformNotification(){
            AlertBody 		= "Play game to get a Free Gift!",
            FireDate 		= System.DateTime.Now.AddSeconds(_fireAfterSec),
            RepeatInterval	= _repeatInterval,
            UserInfo 		= _userInfo,
            iOSProperties 	= _iOSProperties,
            AndroidProperties = _androidProperties
        };
        return _notification;
    }
}
