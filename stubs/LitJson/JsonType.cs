// Stand-in for the LitJson library, written from the game's calls; parsing and writing are handed on to Newtonsoft.Json.
namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
