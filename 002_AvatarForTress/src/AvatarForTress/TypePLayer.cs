/*
 * Distinguishes Local players (value 0) from Remote players (value 1).
 */
namespace AvatarForTress
{
    public enum TypePlayer
    {
        Local,
        Remote
    }
}
