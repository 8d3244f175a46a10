/*
 * Forwards notification changes to the Android activity through JNI; any exception from the Java
 * side is swallowed, so failures pass silently.
 */
using UnityEngine;

// The notifications the Android side schedules: re-worded in the selected language, or all cancelled.
public class NotificationsManager : MonoBehaviour {

	public void ChangeNotificationsAccordingToLanguage(){
		// Re-wording is skipped while notifications are off, but cancelling below runs regardless.
		if (!GlobalVariables.notificationsOn) {
			return;
		}
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
					jo.Call("ChangeNotificationsLanguage", LanguageManager.selectedLanguage);
				}
			}
		}catch{}
	}

	public void CancelAllNotificationsLocaly(){
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
					jo.Call("CancelAllNotifications");
				}
			}
		}catch{}
	}
}
