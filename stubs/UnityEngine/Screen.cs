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
        static bool autoRotation;

        /// <summary>Setting AutoRotation lets the device turn the screen by itself (Engine.TurnDevice), to the
        /// orientations that the autorotateTo flags allow; reading gives the orientation that the screen is in
        /// (player.switch_hold_screen_orintation holds that one). A fixed orientation turns the screen to it.</summary>
        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                autoRotation = value == ScreenOrientation.AutoRotation;
                if (!autoRotation) Turn(value);
            }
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

        /// <summary>The device turned a quarter, portrait to landscape or back: the screen follows only under
        /// AutoRotation with the new orientation's autorotateTo flag on.</summary>
        internal static bool DeviceTurned()
        {
            bool portrait = current == ScreenOrientation.Portrait || current == ScreenOrientation.PortraitUpsideDown;
            if (!autoRotation || !(portrait ? autorotateToLandscapeLeft : autorotateToPortrait)) return false;
            Turn(portrait ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait);
            return true;
        }

        static void Turn(ScreenOrientation to)
        {
            current = to;
            bool portrait = to == ScreenOrientation.Portrait || to == ScreenOrientation.PortraitUpsideDown;
            if (portrait != (width < height)) SetResolution(height, width, true);
        }

        internal static void Reset()
        {
            SetResolution(720, 1280, true);
            orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        }
    }
}
