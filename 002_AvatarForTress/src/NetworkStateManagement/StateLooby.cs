/*
 * Internal lobby phases, from EsperandoMasJugadores through Listo, in declared order.
 */
namespace NetworkStateManagement
{
    internal enum StateLooby
    {
        EsperandoMasJugadores,
        Inicio,
        Preparados,
        Listo
    }
}
