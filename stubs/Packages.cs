// A plain stand-in for Unity's UI, Unity Ads and Standard Assets' FPSInputController, not those
// packages: only what the game's scripts use. Text and sprites print what the screen would show.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Engine.Print(name + " text: " + value);
            }
        }
    }

    public class Image : Component
    {
        Sprite shown;

        public Sprite sprite
        {
            get => shown;
            set
            {
                shown = value;
                Engine.Print(name + " sprite: " + value.name);
            }
        }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>The ad service: always ready; Show only says that an ad is shown.</summary>
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Engine.Print("ad shown");
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>The first-person movement input: here only a component to enable.</summary>
    public class FPSInputController : MonoBehaviour { }
}
