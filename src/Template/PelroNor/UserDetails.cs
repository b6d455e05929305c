/*
 * Serializable user account record, plus a wrapper that nests it under a single userDetails field.
 * The wrapper's parameterless constructor leaves that field null, while the other constructor
 * stores the given instance.
 */
using Template.Helpers;

namespace Template.PelroNor {
    [System.Serializable]
    public class UserDetails
    {
        public string username;
        public string firstName;
        public string lastName;
        public string tenantId;
        public string id;
        public bool accountNonExpired;
        public bool accountNonLocked;
        public bool credentialsNonExpired;
        public bool enabled;
    }

    [System.Serializable]
    public class RootUserDetails
    {
        public UserDetails userDetails;

        public RootUserDetails() { }

        public RootUserDetails(UserDetails userDetails)
        {
            this.userDetails = userDetails;
        }
    }

}
