/*
 * Runs the pre-match lobby of a network session. Update first counts the last match's experience
 * into the level and prestige totals, unlocking weapons and saving when done. It then pumps the
 * session and lets the host step a timed state machine whose changes go out as timeLobby packets.
 * It also picks Deathmatch or Team Deathmatch from the gamer count, reads packets, and loads the
 * gameplay screen once the session plays. HandleInput resends the local player's data on a
 * per-call countdown and runs the weapon picker, whose lock flag comes from the previous Draw.
 * Draw lists the players and the rank, experience and weapon panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Net;
using AvatarForTress;
using Microsoft.Xna.Framework.Audio;
using EasyStorage;
using CustomAvatarAnimation;

namespace NetworkStateManagement
{
    /// <summary>
    /// The looby screen is the in-game component of the network menu system.
    /// It is responsible for displaying all the players currently in the current
    /// network session, both local and remote, and lets you change your weapon
    /// or leave the session.
    /// </summary>
    class LobbyScreen : GameScreen
    {
        #region Fields

        Texture2D backgroundTexture;
        /// <summary>
        /// Lobby state shared by Update, Draw and the packet code. The host advances it with its
        /// own timers; other machines overwrite it from each timeLobby packet, so on a client it
        /// only changes when the host sends.
        /// </summary>
        StateLooby estadoLooby;
        /// <summary>
        /// Countdown shown while Preparados. It is reset to MaxTimeCount (10 s) on entering that
        /// state and on each counted roster change, and reaching zero moves the host to Listo.
        /// </summary>
        TimeSpan timeStartMatch;
        /// <summary>
        /// Countdown shown while Inicio. It starts at MaxtimeWait (15 s), and when it runs out the
        /// host moves to Preparados.
        /// </summary>
        TimeSpan timeWait;
        TimeSpan tiempoAjuste;
        /// <summary>
        /// Most experience moved from the match total into the level bar per Update call. For
        /// example, 1000 earned points take 50 calls to count out, plus one more call that ends the
        /// count.
        /// </summary>
        int cantidadXps = 20;
        /// <summary>
        /// With more gamers than this, six or more, the mode block in Update switches to Team
        /// Deathmatch and splits the gamers into two sides.
        /// </summary>
        int maximoJugadorParaPorEquipos = 5;
        /// <summary>
        /// Below this count the host parks the lobby in EsperandoMasJugadores, and neither
        /// countdown runs.
        /// </summary>
        int minimoJugadoresLive = 2;
        int prograsoXP;
        /// <summary>
        /// Set whenever the host's state or its shown second changes. Update sends one timeLobby
        /// packet at its end and clears the flag, so at most one such packet goes out per call.
        /// </summary>
        bool sincronizaTiempo;
        /// <summary>
        /// Whole-second value last compared, so a packet goes out once per displayed second rather
        /// than on every frame.
        /// </summary>
        int tiempoSegundoAnterior;
        /// <summary>
        /// Popup shown when a level-up clears a weapon lock.
        /// </summary>
        PintaLogro logro;
        /// <summary>
        /// Side sizes from the last team split: temBlue takes the odd gamer, and the first group is
        /// only reassigned while temBlue is below maxPlayerPanel.
        /// </summary>
        int temBlue = 6;
        int temRed = 6;
        int maxPlayerPanel = 6;
        /// <summary>
        /// Roster-change restarts of timeStartMatch still allowed. Entering Preparados already
        /// spends one through the flag set in Update, so later changes can restart the countdown at
        /// most three more times.
        /// </summary>
        int CountMax = 4;
        /// <summary>
        /// Roster-change restarts of timeWait still allowed; each reset of the 15-second wait
        /// spends one.
        /// </summary>
        int CountIniMax =4;
        /// <summary>
        /// Lock flag of the weapon highlighted in the picker. pintaPaneles writes it during Draw
        /// and HandleInput reads it, so it reflects the last drawn frame.
        /// </summary>
        bool bloqueada;
        /// <summary>
        /// Both lengths are sent as whole seconds in a single byte by mandaDatosTime, which they
        /// fit comfortably.
        /// </summary>
        TimeSpan MaxTimeCount = new TimeSpan(0,0,10);
        TimeSpan MaxtimeWait = new TimeSpan(0, 0, 15);

        Texture2D isReadyTexture;
        Texture2D hasVoiceTexture;
        Texture2D isTalkingTexture;
        Texture2D voiceMutedTexture;
        Texture2D lobbyTexture;
        Texture2D lobbyTexture2;
        Texture2D primaryWeapon;

        /// <summary>
        /// Rank art by group. rango maps a level to a group number, and group n sits at index n - 1
        /// of both rank arrays.
        /// </summary>
        Texture2D[] rangoTexture;
        Texture2D[] iconoRangoTexture;
        /// <summary>
        /// Prestige art, indexed by a prestigio table value minus one.
        /// </summary>
        Texture2D[] prestigioTexture;
        Texture2D[] iconoPrestigioTexture;
        Texture2D iconoRangoTextureNext;
       
        Texture2D blanco;
        Texture2D botonA;
        Texture2D botonB;
        Texture2D botonX;
        Texture2D cruceta;
        Texture2D selectorArma;
        Texture2D weaponRifleB;
        Texture2D weaponGun;
        Texture2D weaponGunLocked;
        Texture2D weaponRifleC;
        Texture2D weaponRifleCLocked;
        Texture2D WeaponSniper;
        Texture2D WeaponSniperLocked;
        /// <summary>
        /// True while the weapon picker is open. X opens it, and confirming an unlocked weapon
        /// closes it.
        /// </summary>
        bool menuCambioArmaActivo;
        /// <summary>
        /// Weapon highlighted in the picker, as a TypeWeapon value. It also selects the stats shown
        /// in the bars and keeps its last value after the picker closes.
        /// </summary>
        int rotaArma=(int)DataGame.typeWeaponPlayerLocalSecundaria;
        int difereciaXP;
        /// <summary>
        /// Renders the local player's avatar from DataGame.avatarDescripcionJugador. It is advanced
        /// in Update and drawn after the sprite batch in Draw.
        /// </summary>
        RRAvatarHelp avatarRender;
        /// <summary>
        /// Share of the current level bar that is filled, computed as acumulaXp * 100 /
        /// xpNextRango; for example, 1225 of 4900 gives 25.
        /// </summary>
        float distanciaNextRango;
        int xpNextRango;
        /// <summary>
        /// HandleInput calls left before the local player's actualizaPlayer packet is sent again; a
        /// value of zero or less sends on the next call.
        /// </summary>
        int tiempoActualiza;
        /// <summary>
        /// Maps a level from 1 to 50 (index level - 1) to a rank art group. Levels 1 to 3 give
        /// group 1 and texture index 0, level 48 gives 16, level 49 gives 17 and level 50 gives 18,
        /// matching the eighteen rank textures. Its length, 50, is also the level cap Update
        /// checks.
        /// </summary>
        int[] rango = { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5, 5, 6, 6, 6, 7, 7, 7, 8, 8, 8, 9, 9, 9, 10, 10, 10, 11, 11, 11, 12, 12, 12, 13, 13, 13, 14, 14, 14, 15, 15, 15, 16, 16, 16, 17, 18 };
        /// <summary>
        /// Maps a prestige level (index level - 1) to a prestige art group for display. Update also
        /// reads it at index prestigioPlayer as the multiplier of the 2000-point bonus in each
        /// level's requirement, and its last index, 5, is the prestige cap.
        /// </summary>
        int[] prestigio = { 1, 2, 3, 4, 5, 5 };

        /// <summary>
        /// Mode label drawn at the top of the lobby, kept in step with DataGame.typeMacthPlaying.
        /// </summary>
        String textTypeMatch = "";

        /// <summary>
        /// Set to null after a NetworkException; Update and procesaLosPaquetes check for that.
        /// </summary>
        NetworkSession networkSession;
        bool _preparadoEntra;
        /// <summary>
        /// Cleared when a salidaJugador packet is read. While it is set and the state is Listo, the
        /// lobby shows a waiting message, and only the local gamer's ready flag can start the
        /// match.
        /// </summary>
        bool esperaDatos = true;
        /// <summary>
        /// One writer and one reader are reused for every packet this screen sends and receives.
        /// </summary>
        PacketWriter packetWriter = new PacketWriter();
        PacketReader packetReader = new PacketReader();

        /// <summary>
        /// Gamer count when the screen was built; it sets the resend interval for actualizaPlayer.
        /// </summary>
        int posicionNetwork;
        /// <summary>
        /// Weapon stats indexed by TypeWeapon cast to int; the picker and stat bars only use the
        /// four weapons filled in the constructor.
        /// </summary>
        Weapon[] caracteristicasArmas;
        TimeSpan tiempoLista;
        /// <summary>
        /// Scratch width in pixels for the bars drawn by pintaPaneles.
        /// </summary>
        float largoLinea;
        /// <summary>
        /// Experience moved into the level bar by the latest Update call; a value of zero or less
        /// ends the count.
        /// </summary>
        int resta = 10;
        int partidas;
        bool cuentaXp;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public LobbyScreen(NetworkSession networkSession)
        {
            
            // A zero requirement would divide by zero in the percentage below and in Update, so a
            // missing value becomes 2500.
            if (DataGame.xpNextRango == 0)
            {
                DataGame.xpNextRango = 2500;
            }
            this.networkSession = networkSession;

            TransitionOnTime = TimeSpan.FromSeconds(.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            // The resend interval grows with the session at 20 HandleInput calls per gamer; for
            // example, 3 gamers give 60 calls before the first actualizaPlayer packet.
            posicionNetwork = networkSession.AllGamers.Count;
            tiempoActualiza = posicionNetwork*20;
            PressStart.pintaTitulo = false;
            // Each entry starts as Deathmatch. The mode block in Update switches to Team
            // Deathmatch only in Preparados or Listo with more than five gamers.
            DataGame.gamePlay = GameState.Lobby;
            DataGame.typeMacthPlaying = TypeMacth.Deathmatch;
            avatarRender = new RRAvatarHelp();
            avatarRender.SetDescriptionAvatar(DataGame.avatarDescripcionJugador);
            // Eight slots, so any TypeWeapon cast to int can index the array; slots not filled
            // here stay null.
            caracteristicasArmas = new Weapon[8];
            caracteristicasArmas[(int)TypeWeapon.RifleB] = new WeaponRifleB();
            caracteristicasArmas[(int)TypeWeapon.RifleC] = new WeaponRifleC();
            caracteristicasArmas[(int)TypeWeapon.Gun] = new WeaponGun();
            caracteristicasArmas[(int)TypeWeapon.Sniper] = new WeaponSnipe();
            logro = new PintaLogro();
            // Initial bar fill for pintaPaneles, taken from the stored progress toward the next
            // level.
            distanciaNextRango = DataGame.acumulaXp * 100 / DataGame.xpNextRango;
            tiempoLista = MaxTimeCount;
            estadoLooby = StateLooby.Inicio;
            textTypeMatch = "Deathmatch";
            CountMax = 4;
            // Both timers start full. tiempoSegundoAnterior starts at 0, so the first counted tick
            // (14 s left) differs from it and sends a timeLobby packet.
            timeWait = MaxtimeWait;
            timeStartMatch = MaxTimeCount;
            tiempoSegundoAnterior = 0;
            sincronizaTiempo = false;
            tiempoAjuste = new TimeSpan(0, 0, 0);
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                esperaDatos = true;
            }
            // Voice is opened to each remote gamer that already carries PlayerData, and a failure
            // on one gamer is swallowed so the rest are still set. In team games the other side is
            // muted again just before gameplay loads.
            LocalNetworkGamer gamerLocal = networkSession.LocalGamers[0];
            foreach (NetworkGamer gamer in networkSession.RemoteGamers)
            {
                PlayerData playerData = gamer.Tag as PlayerData;
                try
                {
                    if (playerData != null)
                    {
                        gamerLocal.EnableSendVoice(gamer, true);
                    }
                }
                catch { }
            }
            // A cue that exists but has stopped is replaced by a fresh one from the sound bank,
            // since an XACT cue cannot be played again once it has played. A missing cue is
            // fetched and started.
            if (DataGame.musicaMenus != null)
            {
                if (!DataGame.musicaMenus.IsPlaying)
                {
                    DataGame.musicaMenus = AvatarForTress.AvatarForTress.soundBank.GetCue("musicaMenus");
                    DataGame.musicaMenus.Play();
                }
            }
            else
            {
                DataGame.musicaMenus = AvatarForTress.AvatarForTress.soundBank.GetCue("musicaMenus");
                
                if (!DataGame.musicaMenus.IsPlaying)
                {
                    DataGame.musicaMenus.Play();
                }
            }
            // Rich presence is set only for a signed-in, non-guest profile with a non-empty stored
            // name; the mode is set from a numeric value cast to GamerPresenceMode.
            if(DataGame.signedJugador != null && !DataGame.signedJugador.IsGuest && DataGame.NombreGamertagJugador != "")
            DataGame.signedJugador.Presence.PresenceMode = (GamerPresenceMode)43;
        }


        /// <summary>
        /// Loads graphics content.
        /// </summary>
        public override void LoadContent()
        {
            // Loads from the game's shared ContentManager, which returns its cached instance when
            // the same asset name is loaded again.
            ContentManager content = ScreenManager.Game.Content;

            backgroundTexture =
                content.Load<Texture2D>(@"Menus/Fondo");
            isReadyTexture =
                content.Load<Texture2D>(@"chat_ready");
            hasVoiceTexture =
                content.Load<Texture2D>(@"chat_able");
            isTalkingTexture =
                content.Load<Texture2D>(@"chat_talking");
            voiceMutedTexture =
                content.Load<Texture2D>(@"chat_mute");
            lobbyTexture =
               content.Load<Texture2D>(@"Menus/Lobby");
            lobbyTexture2 =
               content.Load<Texture2D>(@"Menus/Lobby2");
            primaryWeapon =
                content.Load<Texture2D>(@"Menus/LobbyGun");
            // Eighteen rank groups: sixteen cover three levels each (1 to 48), and levels 49 and
            // 50 have art of their own. Index n - 1 holds the group n that rango returns.
            rangoTexture = new Texture2D[18];
            iconoRangoTexture = new Texture2D[18];
            rangoTexture[0] = content.Load<Texture2D>(@"Menus/Rank1_2_3");
            iconoRangoTexture[0] = content.Load<Texture2D>(@"Menus/IconoRank1_2_3");
            rangoTexture[1] = content.Load<Texture2D>(@"Menus/Rank4_5_6");
            iconoRangoTexture[1] = content.Load<Texture2D>(@"Menus/IconoRank4_5_6");
            rangoTexture[2] = content.Load<Texture2D>(@"Menus/Rank7_8_9");
            iconoRangoTexture[2] = content.Load<Texture2D>(@"Menus/IconoRank7_8_9");
            rangoTexture[3] = content.Load<Texture2D>(@"Menus/Rank10_11_12");
            iconoRangoTexture[3] = content.Load<Texture2D>(@"Menus/IconoRank10_11_12");
            rangoTexture[4] = content.Load<Texture2D>(@"Menus/Rank13_14_15");
            iconoRangoTexture[4] = content.Load<Texture2D>(@"Menus/IconoRank13_14_15");
            rangoTexture[5] = content.Load<Texture2D>(@"Menus/Rank16_17_18");
            iconoRangoTexture[5] = content.Load<Texture2D>(@"Menus/IconoRank16_17_18");
            rangoTexture[6] = content.Load<Texture2D>(@"Menus/Rank19_20_21");
            iconoRangoTexture[6] = content.Load<Texture2D>(@"Menus/IconoRank19_20_21");
            rangoTexture[7] = content.Load<Texture2D>(@"Menus/Rank22_23_24");
            iconoRangoTexture[7] = content.Load<Texture2D>(@"Menus/IconoRank22_23_24");
            rangoTexture[8] = content.Load<Texture2D>(@"Menus/Rank25_26_27");
            iconoRangoTexture[8] = content.Load<Texture2D>(@"Menus/IconoRank25_26_27");
            rangoTexture[9] = content.Load<Texture2D>(@"Menus/Rank28_29_30");
            iconoRangoTexture[9] = content.Load<Texture2D>(@"Menus/IconoRank28_29_30");
            rangoTexture[10] = content.Load<Texture2D>(@"Menus/Rank31_32_33");
            iconoRangoTexture[10] = content.Load<Texture2D>(@"Menus/IconoRank31_32_33");
            rangoTexture[11] = content.Load<Texture2D>(@"Menus/Rank34_35_36");
            iconoRangoTexture[11] = content.Load<Texture2D>(@"Menus/IconoRank34_35_36");
            rangoTexture[12] = content.Load<Texture2D>(@"Menus/Rank37_38_39");
            iconoRangoTexture[12] = content.Load<Texture2D>(@"Menus/IconoRank37_38_39");
            rangoTexture[13] = content.Load<Texture2D>(@"Menus/Rank40_41_42");
            iconoRangoTexture[13] = content.Load<Texture2D>(@"Menus/IconoRank40_41_42");
            rangoTexture[14] = content.Load<Texture2D>(@"Menus/Rank43_44_45");
            iconoRangoTexture[14] = content.Load<Texture2D>(@"Menus/IconoRank43_44_45");
            rangoTexture[15] = content.Load<Texture2D>(@"Menus/Rank46_47_48");
            iconoRangoTexture[15] = content.Load<Texture2D>(@"Menus/IconoRank46_47_48");
            rangoTexture[16] = content.Load<Texture2D>(@"Menus/Rank49");
            iconoRangoTexture[16] = content.Load<Texture2D>(@"Menus/IconoRank49");
            rangoTexture[17] = content.Load<Texture2D>(@"Menus/Rank50");
            iconoRangoTexture[17] = content.Load<Texture2D>(@"Menus/IconoRank50");
            // Placeholder until pintaPaneles picks the icon for rangoNext.
            iconoRangoTextureNext = iconoRangoTexture[10];
            // Five prestige groups, indexed by a prestigio value minus one, so values 1 to 5 map
            // to indices 0 to 4.
            prestigioTexture = new Texture2D[5];
            iconoPrestigioTexture = new Texture2D[5];
            prestigioTexture[0] = content.Load<Texture2D>(@"Menus/RankPrestigio1");
            prestigioTexture[1] = content.Load<Texture2D>(@"Menus/RankPrestigio2");
            prestigioTexture[2] = content.Load<Texture2D>(@"Menus/RankPrestigio3");
            prestigioTexture[3] = content.Load<Texture2D>(@"Menus/RankPrestigio4");
            prestigioTexture[4] = content.Load<Texture2D>(@"Menus/RankPrestigio4");
            iconoPrestigioTexture[0] = content.Load<Texture2D>(@"Menus/IconoRankPrestigio1");
            iconoPrestigioTexture[1] = content.Load<Texture2D>(@"Menus/IconoRankPrestigio2");
            iconoPrestigioTexture[2] = content.Load<Texture2D>(@"Menus/IconoRankPrestigio3");
            iconoPrestigioTexture[3] = content.Load<Texture2D>(@"Menus/IconoRankPrestigio4");
            iconoPrestigioTexture[4] = content.Load<Texture2D>(@"Menus/IconoRankPrestigio4");
            blanco = content.Load<Texture2D>(@"Menus/BarraBlanca01");

            botonB = content.Load<Texture2D>(@"menus/botonB");
            botonX = content.Load<Texture2D>(@"menus/botonX");
            botonA = content.Load<Texture2D>(@"menus/botonA");
            cruceta = content.Load<Texture2D>(@"menus/BotonCruceta");
            weaponRifleB = content.Load<Texture2D>(@"menus/LobbyRifleB");
            weaponRifleC = content.Load<Texture2D>(@"menus/LobbyRifleC");
            weaponRifleCLocked = content.Load<Texture2D>(@"menus/LobbyRifleCCandado");
            weaponGun = content.Load<Texture2D>(@"menus/LobbyGun");
            weaponGunLocked = content.Load<Texture2D>(@"menus/LobbyGunCandado");
            WeaponSniper = content.Load<Texture2D>(@"menus/LobbySniper");
            WeaponSniperLocked = content.Load<Texture2D>(@"menus/LobbySniperCandado");
            selectorArma = content.Load<Texture2D>(@"menus/SelectorArmaA");
            // The unlock popup loads its own assets from the same manager.
            logro.load(content);
        }

        /// <summary>
        /// Updates the lobby screen: counts the experience earned in the last match,
        /// runs the host's countdowns and shares them with the other players.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Nothing runs while the screen is leaving or after the session was lost.
            if (!IsExiting && networkSession != null)
            {
                if (tiempoAjuste == TimeSpan.Zero)
                {
                    tiempoAjuste = gameTime.TotalGameTime;
                }
                // Experience is counted only while some level or prestige value is below its cap.
                // Once both level values reach 50 and both prestige values reach 5, earned points
                // stay in xpPartidaActual.
                if (DataGame.rangoPlayer < rango.Length || DataGame.prestigioPlayer < prestigio.Length - 1 || DataGame.rangoNext < rango.Length || DataGame.prestigioNextPlayer < prestigio.Length - 1)
                {
                    // DataGame.cuentaXp is set outside this screen. The count takes one step per
                    // Update until the else branch below clears the flag.
                    if (DataGame.cuentaXp)
                    {
                        // Picks this step's amount: at most cantidadXps, and never past the
                        // current requirement. For example, 50 left with acumulaXp at 2490 of 2500
                        // gives resta 10, leaving 40 for the next level.
                        if (DataGame.xpPartidaActual > cantidadXps)
                        {
                            if (DataGame.acumulaXp + cantidadXps <= DataGame.xpNextRango)
                            {
                                DataGame.xpPartidaActual -= cantidadXps;
                                resta = cantidadXps;
                            }
                            else
                            {
                                resta = DataGame.xpNextRango - DataGame.acumulaXp;
                                DataGame.xpPartidaActual -= resta;
                            }
                        }
                        else
                        {
                            // Twenty or fewer left: move all of it, again stopping at the
                            // requirement. When nothing is left, resta becomes 0, which ends the
                            // count on this call.
                            resta = DataGame.xpPartidaActual;
                            if (DataGame.acumulaXp + resta <= DataGame.xpNextRango)
                            {
                                DataGame.xpPartidaActual -= resta;
                            }
                            else
                            {
                                resta = DataGame.xpNextRango - DataGame.acumulaXp;
                                DataGame.xpPartidaActual -= resta;
                            }
                        }
                        // A positive step is added both to the lifetime total xp and to the level
                        // bar acumulaXp.
                        if (DataGame.xpPartidaActual >= 0 && resta > 0)
                        {
                            DataGame.xp += MathHelper.Clamp(resta, 0, int.MaxValue);
                            DataGame.acumulaXp += MathHelper.Clamp(resta, 0, int.MaxValue);
                            distanciaNextRango = DataGame.acumulaXp * 100 / DataGame.xpNextRango;
                            // A level-up happens once the bar reaches its requirement; the
                            // non-zero check keeps an unset requirement from counting as reached.
                            if ((DataGame.rangoPlayer < rango.Length || DataGame.prestigioPlayer < prestigio.Length - 1 || DataGame.rangoNext < rango.Length || DataGame.prestigioNextPlayer < prestigio.Length - 1) && DataGame.acumulaXp >= DataGame.xpNextRango && DataGame.xpNextRango != 0)
                            {
                                // Advances one level; rangoNext passing 50 means the top level was
                                // just reached.
                                DataGame.rangoPlayer = DataGame.rangoNext;
                                DataGame.rangoNext++;

                                // Past level 50 with prestige to spare: move up one prestige and
                                // restart at level 1. For example, prestige 0 with next 1 becomes
                                // prestige 1 with next 2, at levels 1 and 2. When the next
                                // prestige would pass 5, every value is pinned at its cap instead.
                                if (DataGame.rangoNext > rango.Length && DataGame.prestigioPlayer < prestigio.Length - 1)
                                {
                                    DataGame.prestigioPlayer = DataGame.prestigioNextPlayer;
                                    DataGame.prestigioNextPlayer++;
                                    if (DataGame.prestigioNextPlayer > prestigio.Length - 1)
                                    {
                                        DataGame.prestigioPlayer = prestigio.Length - 1;
                                        DataGame.prestigioNextPlayer = prestigio.Length - 1;
                                        DataGame.rangoPlayer = rango.Length;
                                        DataGame.rangoNext = rango.Length;
                                    }
                                    else
                                    {
                                        DataGame.rangoPlayer = 1;
                                        DataGame.rangoNext = 2;
                                    }
                                }
                                else if (DataGame.prestigioPlayer >= prestigio.Length - 1)
                                {
                                    DataGame.prestigioPlayer = prestigio.Length - 1;
                                    DataGame.prestigioNextPlayer = prestigio.Length - 1;
                                    DataGame.rangoPlayer = rango.Length;
                                    DataGame.rangoNext = rango.Length;
                                }

                                // anteriorXp records the lifetime total at this level-up, so the
                                // NEXT label (xpNextRango + anteriorXp) shows the total at which
                                // the next level comes.
                                DataGame.anteriorXp = DataGame.xp;
                                DataGame.acumulaXp = 0;
                                // Requirement for the new level is 2500 + 200 times the rank group
                                // + 2000 times prestigio[prestigioPlayer]. For example, level 4 at
                                // prestige 0 gives 2500 + 2*200 + 2000*1 = 4900. rangoPlayer must
                                // be between 1 and 50 here.
                                DataGame.xpNextRango = 2500 + rango[DataGame.rangoPlayer - 1] * 200 + (2000 * prestigio[DataGame.prestigioPlayer]);
                                distanciaNextRango = DataGame.acumulaXp * 100 / DataGame.xpNextRango;
                                // Levels 5, 10 and 15 clear the lock flags (1 means locked) of
                                // weapon slots 1, 2 and 3. Each check is separate, so one level-up
                                // can clear several, and the popup keeps the last name written.
                                // The prestige reset to level 1 does not touch these flags here.
                                if (DataGame.rangoPlayer >= 5 && DataGame.armasBloqueadas[1] == 1)
                                {
                                    DataGame.armasBloqueadas[1] = 0;
                                    logro.textoLogro = "Assault rifle C";
                                    logro.LogroActive = true;
                                    logro.PlaySonud();
                                }
                                if (DataGame.rangoPlayer >= 10 && DataGame.armasBloqueadas[2] == 1)
                                {
                                    DataGame.armasBloqueadas[2] = 0;
                                    logro.textoLogro = "Shotgun";
                                    logro.LogroActive = true;
                                    logro.PlaySonud();
                                }
                                if (DataGame.rangoPlayer >= 15 && DataGame.armasBloqueadas[3] == 1)
                                {
                                    DataGame.armasBloqueadas[3] = 0;
                                    logro.textoLogro = "Sniper rifle";
                                    logro.LogroActive = true;
                                    logro.PlaySonud();
                                }
                            }
                        }
                        else
                        {
                            // Counting is over. The bar is recomputed, and a snapshot of this
                            // player's totals and lock flags replaces any entry with the same
                            // gamertag in DataGame.DatosAllJugadores.
                            DataGame.cuentaXp = false;
                            distanciaNextRango = DataGame.acumulaXp * 100 / DataGame.xpNextRango;
                            datosJugadores jugadorFin = new datosJugadores();
                            jugadorFin.xp = DataGame.xp;
                            jugadorFin.xpNext = DataGame.xpNextRango;
                            jugadorFin.xpAcumula = DataGame.acumulaXp;
                            jugadorFin.xpAnterior = DataGame.anteriorXp;
                            jugadorFin.puntuacion = DataGame.puntoJugadorTotales;
                            jugadorFin.nombreJugador = DataGame.signedJugador.Gamertag;
                            jugadorFin.rango = DataGame.rangoPlayer;
                            jugadorFin.nextRango = DataGame.rangoNext;
                            jugadorFin.prestigio = DataGame.prestigioPlayer;
                            jugadorFin.nextPrestigio = DataGame.prestigioNextPlayer;
                            jugadorFin.RifleB = DataGame.armasBloqueadas[0];
                            jugadorFin.RifleC = DataGame.armasBloqueadas[1];
                            jugadorFin.Gun = DataGame.armasBloqueadas[2];
                            jugadorFin.Sniper = DataGame.armasBloqueadas[3];
                            for (int i = 0; i < DataGame.DatosAllJugadores.Count; i++)
                            {
                                if (DataGame.DatosAllJugadores[i].nombreJugador == jugadorFin.nombreJugador)
                                {
                                    DataGame.DatosAllJugadores.Remove(DataGame.DatosAllJugadores[i]);
                                }
                            }
                            DataGame.DatosAllJugadores.Add(jugadorFin);
                            // No save is written in trial mode.
                            if (!Guide.IsTrialMode)
                                AvatarForTress.AvatarForTress.saveDevice.Save("AvatarFortress", "AvatarFortress", AvatarForTress.AvatarForTress.salvaDatosJuego);
                        }
                    }
                }
                // The unlock popup runs its own timer only while it is shown.
                if (logro.LogroActive)
                {
                    logro.update(gameTime);
                }

                // A NetworkException from the session disposes it and removes this screen; the
                // null check below then stops the rest of this call.
                try
                {
                    // Pumps the session first, so the gamer lists and the packets read later in
                    // this call are current.
                    networkSession.Update();
                    avatarRender.Update(gameTime);
                    // Host-only timer machine, run while the session is still in the lobby. Inicio
                    // counts timeWait down and Preparados counts timeStartMatch down. Listo leads
                    // to StartGame further below, and dropping below two gamers parks the lobby in
                    // EsperandoMasJugadores.
                    if (networkSession.IsHost && networkSession.SessionState == NetworkSessionState.Lobby)
                    {
                        if (estadoLooby == StateLooby.Inicio)
                        {
                            if (networkSession.AllGamers.Count >= minimoJugadoresLive)
                            {
                                timeWait -= gameTime.ElapsedGameTime;
                                // A roster change, flagged in DataGame.movimientoJugadoresSala,
                                // restarts the 15-second wait while CountIniMax (4) lasts.
                                if (DataGame.movimientoJugadoresSala && CountIniMax > 0)
                                {
                                    timeWait = MaxtimeWait;
                                    DataGame.movimientoJugadoresSala = false;
                                    CountIniMax--;
                                }
                                // TimeSpan.Seconds is the whole-second part, so this fires once
                                // per second; for example, 15 s minus one frame reads 14 and sends
                                // a packet.
                                if (timeWait.Seconds != tiempoSegundoAnterior)
                                {
                                    sincronizaTiempo = true;
                                    tiempoSegundoAnterior = timeWait.Seconds;
                                }
                                // Wait over: hide the last-match list and enter Preparados with a
                                // full 10-second countdown. Setting movimientoJugadoresSala makes
                                // the mode block below split the players on this same call, which
                                // also spends one CountMax and restarts the countdown.
                                if (timeWait <= TimeSpan.Zero)
                                {
                                    sincronizaTiempo = true;
                                    DataGame.muestraListaPartida = false;
                                    timeStartMatch = MaxTimeCount;
                                    estadoLooby = StateLooby.Preparados;
                                    DataGame.movimientoJugadoresSala = true;
                                }
                            }
                            else {
                                // Only an actual change of state is sent.
                                if (estadoLooby != StateLooby.EsperandoMasJugadores)
                                {
                                    sincronizaTiempo = true;
                                }
                                estadoLooby = StateLooby.EsperandoMasJugadores;
                                
                            }
                        }
                        else
                            if (estadoLooby == StateLooby.EsperandoMasJugadores && networkSession.AllGamers.Count >= minimoJugadoresLive)
                        {
                            estadoLooby = StateLooby.Inicio;
                            timeWait = MaxtimeWait;
                            tiempoSegundoAnterior = timeWait.Seconds;
                            sincronizaTiempo = true;
                        }

                        // Losing gamers during the start countdown parks the lobby in
                        // EsperandoMasJugadores.
                        if (estadoLooby == StateLooby.Preparados || estadoLooby == StateLooby.EsperandoMasJugadores)
                        {
                            if (networkSession.AllGamers.Count < minimoJugadoresLive)
                            {
                                if (estadoLooby != StateLooby.EsperandoMasJugadores)
                                {
                                    sincronizaTiempo = true;
                                }
                                estadoLooby = StateLooby.EsperandoMasJugadores;
                               
                            }
                            else if (estadoLooby == StateLooby.EsperandoMasJugadores)
                            {
                                estadoLooby = StateLooby.Preparados;
                                timeStartMatch = MaxTimeCount;
                                sincronizaTiempo = true;
                                tiempoSegundoAnterior = timeStartMatch.Seconds;
                            }
                            else
                            {
                                // Counts the start countdown down. At zero the host enters Listo,
                                // and the session branch near the end of Update calls StartGame.
                                timeStartMatch -= gameTime.ElapsedGameTime;
                                if (timeStartMatch.Seconds != tiempoSegundoAnterior)
                                {
                                    sincronizaTiempo = true;
                                    tiempoSegundoAnterior = timeStartMatch.Seconds;
                                }
                                if (timeStartMatch <= TimeSpan.Zero)
                                {
                                    estadoLooby = StateLooby.Listo;
                                    sincronizaTiempo = true;
                                }
                            }
                        }
                    }


                    // Mode choice runs on every machine, host or not, once the state is Preparados
                    // or Listo, whether that state was set locally or taken from timeLobby.
                    if (estadoLooby == StateLooby.Preparados || estadoLooby == StateLooby.Listo)
                    {
                        if (networkSession.SessionState == NetworkSessionState.Lobby)
                        {
                            // More than five gamers means Team Deathmatch. On a flagged roster
                            // change, AllGamers is split in list order: with 7 gamers temRed is 3
                            // and temBlue is 4, so the first four with PlayerData get teamPlayer
                            // false and the rest true.
                            if (networkSession.AllGamers.Count > maximoJugadorParaPorEquipos)
                            {
                                if (DataGame.movimientoJugadoresSala)
                                {
                                    sincronizaTiempo = true;

                                    DataGame.movimientoJugadoresSala = false;
                                    DataGame.muestraListaPartida = false;
                                    // Each flagged change restarts the 10-second countdown while
                                    // CountMax lasts.
                                    if (CountMax > 0)
                                    {
                                        CountMax--;
                                        timeStartMatch = MaxTimeCount;
                                        sincronizaTiempo = true;
                                        tiempoSegundoAnterior = timeStartMatch.Seconds;
                                    }
                                    // Draw reads the label, so it follows the mode.
                                    DataGame.typeMacthPlaying = TypeMacth.Team_Deathmatch;
                                    textTypeMatch = "Team Deathmatch";
                                    int playersCount = networkSession.AllGamers.Count;
                                    temRed = playersCount / 2;
                                    temBlue = playersCount - temRed;
                                    int mitad = 0;
                                    foreach (NetworkGamer gamer in networkSession.AllGamers)
                                    {
                                        PlayerData playerData = gamer.Tag as PlayerData;
                                        if (playerData != null)
                                        {
                                            if ((++mitad) <= temBlue)
                                            {
                                                // temBlue reaches maxPlayerPanel at 11 gamers; from
                                                // there on, the first group keeps whatever flag it
                                                // already had.
                                                if (temBlue < maxPlayerPanel)
                                                {
                                                    playerData.teamPlayer = false;
                                                }
                                            }
                                            else
                                            {
                                                playerData.teamPlayer = true;
                                            }
                                            // The local gamer's side is mirrored into
                                            // DataGame.TeamPlayer, which is read before gameplay
                                            // loads to mute the other side.
                                            if (gamer.IsLocal)
                                            {
                                                DataGame.TeamPlayer = playerData.teamPlayer;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Five or fewer gamers means Deathmatch; a flagged change still
                                // restarts the countdown while CountMax lasts.
                                if (DataGame.movimientoJugadoresSala)
                                {
                                    DataGame.movimientoJugadoresSala = false;
                                    sincronizaTiempo = true;
                                    if (CountMax > 0)
                                    {
                                        CountMax--;
                                        timeStartMatch = MaxTimeCount;
                                        sincronizaTiempo = true;
                                        tiempoSegundoAnterior = timeStartMatch.Seconds;
                                    }
                                }
                                DataGame.typeMacthPlaying = TypeMacth.Deathmatch;
                                textTypeMatch = "Deathmatch";

                            }

                        }
                        else
                        {

                            // Session already in Playing state: in team mode, once the state is
                            // Preparados, the local gamer joins the side with fewer remote gamers,
                            // or the side with none. For example, 2 remote on false and 3 on true
                            // gives false, and a tie gives true.
                            if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                            {
                                if (estadoLooby == StateLooby.Preparados)
                                {
                                    int redplayercount = 0;
                                    int blueplayercount = 0;
                                    PlayerData miPlayer = null;
                                    PlayerData remotePlayer = null;
                                    foreach (NetworkGamer gamer in networkSession.AllGamers)
                                    {
                                        if (!gamer.IsLocal)
                                        {
                                            remotePlayer = gamer.Tag as PlayerData;
                                            if (remotePlayer != null)
                                            {
                                                if (!remotePlayer.teamPlayer)
                                                {
                                                    blueplayercount++;
                                                }
                                                else
                                                    redplayercount++;
                                            }
                                        }
                                        else
                                            miPlayer = gamer.Tag as PlayerData;
                                    }
                                    if (miPlayer != null)
                                    {
                                        if (blueplayercount == 0 || redplayercount == 0)
                                        {
                                            if (blueplayercount == 0)
                                            {
                                                miPlayer.teamPlayer = false;
                                                DataGame.TeamPlayer = false;
                                            }
                                            else
                                            {
                                                miPlayer.teamPlayer = true;
                                                DataGame.TeamPlayer = true;
                                            }
                                        }
                                        else if (blueplayercount < redplayercount)
                                        {
                                            miPlayer.teamPlayer = false;
                                            DataGame.TeamPlayer = false;
                                        }
                                        else
                                        {
                                            miPlayer.teamPlayer = true;
                                            DataGame.TeamPlayer = true;
                                        }
                                        // Zeroing the interval makes the next HandleInput call
                                        // send actualizaPlayer with the new side at once.
                                        tiempoActualiza = 0;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (NetworkException e)
                {
                    Console.WriteLine("Network failed to update:  " + e.ToString());

                    if (networkSession != null)
                    {
                        networkSession.Dispose();
                        networkSession = null;
                        // Without its session the lobby can neither draw nor take input.
                        ScreenManager.RemoveScreen(this);
                    }
                }
                // Packets are read even after a failed update; the method checks for a null
                // session itself.
                procesaLosPaquetes();

                if (networkSession == null)
                {
                    return;
                }

                // Once the session plays, the match starts when the local gamer is ready, or when
                // a salidaJugador packet has arrived and the state is Listo.
                if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    if (networkSession.LocalGamers[0].IsReady || (!esperaDatos && estadoLooby == StateLooby.Listo))
                    {
                        // Menu music stops at once, and the shared tables are reset and a
                        // collection forced before the match screen loads.
                        if (DataGame.musicaMenus != null && DataGame.musicaMenus.IsPlaying)
                        {
                            DataGame.musicaMenus.Stop(AudioStopOptions.Immediate);
                        }
                        DataGame.ResetTablas();
                        GC.Collect();
                        // In team games, voice stops being sent to remote gamers on the other
                        // side; an exception on one gamer is swallowed.
                        if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                        {
                            LocalNetworkGamer gamerLocal = networkSession.LocalGamers[0];
                            foreach (NetworkGamer gamer in networkSession.RemoteGamers)
                            {
                                PlayerData playerData = gamer.Tag as PlayerData;
                                try
                                {
                                    if (playerData != null)
                                    {
                                        if (DataGame.TeamPlayer != playerData.teamPlayer)
                                        {
                                            gamerLocal.EnableSendVoice(gamer, false);
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        // Hands the same session to the gameplay screen through the loading
                        // screen.
                        LoadingScreen.Load(ScreenManager, true, DataGame.playerIndex,
                                           new GamePlayFortress(ScreenManager, networkSession));
                    }
                }
                else
                {
                    // Host still in the lobby: Listo calls StartGame, which moves the session to
                    // Playing, so the branch above runs on later calls.
                    if (networkSession.IsHost)
                    {
                        if (estadoLooby == StateLooby.Listo)
                        {
                            networkSession.StartGame();
                        }

                    }
                }
                // Sent last, so the one packet carries the final state and seconds of this call.
                if (sincronizaTiempo)
                {
                    sincronizaTiempo = false;
                  mandaDatosTime();
                }
                
            }
        }

        /// <summary>
        /// Envia los datos actualizados por el host del tiempo
        /// </summary>
         public void mandaDatosTime()
        {
            // Only the host sends. The cast to LocalNetworkGamer skips sending if the host gamer
            // is not local here.
            if (networkSession.IsHost)
            {
                LocalNetworkGamer gamer;
                gamer = networkSession.Host as LocalNetworkGamer;
                if (gamer != null)
              {
                      // Packet layout is type, state, timeWait seconds and timeStartMatch seconds,
                      // one byte each. Reliable in-order delivery keeps state changes in sequence,
                      // and procesaLosPaquetes reads the fields in the same order.
                      packetWriter.Write((byte)PacketTypes.timeLobby);
                      packetWriter.Write((byte)estadoLooby);
                      packetWriter.Write((byte)timeWait.Seconds);
                      packetWriter.Write((byte)timeStartMatch.Seconds);
                      gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);

                  }
              }
         }

        /// <summary>
        /// Handles input for the lobby screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Each local gamer's pad is read separately, but every packet in this method goes out
            // through LocalGamers[0].
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
                PlayerIndex pressedIndex;
                // X opens the picker, which stays open until an unlocked weapon is confirmed.
                if (input.IsNewButtonPress(Buttons.X, playerIndex, out pressedIndex))
                {
                    if (!menuCambioArmaActivo)
                    {
                        menuCambioArmaActivo = true;
                    }
                }
                // Periodic resend of the local player's state. The layout is type, idLive,
                // teamPlayer and weapon byte, then prestige and level, which the receiver reads as
                // Int32. The countdown ticks once per call for each local gamer.
                if (tiempoActualiza <= 0)
                {
                    PlayerData playerData = gamer.Tag as PlayerData;
                    if (playerData != null)
                    {
                        tiempoActualiza = posicionNetwork * 20; //ya que en cada interaccion se manda paquete al cual hay que descontar la propia maquina
                        playerData._typeWeapon = DataGame.typeWeaponPlayerLocalSecundaria;
                        packetWriter.Write((byte)PacketTypes.actualizaPlayer);
                        packetWriter.Write(playerData.idLive);
                        packetWriter.Write(playerData.teamPlayer);
                        packetWriter.Write((byte)DataGame.typeWeaponPlayerLocalSecundaria);
                        packetWriter.Write(DataGame.prestigioPlayer);
                        packetWriter.Write(DataGame.rangoPlayer);
                        networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);
                        // In a session that is already playing, sending this also sets the lobby
                        // to Listo locally.
                        if (networkSession.SessionState == NetworkSessionState.Playing)
                        {
                            estadoLooby = StateLooby.Listo;
                        }
                    }
                }
                else
                {
                    tiempoActualiza--;
                }
                // Menu select in the picker applies the highlighted weapon, unless pintaPaneles
                // marked it locked on the last Draw. It then sends PlayerChangeWeapon: type,
                // idLive, teamPlayer, weapon byte.
                if (input.IsMenuSelect(playerIndex, out pressedIndex))
                {
                    if (menuCambioArmaActivo)
                    {
                        if (!bloqueada)
                        {
                            menuCambioArmaActivo = false;
                            DataGame.typeWeaponPlayerLocalSecundaria = (TypeWeapon)rotaArma;
                            PlayerData playerData = gamer.Tag as PlayerData;
                            if (playerData != null)
                            {
                                playerData._typeWeapon = DataGame.typeWeaponPlayerLocalSecundaria;
                                packetWriter.Write((byte)PacketTypes.PlayerChangeWeapon);
                                packetWriter.Write(playerData.idLive);
                                packetWriter.Write(playerData.teamPlayer);
                                packetWriter.Write((byte)DataGame.typeWeaponPlayerLocalSecundaria);
                                networkSession.LocalGamers[0].SendData(packetWriter, SendDataOptions.ReliableInOrder);
                            }
                        }
                    }
                    else
                    {
                        HandleMenuSelect(gamer);
                    }
                }
                else if (input.IsMenuCancel(playerIndex, out pressedIndex))
                {
                    // Cancel leaves the session, even while the picker is open.
                    HandleMenuCancel(gamer);
                }
                if (menuCambioArmaActivo)
                {
                    // D-pad left and right step the highlight through the TypeWeapon values from
                    // RifleB to Sniper, stopping at both ends.
                    if (input.IsNewButtonPress(Buttons.DPadLeft, playerIndex, out pressedIndex) && rotaArma > (int)TypeWeapon.RifleB)
                    {
                        rotaArma--;
                        if (rotaArma < (int)TypeWeapon.RifleB)
                        {
                            rotaArma = (int)TypeWeapon.RifleB;
                        }
                    }
                    if (input.IsNewButtonPress(Buttons.DPadRight, playerIndex, out pressedIndex) && rotaArma < (int)TypeWeapon.Sniper)
                    {
                        rotaArma++;
                        if (rotaArma > (int)TypeWeapon.Sniper)
                        {
                            rotaArma = (int)TypeWeapon.Sniper;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            _preparadoEntra = true;
        }
        void ConfirmStartGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {

        }

        /// <summary>
        /// When the user cancels the lobby, ask if they want to exit the
        /// sesion and end the game.
        /// </summary>
        void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            // Leaving is handed to NetworkSessionComponent for the player who pressed cancel.
            PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
            NetworkSessionComponent.LeaveSession(ScreenManager, playerIndex);
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            // Restores the title flag cleared in the constructor and forces a collection before
            // the base unload.
            PressStart.pintaTitulo = true;
            GC.Collect();
            base.UnloadContent();
        }

        /// <summary>
        /// Draws the lobby screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewPort.Width, viewPort.Height);
            SpriteFont font = ScreenManager.Font;
            // Top-left corner of the first row; each row below it adds LineSpacing + 11 pixels.
            Vector2 unit = new Vector2(90, 132);
            // Team columns are copied before the slide below, so the team lists do not move with
            // the transition.
            Vector2 teamRedPlayer = unit;
            Vector2 teamBluePlayer = new Vector2(unit.X, unit.Y + 290);
            // Squared transition offset: coming on slides the rows up to 256 px left, and going
            // off slides them up to 512 px right.
            float inTrans = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
                unit.X -= inTrans * 256;
            else
                unit.X += inTrans * 512;
           
            
            spriteBatch.Begin();
            bool gamerAvatarRendered = false;
            
            spriteBatch.Draw(backgroundTexture,
                             fullscreen,
                             new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            
            // Background choice. The list and waiting views repeat the upper panel lower down by
            // copying a 580x230 region of lobbyTexture to y 355. The team view overlays
            // lobbyTexture2 and draws the mode label over each side.
            if (DataGame.muestraListaPartida || estadoLooby == StateLooby.Inicio || estadoLooby == StateLooby.EsperandoMasJugadores)
            {
                spriteBatch.Draw(lobbyTexture, new Vector2(0, 0), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.Draw(lobbyTexture, new Rectangle(0, 355, 580, 230), new Rectangle(0, 128, 580, 230), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.DrawString(font, textTypeMatch, new Vector2(346 , 100), Color.Blue * TransitionAlpha, 0, font.MeasureString(textTypeMatch) / 2, 2, SpriteEffects.None, 0);
                
            }
            else if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch) //Cuando ya ha acabado la espera pinta aglomeradas los team
            {
                spriteBatch.Draw(lobbyTexture, new Vector2(0, 0), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.DrawString(font, textTypeMatch, new Vector2(346, 100), Color.Blue * TransitionAlpha, 0, font.MeasureString(textTypeMatch) / 2, 2, SpriteEffects.None, 0);
                spriteBatch.Draw(lobbyTexture2, new Vector2(0, 0), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.DrawString(font, textTypeMatch, new Vector2(346, 390), Color.Red * TransitionAlpha, 0, font.MeasureString(textTypeMatch) / 2, 2, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(lobbyTexture, new Vector2(0, 0), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.Draw(lobbyTexture, new Rectangle(0, 355, 580, 230), new Rectangle(0, 128, 580, 230), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.DrawString(font, textTypeMatch, new Vector2(346, 100), Color.Blue * TransitionAlpha, 0, font.MeasureString(textTypeMatch) / 2, 2, SpriteEffects.None, 0);
            }
            pintaPaneles(spriteBatch, font);
            pintaEstadoLooby(spriteBatch, font,gameTime);
            // Same view test as above. Gamers found in listaUltimaPartida and still in the session
            // come first, with their saved score; the rest follow with a score of 0.
            if (DataGame.muestraListaPartida || estadoLooby == StateLooby.Inicio || estadoLooby == StateLooby.EsperandoMasJugadores)
            {
                // Keys are copied into a list so they can be indexed; the order follows the
                // dictionary.
                List<string> keys = new List<string>(DataGame.listaUltimaPartida.Keys);
                if (keys.Count>0)
                {
                    for (int i = 0; i < keys.Count; i++)
                    {
                        NetworkGamer gamerLastGame = null;
                        foreach (NetworkGamer gamerNew in networkSession.AllGamers)
                        {
                            if (gamerNew.Gamertag == keys[i])
                            {
                                gamerLastGame = gamerNew;
                                break;
                            }
                        }
                        if (gamerLastGame != null)
                        {
                            pintaDatosJugadoresLista(font, spriteBatch, keys[i], unit);
                            DrawGamerList(gamerLastGame, unit,keys[i]);
                            unit.Y += (ScreenManager.Font.LineSpacing + 11);
                        }
                    }
                }
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    if (!DataGame.listaUltimaPartida.ContainsKey(gamer.Gamertag))
                    {
                        PlayerData playerData = gamer.Tag as PlayerData;
                        if (playerData != null)
                        {
                            pintaDatosJugadores(font, spriteBatch, gamer, playerData, unit);
                            DrawGamer(gamer, unit, gamerAvatarRendered);
                            unit.Y += (ScreenManager.Font.LineSpacing + 11);
                        }
                    }
                }
            }
            else if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
            {
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    PlayerData playerData = gamer.Tag as PlayerData;
                    if (playerData != null)
                    {
                        pintaDatosJugadores(font, spriteBatch, gamer, playerData, unit);
                        DrawGamer(gamer, unit, gamerAvatarRendered);
                        unit.Y += (ScreenManager.Font.LineSpacing + 11);
                    }
                }
            }
            else   //Son dos EQUIPOS
            {
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    PlayerData playerData = gamer.Tag as PlayerData;
                    if (playerData != null)
                    {
                        if (!playerData.teamPlayer)
                        {
                            if (gamer.IsReady)
                            {
                                pintaDatosJugadores(font, spriteBatch, gamer, playerData, teamRedPlayer);
                                DrawGamer(gamer, teamRedPlayer, gamerAvatarRendered);
                                teamRedPlayer.Y += (ScreenManager.Font.LineSpacing + 11);
                            }
                        }
                        else
                        {
                            if (gamer.IsReady)
                            {
                                pintaDatosJugadores(font, spriteBatch, gamer, playerData, teamBluePlayer);
                                DrawGamer(gamer, teamBluePlayer, gamerAvatarRendered);
                                teamBluePlayer.Y += (ScreenManager.Font.LineSpacing + 11);
                            }
                        }
                    }
                }
            }

            // The batch is closed before the popup and the 3D avatar are drawn.
            spriteBatch.End();
            if (logro.LogroActive)
            {
                logro.draw(ScreenManager.Font, ScreenManager.SpriteBatch);
            }
            avatarRender.renderAvatar(new Vector3(0, 0, -4.5f), ScreenManager.GraphicsDevice);
        }


        /// <summary>
        /// Draws a last-match row's level and icon from listaUltimaPartida. Level 0 shows as 1 with
        /// the first rank icon; otherwise rango picks the icon, and a non-zero prestige uses the
        /// prestige icon instead. For example, prestige 3 gives prestigio[2] = 3 and
        /// iconoPrestigioTexture[2].
        /// </summary>
        public void pintaDatosJugadoresLista(SpriteFont font, SpriteBatch spriteBatch, string name, Vector2 position)
        {
            if (DataGame.listaUltimaPartida[name].rango==0)
            {
                spriteBatch.DrawString(font, "1", new Vector2(position.X - 12, position.Y), Color.White * TransitionAlpha);
            }
            else
                spriteBatch.DrawString(font, DataGame.listaUltimaPartida[name].rango.ToString(), new Vector2(position.X - 12, position.Y), Color.White * TransitionAlpha);
            if (DataGame.listaUltimaPartida[name].prestigio == 0)
            {
                if (DataGame.listaUltimaPartida[name].rango == 0)
                {
                    spriteBatch.Draw(iconoRangoTexture[rango[1] - 1], new Vector2(position.X + 16, position.Y), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha,TransitionAlpha ));
                }
                else
                    spriteBatch.Draw(iconoRangoTexture[rango[DataGame.listaUltimaPartida[name].rango - 1] - 1], new Vector2(position.X + 16, position.Y), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }
            else
                spriteBatch.Draw(iconoPrestigioTexture[prestigio[DataGame.listaUltimaPartida[name].prestigio - 1] - 1], new Vector2(position.X + 16, position.Y), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
        }
        /// <summary>
        /// Draws a gamer's level and icon, using DataGame for the local gamer and PlayerData for
        /// remote ones. A level of 0 is written back as 1 before use, so rango[level - 1] stays in
        /// range. actualizaPlayer packets have already limited remote values to 0 to 50 and 0 to 6.
        /// </summary>
        public void pintaDatosJugadores(SpriteFont font, SpriteBatch spriteBatch, NetworkGamer gamer,PlayerData playerNet, Vector2 position)
        {
            if (gamer.IsLocal)
            {
                if (DataGame.rangoPlayer == 0)
                {
                    DataGame.rangoPlayer = 1;
                }
                spriteBatch.DrawString(font, DataGame.rangoPlayer.ToString(), new Vector2(position.X - 12, position.Y), Color.White * TransitionAlpha);
                if (DataGame.prestigioPlayer == 0)
                {
                    spriteBatch.Draw(iconoRangoTexture[rango[DataGame.rangoPlayer - 1] - 1], new Vector2(position.X + 16, position.Y), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                }
                else
                    spriteBatch.Draw(iconoPrestigioTexture[prestigio[DataGame.prestigioPlayer - 1] - 1], new Vector2(position.X + 16, position.Y), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }
            else
            {
                if (playerNet.GetSetRango == 0)
                {
                    playerNet.GetSetRango = 1;
                }
                spriteBatch.DrawString(font, playerNet.GetSetRango.ToString(), new Vector2(position.X - 12, position.Y), Color.White * TransitionAlpha);
                if (playerNet.GetSePrestigio==0)
                {
                    spriteBatch.Draw(iconoRangoTexture[rango[playerNet.GetSetRango - 1] - 1], new Vector2(position.X + 16, position.Y), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                }
                else
                spriteBatch.Draw(iconoPrestigioTexture[prestigio[playerNet.GetSePrestigio - 1] - 1], new Vector2(position.X + 16, position.Y), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }
        }
        /// <summary>
        /// Draws the right-hand panels: weapon art, level bar and labels, weapon stat bars and
        /// button prompts. In the picker it also sets bloqueada for the highlighted weapon, which
        /// HandleInput reads on the next select.
        /// </summary>
        public void pintaPaneles(SpriteBatch spriteBatch, SpriteFont font)
        {
            if (menuCambioArmaActivo)
            {
                switch (rotaArma)
                {
                    case (int)TypeWeapon.RifleB:
                        spriteBatch.Draw(weaponRifleB, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                        bloqueada = false;
                        break;
                    case (int)TypeWeapon.RifleC:
                        // Lock flags in DataGame.armasBloqueadas use 1 for locked; slots 1 to 3
                        // belong to RifleC, Gun and Sniper.
                        if (DataGame.armasBloqueadas[1] == 1)
                        {
                            spriteBatch.Draw(weaponRifleCLocked, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                            bloqueada = true;
                        }
                        else
                        {
                            spriteBatch.Draw(weaponRifleC, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                            bloqueada = false;
                        }
                        break;
                    case (int)TypeWeapon.Gun:
                        if (DataGame.armasBloqueadas[2] == 1)
                        {
                            spriteBatch.Draw(weaponGunLocked, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                            bloqueada = true;
                        }
                        else
                        {
                            spriteBatch.Draw(weaponGun, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                            bloqueada = false;
                        }
                        break;
                    case (int)TypeWeapon.Sniper:
                        if (DataGame.armasBloqueadas[3] == 1)
                        {
                            spriteBatch.Draw(WeaponSniperLocked, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                            bloqueada = true;
                        }
                        else
                        {
                            spriteBatch.Draw(WeaponSniper, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                            bloqueada = false;
                        }
                        break;
                }
                spriteBatch.Draw(selectorArma, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }
            else
            {
                // Picker closed: shows the weapon last confirmed.
                switch (DataGame.typeWeaponPlayerLocalSecundaria)
                {
                    case TypeWeapon.RifleB:
                        spriteBatch.Draw(weaponRifleB, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                        break;
                    case TypeWeapon.RifleC:
                        spriteBatch.Draw(weaponRifleC, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                        break;
                    case TypeWeapon.Gun:
                        spriteBatch.Draw(weaponGun, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                        break;
                    case TypeWeapon.Sniper:
                        spriteBatch.Draw(WeaponSniper, new Vector2(762, 453), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                        break;
                }
            }
            // Level bar width is 1.99 px per percent, so a full bar is about 199 px; 25 percent
            // gives 49 px.
            largoLinea = 1.99f * distanciaNextRango;
            spriteBatch.Draw(blanco, new Rectangle(750, 408, (int)largoLinea, 10), new Rectangle(5, 0, 1, 10), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            // The level number is drawn twice, at the top and at the left end of the bar's label
            // row; PX shows the lifetime total.
            spriteBatch.DrawString(font, DataGame.rangoPlayer.ToString(), new Vector2(844, 78), Color.White * TransitionAlpha, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, DataGame.rangoPlayer.ToString(), new Vector2(735, 390), Color.White * TransitionAlpha, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "PX" + DataGame.xp.ToString(), new Vector2(772, 390), Color.White * TransitionAlpha, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            // Total experience at which the next level comes; for example, anteriorXp 10000 and a
            // requirement of 4900 show NEXT14900.
            int operacion = DataGame.xpNextRango + DataGame.anteriorXp;
            spriteBatch.DrawString(font, "NEXT" + operacion.ToString(), new Vector2(850, 390), Color.White * TransitionAlpha, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, DataGame.rangoNext.ToString(), new Vector2(944, 390), Color.White * TransitionAlpha, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            // Without prestige, the large art and both small icons come from the rank table for
            // rangoPlayer and rangoNext. With prestige, they come from the prestige table for
            // prestigioPlayer and prestigioNextPlayer.
            if (DataGame.prestigioPlayer == 0)
            {
                spriteBatch.Draw(rangoTexture[rango[DataGame.rangoPlayer - 1] - 1], new Vector2(719, 109), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.Draw(iconoRangoTexture[rango[DataGame.rangoPlayer - 1] - 1], new Vector2(750, 390), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                if (DataGame.prestigioPlayer == 0)
                {
                    iconoRangoTextureNext = iconoRangoTexture[rango[DataGame.rangoNext - 1] - 1];
                    spriteBatch.Draw(iconoRangoTextureNext, new Vector2(930, 390), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                }
                else
                {
                    iconoRangoTextureNext = iconoPrestigioTexture[prestigio[DataGame.prestigioNextPlayer - 1] - 1];
                    spriteBatch.Draw(iconoRangoTextureNext, new Vector2(930, 390), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                }
            }
            else
            {
                spriteBatch.Draw(prestigioTexture[prestigio[DataGame.prestigioPlayer - 1] - 1], new Vector2(719, 109), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                spriteBatch.Draw(iconoPrestigioTexture[prestigio[DataGame.prestigioPlayer - 1] - 1], new Vector2(750, 390), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                spriteBatch.Draw(iconoPrestigioTexture[prestigio[DataGame.prestigioNextPlayer - 1] - 1], new Vector2(930, 390), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }

            // Stat bars for the highlighted weapon, each stat scaled by a fixed factor into
            // pixels; for example, a precision of 100 gives 188 px.
            float factor = 1.88f;
            largoLinea = factor * caracteristicasArmas[rotaArma].precision;
            spriteBatch.Draw(blanco, new Rectangle(1028, 475, (int)largoLinea, 10), new Rectangle(5, 0, 1, 10), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            factor = 4.7f;
            largoLinea = factor * caracteristicasArmas[rotaArma]._daño;
            spriteBatch.Draw(blanco, new Rectangle(1028, 493, (int)largoLinea, 10), new Rectangle(5, 0, 1, 10), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            factor = 0.188f;
            largoLinea = factor * caracteristicasArmas[rotaArma]._alcance;
            spriteBatch.Draw(blanco, new Rectangle(1028, 511, (int)largoLinea, 10), new Rectangle(5, 0, 1, 10), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            factor = 3.9166667f;
            largoLinea = factor * caracteristicasArmas[rotaArma].tasaDisparo;
            spriteBatch.Draw(blanco, new Rectangle(1028, 529, (int)largoLinea, 10), new Rectangle(5, 0, 1, 10), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            // Prompts follow the picker: X to open it, or select to confirm plus the D-pad hint.
            // The Back prompt is drawn in both cases.
            if (!menuCambioArmaActivo)
            {
                ScreenManager.SpriteBatch.Draw(botonX, new Rectangle(730, 650, 32, 32), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Change Weapon", new Vector2(766, 650), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(botonA, new Rectangle(730, 650, 32, 32), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Select Weapon", new Vector2(766, 650), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
                ScreenManager.SpriteBatch.Draw(cruceta, new Vector2(1037, 582), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 1.5707f, Vector2.Zero, 0.7f, SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Prev", new Vector2(962,596), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha),0f,Vector2.Zero,0.7f,SpriteEffects.None,0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Next", new Vector2(1037, 596), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha),0f,Vector2.Zero,0.7f,SpriteEffects.None,0);
            }
            ScreenManager.SpriteBatch.Draw(botonB, new Rectangle(1130, 650, 32, 32), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Back", new Vector2(1166, 650), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha));
        }

        /// <summary>
        /// Draws the status line at the top left from estadoLooby. Listo has no line of its own,
        /// only the waiting message below.
        /// </summary>
        public void pintaEstadoLooby(SpriteBatch spriteBatch, SpriteFont font, GameTime gameTime)
        {
            // Number of trailing dots, cycling from 0 to 4 with each second of total game time.
            int cuentaSegundos = (int)gameTime.TotalGameTime.TotalSeconds % 5;
            switch (estadoLooby)
            {
                case StateLooby.EsperandoMasJugadores:
                    spriteBatch.DrawString(font, "Waiting for one more player", new Vector2(72, 30), Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    for (int i=0; i<cuentaSegundos; i++)
                    {
                        spriteBatch.DrawString(font, ".", new Vector2(324 + (i * 16), 30), Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    }
                    break;
                case StateLooby.Inicio:
                    // Shows the seconds of the running timer; on non-hosts these are the last
                    // values the host sent.
                    spriteBatch.DrawString(font, "Match next in:"+timeWait.Seconds, new Vector2(72, 30), Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    break;
                case StateLooby.Preparados:
                    spriteBatch.DrawString(font, "Match beginning:" + timeStartMatch.Seconds, new Vector2(72, 30), Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    break;
            }
            // Drawn at the same spot as the status line, for a Listo lobby that has not yet
            // received salidaJugador.
            if (esperaDatos && estadoLooby == StateLooby.Listo)
            {
                spriteBatch.DrawString(font, "waiting for connection", new Vector2(72, 30), Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0);
                for (int i = 0; i < cuentaSegundos; i++)
                {
                    spriteBatch.DrawString(font, ".", new Vector2(324 + (i * 16), 30), Color.White * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Lee los paquetes recibidos de los demas jugadores en la sala
        /// </summary>
        public void procesaLosPaquetes()
        {
            // Drains every pending packet for the first local gamer. Each packet starts with a
            // PacketTypes byte followed by a payload specific to that type.
            if (networkSession != null && networkSession.LocalGamers.Count > 0)
            {
                while (networkSession.LocalGamers[0].IsDataAvailable)
                {
                    NetworkGamer sender;
                    networkSession.LocalGamers[0].ReceiveData(packetReader, out sender);
                    PacketTypes packetType = (PacketTypes)packetReader.ReadByte();
                    // Sender's PlayerData, or null when the sender or its tag is missing.
                    PlayerData senderData = sender != null ? sender.Tag as PlayerData : null;
                    switch (packetType)
                    {
                        // Non-hosts adopt the host's state and both timers; the host reads and
                        // drops the three bytes of its own packet.
                        case PacketTypes.timeLobby:
                            if (sender != null)
                            {
                                if (!networkSession.IsHost)
                                {
                                    estadoLooby = (StateLooby)packetReader.ReadByte();
                                    timeWait = new TimeSpan(0, 0, packetReader.ReadByte());
                                    timeStartMatch = new TimeSpan(0, 0, packetReader.ReadByte());
                                }
                                else
                                {
                                    packetReader.ReadByte();
                                    packetReader.ReadByte();
                                    packetReader.ReadByte();
                                }
                            }
                            break;
                        // Weapon change: the gamer whose PlayerData.idLive matches takes the sent
                        // side and weapon.
                        case PacketTypes.PlayerChangeWeapon:
                            if (sender != null)
                            {
                                byte idLive = packetReader.ReadByte();
                                foreach (NetworkGamer gamer in networkSession.AllGamers)
                                {
                                    PlayerData playerData = gamer.Tag as PlayerData;
                                    if (playerData != null && playerData.idLive == idLive)
                                    {
                                        playerData.teamPlayer = packetReader.ReadBoolean();
                                        playerData._typeWeapon = (TypeWeapon)packetReader.ReadByte();
                                    }
                                }
                            }
                            break;
                        // New player: the sender's PlayerData reads the rest of the packet itself.
                        case PacketTypes.NewPlayer:
                            if (senderData != null)
                            {
                                senderData.Deserialize(packetReader);
                            }
                            break;
                        // Match start data for the gamer with the sent idLive: spawn position,
                        // game state and match type. It clears esperaDatos and, in a playing
                        // session, sets Preparados so the team balancing in Update runs.
                        case PacketTypes.salidaJugador:
                            if (sender != null)
                            {
                                byte idLive = packetReader.ReadByte();
                                for (int i = 0; i < networkSession.AllGamers.Count; i++)
                                {
                                    if (networkSession.AllGamers[i].Tag != null)
                                    {
                                        PlayerData playerData = networkSession.AllGamers[i].Tag as PlayerData;
                                        if (playerData.idLive == idLive)
                                        {
                                            playerData.salidaDadaHost = packetReader.ReadVector3();
                                            DataGame.gamePlay = (GameState)packetReader.ReadByte();
                                            DataGame.typeMacthPlaying = (TypeMacth)packetReader.ReadByte();
                                            if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                                            {
                                                textTypeMatch = "Team Deathmatch";
                                            }
                                            else
                                            {
                                                textTypeMatch = "Deathmatch";
                                            }
                                            esperaDatos = false;
                                            if (networkSession.SessionState == NetworkSessionState.Playing)
                                            {
                                                estadoLooby = StateLooby.Preparados;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Periodic player update. A packet naming a local gamer while in the lobby
                        // marks the first local gamer ready, which lets Update start the match
                        // once the session plays. Rank and prestige are clamped before being used
                        // as indices: prestige 9 becomes 6, and level -3 becomes 0, which is drawn
                        // as 1.
                        case PacketTypes.actualizaPlayer:
                            if (sender != null)
                            {
                                byte idLive = packetReader.ReadByte();
                                foreach (NetworkGamer gamer in networkSession.AllGamers)
                                {
                                    PlayerData playerData = gamer.Tag as PlayerData;
                                    if (playerData != null && playerData.idLive == idLive)
                                    {
                                        if (gamer.IsLocal && networkSession.SessionState == NetworkSessionState.Lobby && !networkSession.LocalGamers[0].IsReady)
                                        {
                                            networkSession.LocalGamers[0].IsReady = true;
                                        }
                                        playerData.teamPlayer = packetReader.ReadBoolean();
                                        playerData._typeWeapon = (TypeWeapon)packetReader.ReadByte();
                                        int prestigioRecibido = packetReader.ReadInt32();
                                        int rangoRecibido = packetReader.ReadInt32();
                                        playerData.GetSePrestigio = Math.Max(0, Math.Min(prestigioRecibido, prestigio.Length));
                                        playerData.GetSetRango = Math.Max(0, Math.Min(rangoRecibido, rango.Length));
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws one last-match row: the voice icon 50 px left of the row, the gamertag 68 px
        /// right, and the saved score 398 px right. It also writes the local player's stored name
        /// at the top right, over the same spot for each row.
        /// </summary>
        private void DrawGamerList(NetworkGamer gamer, Vector2 position, string name)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 gapSizeBig = new Vector2(34f, 0);
            Vector2 gapSizeTiny = new Vector2(0f, 0);

            Vector2 voiceSize = new Vector2(-50f, 0);
            Vector2 iconPosition = position + gapSizeTiny;
            iconPosition += voiceSize;
            // Muted takes priority over talking, which takes priority over merely having voice; a
            // gamer with no voice gets no icon.
            if (gamer.IsMutedByLocalUser)
            {
                spriteBatch.Draw(voiceMutedTexture, iconPosition, Color.Red * TransitionAlpha);
            }
            else if (gamer.IsTalking)
            {
                spriteBatch.Draw(isTalkingTexture, iconPosition, Color.Yellow * TransitionAlpha);
            }
            else if (gamer.HasVoice)
            {
                spriteBatch.Draw(hasVoiceTexture, iconPosition, Color.White * TransitionAlpha);
            }

            // draw gamer name
            string gamertag = gamer.Gamertag;
            Color tagColor = gamer.IsLocal ? Color.White : Color.White;
            spriteBatch.DrawString(
                font,
                gamertag,
                position + gapSizeBig * 2,
                tagColor * TransitionAlpha
            );
            spriteBatch.DrawString(
                font,
                DataGame.NombreGamertagJugador,
                new Vector2(980, 78),
                Color.White * TransitionAlpha, 0f, Vector2.Zero, 0.7f, SpriteEffects.None, 0
            );
            spriteBatch.DrawString(
                font,
                DataGame.listaUltimaPartida[name].puntuacion.ToString(),
                new Vector2(position.X + gapSizeBig.X * 2 + 330f, position.Y + gapSizeBig.Y * 2),
                tagColor * TransitionAlpha
            );
        }


        /// <summary>
        /// Same row layout as DrawGamerList, except the score column shows 0.
        /// </summary>
        private void DrawGamer(NetworkGamer gamer, Vector2 position, bool avatar)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 gapSizeBig = new Vector2(34f, 0);
            Vector2 gapSizeTiny = new Vector2(0f, 0);

            Vector2 voiceSize = new Vector2(-50f, 0);
            Vector2 iconPosition = position + gapSizeTiny;
            iconPosition += voiceSize;
            if (gamer.IsMutedByLocalUser)
            {
                spriteBatch.Draw(voiceMutedTexture, iconPosition, Color.Red * TransitionAlpha);
            }
            else if (gamer.IsTalking)
            {
                spriteBatch.Draw(isTalkingTexture, iconPosition, Color.Yellow * TransitionAlpha);
            }
            else if (gamer.HasVoice)
            {
                spriteBatch.Draw(hasVoiceTexture, iconPosition, Color.White * TransitionAlpha);
            }

            // draw gamer name
            string gamertag = gamer.Gamertag;
            Color tagColor = gamer.IsLocal ? Color.White : Color.White;
            spriteBatch.DrawString(
                font,
                gamertag,
                position + gapSizeBig * 2,
                tagColor * TransitionAlpha
            );
            spriteBatch.DrawString(
                font,
                DataGame.NombreGamertagJugador,
                new Vector2(980,78),
                Color.White * TransitionAlpha,0f,Vector2.Zero,0.7f,SpriteEffects.None,0
            );
           spriteBatch.DrawString(
                font,
                "0",
                new Vector2(position.X + gapSizeBig.X * 2 + 330f, position.Y + gapSizeBig.Y * 2),
                tagColor * TransitionAlpha
            );
        }


        #endregion
    }
}
