// Stand-in for the BepInEx mod loader, which can't be had here: the loader adds the plug-in
// to an object and Unity sends it Awake; here the host does both.
using System;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }
}
