/*
 * Defines a two-value enum that tells an intro story from an outro.
 */
namespace UI
{
    public enum StoryType { INTRO, OUTRO }
}
