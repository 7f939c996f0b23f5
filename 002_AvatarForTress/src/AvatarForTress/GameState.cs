/*
 * Byte-backed enum listing the game's phases, from Menus through ExitGame.
 */
namespace AvatarForTress
{
    public enum GameState : byte
    {
        Menus,
        Lobby,
        Loading,
        EndLoading,
        Ready,
        CountDown,
        playGame,
        EndGame,
        ExitGame,
    }
}
