namespace AvatarForTress
{
    /// <summary>
    /// Explicit values keep the mode number stable when stored or sent.
    /// </summary>
    public enum TypeMacth
    {
        Deathmatch = 0,
        // Other names the game uses for the free-for-all deathmatch.
        Free_to_all = Deathmatch,
        FreeForAll = Deathmatch,
        Team_Deathmatch = 1
    }
}
