// Stands in for Mono.Android: Android (the framework's own resource ids, android.R).

namespace Android
{
    /// <summary>The framework's own resource ids (android.R).</summary>
    public sealed class Resource
    {
        public sealed class Animation
        {
            public const int FadeIn = 17432576;
            public const int FadeOut = 17432577;
            public const int SlideInLeft = 17432578;
            public const int SlideOutRight = 17432579;
        }

        public sealed class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StateFocused = 16842908;
            public const int StatePressed = 16842919;
            public const int StateSelected = 16842913;
            public const int StateChecked = 16842912;
        }
    }
}
