#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement;
using DalriNo;
using DigitalRune.Physics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
#endregion
namespace AvatarForTress
{
    /// <summary>
    /// Almacen de datos de la partida
    /// </summary>
    public static class DataGame
    {
        /// <summary>
        /// Control del numero de sesion unido
        /// </summary>
        public static int numeroSesionUnido = 0;

        /// <summary>
        /// Controla si una sesion fue invitacion y tuvo el problema de la carrera
        /// </summary>
        public static bool datosIniciados = false;

        /// <summary>
        /// Cleared by ResetTablas along with the per-match tables.
        /// </summary>
        public static List<int> identificadorPendiente = new List<int>();

        public const string archivoDatos = "AvatarFortress";

        /// <summary>
        /// Contenedor del top de scores
        /// </summary>
        public static bool scoreActivo = false;
        /// <summary>
        /// The overall score list starts empty, so the high-score screen can draw before any save
        /// is loaded; loading a save replaces it.
        /// </summary>
        public static TopScoreListContainer mScores = new TopScoreListContainer(1, 16);
        /// <summary>
        /// The per-match lists are sized 1x12 for everyone, and 1x6 for each team. ResetTablas
        /// rebuilds them with the same sizes, so both places must be kept in step.
        /// </summary>
        public static TopScoreListContainer mScoresGame = new TopScoreListContainer(1, 12);
        public static TopScoreListContainer mScoresGameTeamBlue = new TopScoreListContainer(1, 6);
        public static TopScoreListContainer mScoresGameTeamRed = new TopScoreListContainer(1, 6);
        public static Dictionary<String, JugadorPuntosPartida> listaUltimaPartida = new Dictionary<string, JugadorPuntosPartida>();
        public static bool muestraListaPartida = false;
        /// <summary>
        /// te indica si se estan moviendo los jugadores en la sala (mientras no iniciada la partida)
        /// </summary>
        public static bool movimientoJugadoresSala = false;
        public static bool dañoCritico = false;
        /// <summary>
        /// Resets the per-match state: new score lists, an empty last-match list, cleared pending
        /// identifiers, and zeroed match points, kills, deaths and match XP. Totals such as xp and
        /// rank are kept.
        /// </summary>
        public static void ResetTablas()
        {
            mScoresGame = new TopScoreListContainer(1, 12);
            mScoresGameTeamBlue = new TopScoreListContainer(1, 6);
            mScoresGameTeamRed = new TopScoreListContainer(1, 6);
            listaUltimaPartida.Clear();
            identificadorPendiente.Clear();

            puntosPartidaActual = 0;
            AbatidosDelJugador = 0;
            muertesDelJugador = 0;
            xpPartidaActual = 0;
        }

        public static String NombreGamertagJugador = "";

        public static int puntoJugadorTotales = 0;
        public static int puntosPartidaActual = 0;
        public static bool cuentaXp = false;
        /// <summary>
        /// Valor del nivel alcanzado
        /// </summary>
        public static int xpPartidaActual = 0;
        /// <summary>
        /// Valor del jugador conseguido
        /// </summary>
        public static int xp = 0;
        /// <summary>
        /// Valor del nivel anterior
        /// </summary>
        public static int anteriorXp = 0;
        /// <summary>
        /// Estos son los puntos de xp v valen para pasar si llegas a 3000 de rango 0 a rango 1
        /// </summary>
        public static int acumulaXp = 0;
        /// <summary>
        /// Estos son los puntos necesarios para el siguiente nivel
        /// </summary>
        public static int xpNextRango = 0;
        /// <summary>
        /// Rango del jugador
        /// </summary>
        public static int rangoPlayer = 0;
        /// <summary>
        /// Rango siguiente a tener
        /// </summary>
        public static int rangoNext = 0;
        /// <summary>
        /// El numero de ves que se a quedado en el mismo rango que el otro es el indicativo del presigio
        /// </summary>
        public static int prestigioPlayer = 0;
        public static int prestigioNextPlayer = 0;
        /// <summary>
        /// Array con las armas bloqueadas. 1 bloqueado 0 true
        /// </summary>
        public static int[] armasBloqueadas = { 0, 1, 1, 1 };
        /// <summary>
        /// Numero de muertes abatidas por el player local en un juego 
        /// </summary>
        public static int AbatidosDelJugador = 0;
        /// <summary>
        /// Numero de muertes que ha sufrido el player local en un juego
        /// </summary>
        public static int muertesDelJugador = 0;
        /// <summary>
        /// Aqui sedescargaran todos los datos de los players en los juegos 
        /// </summary>
        public static List<datosJugadores> DatosAllJugadores = new List<datosJugadores>();
        /// <summary>
        /// Estado del juego para el juego en red
        /// </summary>
        public static GameState gamePlay = GameState.Lobby;
        /// <summary>
        /// Cartel del start para comenzar partida m
        /// </summary>
        public static bool pressStartActive = false;

        public static bool invitacionAceptada = false;

        public static Random Srandom = new System.Random();
        /// <summary>
        /// Modo en el que se esta jugando la partida
        /// </summary>
        public static TypeMacth typeMacthPlaying = TypeMacth.Team_Deathmatch;
        /// <summary>
        /// Comprueba si el player esta jugando en equipo o no
        /// </summary>
        public static bool TeamPlayer = false;
        /// <summary>
        /// Tipo de arma del player local
        /// </summary>
        public static TypeWeapon typeWeaponPlayerLocal = TypeWeapon.Pistola;
        /// <summary>
        /// tipo de arma secundaria del player local
        /// </summary>
        public static TypeWeapon typeWeaponPlayerLocalSecundaria = TypeWeapon.RifleB;
        /// <summary>
        /// Comprueba si el player local lleva la pistola
        /// </summary>
        public static bool playerLocalllevaPistola = true;
        /// <summary>
        /// Velocidad de recarga de las armas
        /// </summary>
        public static int velocidadRecarga = 32;
        /// <summary>
        /// The local player's data starts with null and 0 until it is set later.
        /// </summary>
        public static PlayerData playerDataLocal = new PlayerData(null, 0);
        /// <summary>
        /// Indice del jugador que esta juegando
        /// </summary>
        public static PlayerIndex playerIndex = PlayerIndex.One;
        /// <summary>
        /// Tarjeta de memoria del player
        /// </summary>
        public static SignedInGamer signedJugador = null;
        /// <summary>
        /// Avatar del jugador
        /// </summary>
        public static AvatarDescription avatarDescripcionJugador = null;
        /// <summary>
        /// Comprueba si el player local esta apuntando 
        /// </summary>
        public static bool IsMiraPlayerLocal = false;
        /// <summary>
        /// Zoom del player local
        /// </summary>
        public static float zoomPlayerLocal = 0;
        public static float zoomMiraLocal = 0;
        /// <summary>
        /// Comprueba si el juego esta en pausa
        /// </summary>
        public static bool gameInPaused = false;
        /// <summary>
        /// Compruba si el menu de pausa esta puesto
        /// </summary>
        public static bool inMenuPause = false;
        /// <summary>
        /// Distancia desde el player a un objetivo que se indica
        /// </summary>
        public static float playerTargetDistance = 0;
        /// <summary>
        /// Color para la linea del target
        /// </summary>
        public static Color colorMiraObjetivo = Color.White;
        /// <summary>
        /// Comprueba si el player local esta apuntando
        /// </summary>
        public static bool isPlayerAim = false;
        /// <summary>
        /// Color normal de la mira
        /// </summary>
        public static Color colorMiraNormal = Color.White;
        /// <summary>
        /// Rigido contacto con otro jugador
        /// </summary>
        public static RigidBody rigidContac = null;
        /// <summary>
        /// Nombre del jugador contacto
        /// </summary>
        public static String namePlayerContac = "";
        /// <summary>
        /// Nombre de la posicion del personaje
        /// </summary>
        public static Vector3 positionCharacterText = Vector3.Zero;
        /// <summary>
        /// Altura del Player
        /// </summary>
        public static float heightPlayer = 0;
        /// <summary>
        /// comprueba si el player esta en auto mira
        /// </summary>
        public static bool pintaMiraCruz = true;
        /// <summary>
        /// guarda la posicion del player local
        /// </summary>
        public static Vector3 positionPlayerLocal = Vector3.Zero;
        /// <summary>
        /// volumen de la musica
        /// </summary>
        public static int volumenMusica = 100;
        /// <summary>
        /// volumen del sonido
        /// </summary>
        public static int volumenSonido = 100;
        /// <summary>
        /// sensivilidad del mando
        /// </summary>
        public static float sensivilidadMando = 2.0f;
        //Audio
        public static AudioCategory fxVolumen;
        public static AudioCategory musicVolumen;
        public static Cue musicaMenus;


        //MandoControlInvertido
        /// <summary>
        /// mando invertido
        /// </summary>
        public static bool movimientoInvertido = false;
        /// <summary>
        /// Posiciones para salir deltodos contra todos
        /// </summary>
        public static Vector3[,] zonaSalidaDeatmatch = new Vector3[6, 4];

        public static Vector3[,] zonaSalidaTeamDeatmatch = new Vector3[2, 8];
        /// <summary>
        /// Control de los datos creados al iniciar el juego
        /// </summary>
        public static bool seHaCargadoDatos = false;

        /// <summary>
        /// Control para si la pantalla presentacion esta necesitada
        /// </summary>
        public static bool pantallaScoreActiva = false;

        public static bool bloqueaScore = false;
    }
}
