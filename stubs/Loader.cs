// Stand-in for the plug-in loader (BepInEx): a plain version of just the members that the plug-ins call.
using System;

namespace BepInEx
{
    public class BaseUnityPlugin : UnityEngine.MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }
}
