/*
 * Turns an incoming app request into a typed social message by mapping its data string to a
 * message kind, and copies the request and sender identifiers. The static method gives the reverse
 * mapping, producing the data string to send for a kind.
 */
using System.Security.Policy;
using UnityEngine;

public class SocialMessageData
{
    public string ID { get; private set; }
    public SocialMessageType Type { get; private set; }
    public string FromName { get; private set; }
    public string FromID { get; private set; }

    public SocialMessageData(SocialManager.AppRequest request)
    {
        this.Type = SocialMessageType.Unknown;
        this.ID = request.ID;

        // Only the exact strings "1" and "2" are recognised. Any other data, null included, leaves
        // the type as Unknown.
        switch (request.Data)
        {
            case "1":
                {
                    this.Type = SocialMessageType.SendHeart;
                }
                break;
            case "2":
                {
                    this.Type = SocialMessageType.RequestHeart;
                }
                break;
            default:
                {
                    // no action
                }
                break;
        }

        this.FromID = request.FromID;
        this.FromName = request.FromName;
    }

    public enum SocialMessageType
    {
        Unknown,
        SendHeart,
        RequestHeart
    }

    /// <summary>
    /// Inverse of the constructor's mapping. Unknown and any other value give an empty string,
    /// which the constructor reads back as Unknown.
    /// </summary>
    public static string GetSocialMessageData(SocialMessageType type)
    {
        switch (type)
        {
            case SocialMessageType.SendHeart:
            {
                return "1";
            }
            case SocialMessageType.RequestHeart:
            {
                return "2";
            }
            default:
            {
                // no action
            }
            break;
        }

        return string.Empty;
    }
}
