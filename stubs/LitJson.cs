// Stand-in for LitJson (JsonMapper), which no registry here serves: hands on to System.Text.Json with public
// fields included, so that StageManager's Backup.dat (BackupData, BrickData, BrickInfo) round-trips.
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), options);
        }

        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
