/*
 * Gives any subclass a ToString that returns the object serialized as compact JSON by
 * Newtonsoft.Json, including the subclass's own public members.
 */
namespace Template.Helpers
{
    [System.Serializable]
    public class ToStringSerializedJson
    {
        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
