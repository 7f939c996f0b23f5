/*
 * Byte-backed enum naming the kinds of network packet. Member order sets each numeric code, so
 * inserting a member renumbers every member after it.
 */
namespace AvatarForTress
{
    public enum PacketTypes : byte
    {
        NewPlayer,
        PlayerInput,
        PlayerPos,
        PlayerDamage,
        PlayerReaparece,
        GranadaLetal,
        GranadaExtra,
        muertosGranada,
        salidaJugador,
        readyPlayer,
        gamePlay,
        timeAtras,
        PlayerState,
        PlayerJoinReady,
        PlayerSuicidio,
        PlayerChangeWeapon,
        actualizaPlayer,
        timeLobby,
    }
}
