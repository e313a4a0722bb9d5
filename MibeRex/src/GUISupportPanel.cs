/*
 * Asks a reward server, by the player's stored UUID, how much essence is owed, and shows the
 * outcome in the system panel. A server loading panel covers the request, which is a form POST
 * polled each frame until done. A nonzero amount is added to the user's essence and saved locally,
 * and a GoldBuy packet is then sent if the session refresh succeeds. In every case the loading
 * panel and this panel close afterwards.
 */
using UnityEngine;
using System.Collections;

public class GUISupportPanel : MonoBehaviour {
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void Open() {
        gameObject.SetActive(true);
        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
    }

    public void OnClose() {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }

    public void RequestSupport() {
        StartCoroutine(OnRequestSupport());
    }
    IEnumerator OnRequestSupport() {
        GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);

        WWWForm form = new WWWForm();
        form.AddField("idx", PlayerPrefsData.VelrovoUUID);
        form.AddField("gameid", "YOUR_GAME_ID");

        string url = "http://reward-server.example:33364/GameData/GameReward.aspx";
        WWW www = new WWW(url, form);
        while (!www.isDone) {
            yield return null;
        }
        string result = www.text;
        // The response body is read as an integer. A result of 0 counts as nothing granted and
        // shows the failure message.
        int amount = ParseUtil.ConvertInt(result);
        if (amount == 0) {
            string titleString = DataManager.instance.String.Get("ui_synchronize_fail_btn");
            string mainString = DataManager.instance.String.Get("ui_inquiry_description2");
            GUISystemPanel.instance.OpenWithString(titleString, mainString);
        } else {
            string titleString = DataManager.instance.String.Get("ui_synchronize_success_btn");
            // The localized text holds a %d placeholder that is replaced with the amount; an
            // amount of 50 puts "50" in its place.
            string mainString = DataManager.instance.String.Get("ui_inquiry_description3").Replace("%d", amount.ToString());
            GUISystemPanel.instance.OpenWithString(titleString, mainString);
            XCSingleton<UserDataManager>.instance.UserData.AddEssence(amount);
            XCSingleton<UserDataManager>.instance.SaveUserData();

            XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) => {
                if (success == false) {
                    return;
                }
                c2s.GoldBuy gb = new c2s.GoldBuy();
                gb.session_key = XCSingleton<SessionManager>.instance.SessionKey;
                // shop_id is fixed at 0 here.
                gb.shop_id = 0;

                if (success) {
                    XCSingleton<NetworkManager>.instance.SendPacket(gb);
                }
            });
        }
        GUIServerLoadingPanel.instance.ClosePanel();

        OnClose();
    }
}
