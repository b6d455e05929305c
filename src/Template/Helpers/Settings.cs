/*
 * A serializable settings type that adds nothing to BaseSettings.
 */
using System;

namespace Template.Helpers
{
    [Serializable]
    public class Settings : BaseSettings
    {

    }
}
