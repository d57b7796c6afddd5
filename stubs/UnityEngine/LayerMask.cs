// Stand-in for UnityEngine.LayerMask (plain: this project's layers, TeamA 10 and TeamB 11).
namespace UnityEngine
{
    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default":
                    return 0;
                case "TeamA":
                    return 10;
                case "TeamB":
                    return 11;
            }
            return -1;
        }
    }
}
