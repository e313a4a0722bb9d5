// Stand-in for Stan's Assets' Android permissions and native message dialog (the dialog is answered OK on a later frame).
using System;
using System.Collections.Generic;

public enum AN_Permission { WRITE_EXTERNAL_STORAGE, CAMERA }

public enum AN_PermissionState { Granted, Denied }

public class AN_GrantPermissionsResult
{
	public readonly Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState = new Dictionary<AN_Permission, AN_PermissionState>();
}

public class PermissionsManager : SA.Common.Pattern.Singleton<PermissionsManager>
{
	public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

	internal static void ResetStandIn() { ActionPermissionsRequestCompleted = null; }

	public static bool IsPermissionGranted(AN_Permission permission)
	{
		return StandInSettings.Current.PermissionsGranted;
	}

	public void RequestPermissions(params AN_Permission[] permissions)
	{
		StandIns.Later(() =>
		{
			AN_GrantPermissionsResult result = new AN_GrantPermissionsResult();
			foreach (AN_Permission p in permissions)
				result.RequestedPermissionsState[p] = IsPermissionGranted(p) ? AN_PermissionState.Granted : AN_PermissionState.Denied;
			if (ActionPermissionsRequestCompleted != null)
				ActionPermissionsRequestCompleted(result);
		});
	}
}

public enum AndroidDialogResult { Ok }

public class AndroidMessage
{
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidMessage Create(string title, string message, string ok)
	{
		AndroidMessage dialog = new AndroidMessage();
		StandIns.Later(() =>
		{
			if (dialog.ActionComplete != null)
				dialog.ActionComplete(AndroidDialogResult.Ok);
		});
		return dialog;
	}
}
