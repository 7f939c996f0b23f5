namespace AvatarForTress
{
    /// <summary>
    /// Whether an avatar is driven by local input or by network data.
    /// </summary>
    public enum TypePlayer
    {
        Local,
        // Other names the player code uses for the local player.
        PlayerAvatar = Local,
        Player = Local,
        Remote
    }
}
