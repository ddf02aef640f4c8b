// Stands in for the Telerik UI for Blazor product: the theme option strings the app passes to components.
namespace Telerik.Blazor
{
    public static class ThemeConstants
    {
        public static class Button
        {
            /// <summary>
            /// The product's class also has Tertiary, Info, Success, Warning, Dark and Light.
            /// </summary>
            public static class ThemeColor
            {
                public const string Base = "base";
                public const string Primary = "primary";
                public const string Secondary = "secondary";
                public const string Error = "error";
            }
        }

        public static class Color
        {
            public const string Error = "error";
        }

        public static class Icon
        {
            public const string Error = "error";
        }

        public static class FontIcon
        {
            public static class Size
            {
                public const string Large = "lg";
            }
        }

        public static class Loader
        {
            public static class Size
            {
                public const string Medium = "md";
            }

            public static class ThemeColor
            {
                public const string Tertiary = "tertiary";
            }
        }
    }
}
