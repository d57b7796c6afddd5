// Stand-in for UnityEngine.ScriptableObject (plain: CreateInstance applies the serializer's defaults, then Awake and OnEnable).
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T asset = new T();
            Host.Defaults(asset, 0);
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                typeof(T).GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(asset, null);
            }
            return asset;
        }
    }
}
