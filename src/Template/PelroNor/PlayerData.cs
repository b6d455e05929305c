using Template.Helpers;

namespace Template.PelroNor
{
    /// <summary>
    /// The logged-in player's session: identification, access token, user details and the saved
    /// data (custom data and progress) as the server or the local save gives them.
    /// </summary>
    public class PlayerData
    {
        public Identification identification;
        public string accessToken;
        public UserDetails userDetails;
        public UserSavedData userSavedData = new UserSavedData();

        public void SetIdentification(Identification identification)
        {
            this.identification = identification;
        }

        public void SetAccessToken(string accessToken)
        {
            this.accessToken = accessToken;
        }

        public void SetUserDetails(UserDetails userDetails)
        {
            this.userDetails = userDetails;
        }

        public void SetUserCustomData(UserCustomData userCustomData)
        {
            userSavedData.userCustomData = userCustomData;
        }

        public UserCustomData GetUserCustomData()
        {
            return userSavedData.userCustomData;
        }

        public void SetProgressData(ProgressData progressData)
        {
            userSavedData.progressData = progressData;
        }

        public ProgressData GetProgressData()
        {
            return userSavedData.progressData;
        }
    }
}
