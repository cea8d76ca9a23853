// Part of the plain stand-in for the Unity engine: UnityEngine.UI, only so `using UnityEngine.UI;` resolves.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
