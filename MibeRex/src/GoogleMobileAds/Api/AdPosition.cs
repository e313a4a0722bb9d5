namespace GoogleMobileAds.Api
{
    // The positions where a banner ad can appear on the screen.
    public enum AdPosition
    {
        // Banner positioned at top of screen equally centered ([screen width
        // - banner width] / [2]) horizontally.
        Top,

        // Banner positioned at bottom of screen equally centered ([screen width
        // - banner width] / [2]) horizontally.
        Bottom,

        // Banner positioned at top left of screen.
        TopLeft,

        // Banner positioned at top right of screen.
        TopRight,

        // Banner positioned at bottom left of screen.
        BottomLeft,

        // Banner positioned at bottom right of screen.
        BottomRight,

        // Banner positioned at center of screen.
        Center,
    }
}
