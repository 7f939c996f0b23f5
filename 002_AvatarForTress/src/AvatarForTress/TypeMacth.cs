/*
 * Match modes with explicit codes: Deathmatch is 0 and Team_Deathmatch is 1.
 */
namespace AvatarForTress
{
    public enum TypeMacth
    {
        Deathmatch = 0,
        Team_Deathmatch = 1
    }
}
