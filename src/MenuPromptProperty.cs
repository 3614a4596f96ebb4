/*
 * Holds a menu prompt's width and whether the mouse selected it.
 */
namespace ScourgeBringer
{
    struct MenuPromptProperty
    {
        public int Width;
        public bool IsMouseSelected;
    }
}
