/*
 * Plain data structs for player results: JugadorPuntosPartida holds puntuacion, rango, prestigio
 * and an equipoAzul flag, while datosJugadores adds a name, xp counters, next thresholds and
 * per-weapon integers.
 */
namespace AvatarForTress
{
    public struct JugadorPuntosPartida
    {
        public int puntuacion;
        public int rango;
        public int prestigio;
        public bool equipoAzul;
    }

    public struct datosJugadores
    {
        public string nombreJugador;
        public int puntuacion;
        public int xp;
        public int xpNext;
        public int xpAcumula;
        public int xpAnterior;
        public int prestigio;
        public int nextPrestigio;
        public int rango;
        public int nextRango;
        public int RifleB; 
        public int RifleC;
        public int Gun;
        public int Sniper;
    }
}
