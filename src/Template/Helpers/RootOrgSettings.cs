/*
 * Serializable wrapper whose single orgSettings field holds the tenant settings.
 */
using System;

namespace Template.Helpers
{
    [Serializable]
    public class RootOrgSettings
    {
        public OrgSettings orgSettings;
    }
}
