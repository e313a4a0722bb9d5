/*
 * Lets the player choose how many held cards of one character to turn into card mileage, then
 * sends the conversion. OpenPanel reads the held count from UserDataManager and starts at one
 * card. The plus and minus buttons keep the count between one and MaxCount, and SetCountInfo
 * redraws the labels, slider and button after each change. Converting updates local data first and
 * sends the packet once the session is checked; ClosePanel then fires and clears the close
 * listeners.
 */
using UnityEngine;

/// <summary>
/// Converts held cards of one character into card mileage; each card gives
/// CharacterData.GetMileageConvertNum() mileage.
/// </summary>
public class GUIMileageConvertPanel : MonoBehaviour
{
	public UILabel m_nameLabel;
	public Transform m_infoItemRoot;
	public GameObject m_listItemPrefab;
	GUICharacterListItem m_infoItem;

	public UILabel m_countLabel;
	public UILabel m_addMileageLabel;
	public UISlider m_mileageSlider;
	public UILabel m_mileageLabel;
	public UIButton m_convertBtn;

	CharacterData m_characterData;
	CharacterCardInfo m_characterInfo;
	int m_convertCount;

	public delegate void WindowCloseEvent();

	public event WindowCloseEvent windowCloseEvent;

	void Awake()
	{
		// The preview card is built once and reused by every OpenPanel. Its transform is reset
		// after parenting so it sits at the root's origin at unit scale.
		m_infoItem = ((GameObject)Instantiate(m_listItemPrefab)).GetComponent<GUICharacterListItem>();
		m_infoItem.transform.parent = m_infoItemRoot.transform;
		m_infoItem.transform.localPosition = Vector3.zero;
		m_infoItem.transform.localRotation = Quaternion.identity;
		m_infoItem.transform.localScale = Vector3.one;
		m_infoItem.SetIsListItem(false);
	}

	public void OpenPanel(CharacterData characterData)
	{
		gameObject.SetActive(true);
		SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);

		m_characterData = characterData;
		m_characterInfo = XCSingleton<UserDataManager>.instance.CharacterCard.GetCharacterInfo(characterData.InternalName);

		m_infoItem.SetCharacterData(characterData);
		m_nameLabel.text = DataManager.instance.String.Get(characterData.DispalyName);

		// The count is zero only when no card is held, which also disables the convert button.
		m_convertCount = MaxCount > 0 ? 1 : 0;
		SetCountInfo();
	}

	public void ClosePanel()
	{
		SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);

		if (windowCloseEvent != null)
		{
			windowCloseEvent();
		}

		// Listeners are dropped after firing, so each one runs at most once per open and must
		// subscribe again for the next one.
		windowCloseEvent = null;
	}

	int MaxCount
	{
		get { return m_characterInfo == null ? 0 : Mathf.Max(m_characterInfo.Num, 0); }
	}

	void SetCountInfo()
	{
		// For example, 3 cards at 50 mileage each add 150, shown as +150 on top of the current
		// mileage.
		int addMileage = m_convertCount * m_characterData.GetMileageConvertNum();
		int mileage = XCSingleton<UserDataManager>.instance.UserData.CardMileage + addMileage;
		int mileageMax = DataManager.instance.Common.MileageMax;

		m_countLabel.text = m_convertCount.ToString() + "/" + MaxCount.ToString();
		m_addMileageLabel.text = "+" + addMileage.ToString("n0");
		// Clamped so a total above MileageMax fills the bar without overflowing it, while the
		// label still shows the real total.
		m_mileageSlider.value = Mathf.Clamp01((float)mileage / (float)mileageMax);
		m_mileageLabel.text = mileage.ToString() + "/" + mileageMax.ToString();
		m_convertBtn.isEnabled = m_convertCount > 0;
	}

	public void PlusBtnClicked()
	{
		m_convertCount = Mathf.Min(m_convertCount + 1, MaxCount);
		SetCountInfo();
	}

	public void MinusBtnClicked()
	{
		// The floor is 1 while any card is held, so the count never drops to 0 once cards exist.
		m_convertCount = Mathf.Max(m_convertCount - 1, MaxCount > 0 ? 1 : 0);
		SetCountInfo();
	}

	public void ConvertBtnClicked()
	{
		if (m_convertCount <= 0 || m_convertCount > MaxCount)
		{
			return;
		}

		c2s.CharacterConvert.CharacterConvertInfo info = new c2s.CharacterConvert.CharacterConvertInfo();
		info.char_id = m_characterData.ID;
		info.used_card = m_convertCount;
		info.add_mileage = m_convertCount * m_characterData.GetMileageConvertNum();

		// Local state first, as level-up and equip do; a failed session hands the packet to the sync manager.
		XCSingleton<UserDataManager>.instance.OnCharacterConvert(info);

		// The callback captures info, so the packet carries the same values already applied
		// locally.
		XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((success) =>
			{
				c2s.CharacterConvert packet = new c2s.CharacterConvert();
				packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
				packet.infos.Add(info);

				if (success)
				{
					XCSingleton<NetworkManager>.instance.SendPacket(packet, null, false);
				}
				else
				{
					XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
				}
			}
		);

		ClosePanel();
	}
}
