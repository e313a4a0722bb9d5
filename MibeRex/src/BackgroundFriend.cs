/*
 * Shows a friend's profile photo on a background sprite. SetFriend looks the friend up by user
 * name and hides the whole object when either the info or the lookup is null. Otherwise it
 * requests the photo, and the callback applies the texture to the renderer.
 */
using UnityEngine;

public class BackgroundFriend : MonoBehaviour
{
    public SpriteRenderer m_profileRenderer;
    public Sprite m_defualtSprite;

    FriendInfo m_friendInfo;
    SocialManager.SocialFriend m_socialFriend;

    public void SetFriend(FriendInfo friendInfo)
    {
        if(friendInfo == null)
        {
            gameObject.SetActive(false);
            return;
        }

        m_friendInfo = friendInfo;
        m_socialFriend = XCSingleton<SocialManager>.instance.GetFriend(friendInfo.UserName);

        if (m_socialFriend == null)
        {
            gameObject.SetActive(false);
            return;
        }

        m_socialFriend.LoadProfilePhoto(LoadPhotoEvent);        
    }

    void LoadPhotoEvent(Texture2D texture)
    {
        // A property block sets the texture on this renderer alone, without creating a material
        // instance.
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();        
        mpb.SetTexture("_MainTex", texture);
        m_profileRenderer.SetPropertyBlock(mpb);        
    }
}
