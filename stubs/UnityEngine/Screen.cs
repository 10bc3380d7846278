// Stand-in for Unity's Screen: values kept for the code to read. Written from this project's callers.
namespace UnityEngine
{
    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        static ScreenOrientation current;

        /// <summary>Setting AutoRotation lets the device turn by itself: reading still gives the orientation that the
        /// screen is in (player.switch_hold_screen_orintation holds that one).</summary>
        public static ScreenOrientation orientation
        {
            get { return current; }
            set { if (value != ScreenOrientation.AutoRotation) current = value; }
        }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static Resolution currentResolution { get; set; }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            currentResolution = new Resolution { width = w, height = h };
        }

        internal static void Reset()
        {
            SetResolution(720, 1280, true);
            orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        }
    }
}
