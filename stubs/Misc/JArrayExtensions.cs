// Stand-in for Newtonsoft.Json 13 (Json.NET): JArray.GetItem, internal in Json.NET 13 and called by src.
using Newtonsoft.Json.Linq;

public static class JArrayExtensions
{
    public static JToken GetItem(this JArray array, int index)
    {
        return array[index];
    }
}
