/// <summary>
/// Record of a friend who can be invited: the invite token, the display name, the picture URL and
/// whether that picture is a silhouette, all set once by the constructor and read-only from
/// outside.
/// </summary>
public class CInvitableFriend
{
    #region Properties

    public string InviteToken { get; private set; }
    public string Name { get; private set; }
    public string PictureURL { get; private set; }
    public bool IsSilhouette { get; private set; }

    #endregion Properties

    #region Constructors

    public CInvitableFriend(string inviteToken, string name, string pictureURL, bool isSilhouette)
    {
        InviteToken = inviteToken;
        Name = name;
        PictureURL = pictureURL;
        IsSilhouette = isSilhouette;
    }
    #endregion Constructors
}
