/*
 * Checks Android runtime permissions and, when any is missing, shows a start dialog, then the
 * system request, then a failure dialog that quits the app if the user denies one.
 * RequestPermissions stores the list and opens the start dialog. That dialog's button leads to
 * OKRequestPermissions, which requests only the permissions still missing and subscribes
 * HandleActionPermissionsRequestCompleted for the answer. IsPermissionManagerActive starts true
 * and is set false on the paths where nothing is missing, all requested permissions are granted,
 * or the quit path runs, so other code can poll it.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Common.Pattern;


public class AndroidPermissionManager : MonoBehaviour
{
    private static AndroidPermissionManager s_instance;

    public bool IsPermissionManagerActive = true;

    public string permissionStartTitle = string.Empty;
    public string permissionStartDesc = string.Empty;
    public string permissionStartOK = string.Empty;

    public string permissionFailedTitle = string.Empty;
    public string permissionFailedDesc = string.Empty;
    public string permissionFailedOK = string.Empty;

    private bool isShowGameOverWindow = false;
    private AN_Permission[] requestPermissions;

    /// <summary>
    /// Lazily creates a bare GameObject carrying this component when no instance exists, and Awake
    /// then keeps it across scene loads; s_instance is assigned only by this getter.
    /// </summary>
    public static AndroidPermissionManager instance
    {
        get 
        {
            if(s_instance == null)
            {
                GameObject tmpObject = new GameObject();
                s_instance = tmpObject.AddComponent<AndroidPermissionManager>();
            }
            return s_instance; 
        }
    }

    private void Awake() {
        DontDestroyOnLoad(this.gameObject);
    }

    public void RequestPermissions(params AN_Permission[] permissions)
    {
        if(permissions == null)
        {
            IsPermissionManagerActive = false;
            return;
        }

        bool isMissingPermission = false;
        // One ungranted permission is enough to start the dialog flow, so the scan stops at the
        // first one found.
        for(int i = 0; i < permissions.Length; ++i)
        {
            if(false == PermissionsManager.IsPermissionGranted(permissions[i]))
            {
                isMissingPermission = true;
                break;
            }
        }

        if(isMissingPermission == false)
        {
            IsPermissionManagerActive = false;
            return;
        }
    
        requestPermissions = permissions;

        AndroidMessage dialog = AndroidMessage.Create(permissionStartTitle, permissionStartDesc, permissionStartOK);
        dialog.ActionComplete += OKRequestPermissions;
    }

    private void OKRequestPermissions(AndroidDialogResult result)
    {
        List<AN_Permission> permissionList = new List<AN_Permission>();
        // State is read again here rather than reusing the earlier check, so only the permissions
        // still ungranted when the button is pressed are requested.
        for(int i = 0; i < requestPermissions.Length; ++i)
        {
            if(false == PermissionsManager.IsPermissionGranted(requestPermissions[i]))
            {
                permissionList.Add(requestPermissions[i]);
            }
        }

        if(permissionList.Count > 0)
        {
            PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
            Singleton<PermissionsManager>.instance.RequestPermissions(permissionList.ToArray());
        }
        else if(isShowGameOverWindow == true)
        {
            OpenWindow();
        }
    	
    }

    void HandleActionPermissionsRequestCompleted (AN_GrantPermissionsResult res) {
        // Unsubscribes from the static event first, so this handler runs once per request and does
        // not stack up across repeated requests.
        PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;

        isShowGameOverWindow = false;
        // A denied permission sends the user to the failure dialog; granted entries and any other
        // state leave the flag as it is.
        foreach (KeyValuePair<AN_Permission, AN_PermissionState> pair in res.RequestedPermissionsState) {
            if(pair.Value == AN_PermissionState.Granted) {
                
            } else if(pair.Value == AN_PermissionState.Denied) {
                isShowGameOverWindow = true;
            }
        }

        if(isShowGameOverWindow == true)
        {
            OpenWindow();
        }
        else
        {
            IsPermissionManagerActive = false;
        }
	}
    
    public void OpenWindow()
    {
        AndroidMessage dialog = AndroidMessage.Create(permissionFailedTitle, permissionFailedDesc, permissionFailedOK);
        dialog.ActionComplete += QuitGame;
    }

    public void QuitGame(AndroidDialogResult result)
    {
        IsPermissionManagerActive = false;
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        Application.Quit();
    }

}
