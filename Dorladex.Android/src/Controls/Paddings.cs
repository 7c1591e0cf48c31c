/*
 * Page insets of 20 on each side; Page builds a new MBThickness from them on every read.
 */
namespace Dorladex.Controls
{
    static class Paddings
    {
        public const int PageTop = 20;
        public const int PageBottom = 20;
        public const int PageLeft = 20;
        public static int PageRight = 20;
        public static MBThickness Page
        {
            get { return new MBThickness(PageTop, PageBottom, PageLeft, PageRight); }
        }
    }
}
