/*
 * Shows the scoreboard for a networked match, either during play or at match end. At match end it
 * also turns each gamer's match points, kills and deaths into rows in the shared score tables held
 * on DataGame. The constructor does all the bookkeeping once. For each gamer with PlayerData it
 * rebuilds that gamer's rows in the match table and in the red or blue team table. At match end it
 * also works out the local player's experience, records the player's data and resets the match
 * counters. LoadContent must run before Draw, which indexes the icon arrays it fills; at match end
 * Draw shows result text while counting tiempoTexto down, then Update counts tiempoResultado down
 * and sets ExitGame.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;
using Microsoft.Xna.Framework.Net;
using EasyStorage;


#endregion

namespace AvatarForTress
{
    internal class ScoreGamePlay : GameScreen
    {
        #region Fields

        /// <summary>
        /// Background for the single Deathmatch list; tablaPorEquipos is the two-team background,
        /// and both are drawn at the same origin.
        /// </summary>
        Texture2D tabla;
        Texture2D tablaPorEquipos;
        
        /// <summary>
        /// Created in LoadContent only when still null and unloaded in UnloadContent, so the
        /// textures loaded through it live as long as the screen.
        /// </summary>
        ContentManager content;
        /// <summary>
        /// The three result lines shown during the text phase; in Team_Deathmatch only _result is
        /// drawn.
        /// </summary>
        String _result;
        String _result2;
        String _result3;
        /// <summary>
        /// How long the table stays up after the result text at match end; Update lowers it and
        /// closes the screen once it reaches zero.
        /// </summary>
        TimeSpan tiempoResultado = new TimeSpan(0, 0, 6);
        /// <summary>
        /// How long the result text shows at match end; Draw, not Update, subtracts the elapsed
        /// time, and Update starts lowering tiempoResultado only once this has nearly run out.
        /// </summary>
        TimeSpan tiempoTexto = new TimeSpan(0, 0, 5);
        /// <summary>
        /// Maps a rank from 1 to 50 to a one-based icon number, three ranks per icon up to rank 48,
        /// then one each for 49 and 50. For example rank 7 gives rango[6] = 3, drawn from
        /// iconoRangoTexture[2]; rank 50 gives 18, the last slot.
        /// </summary>
        int[] rango = new int[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5, 5, 6, 6, 6, 7, 7, 7, 8, 8, 8, 9, 9, 9, 10, 10, 10, 11, 11, 11, 12, 12, 12, 13, 13, 13, 14, 14, 14, 15, 15, 15, 16, 16, 16, 17, 18 };
        /// <summary>
        /// Maps prestige 1 to 6 to a one-based icon number; prestige 5 and 6 both give 5, which is
        /// the last slot of iconoPrestigioTexture.
        /// </summary>
        int[] prestigio = new int[] { 1, 2, 3, 4, 5, 5 };

        /// <summary>
        /// LoadContent gives these 18 and 5 slots, matching the largest numbers in rango and
        /// prestigio.
        /// </summary>
        Texture2D[] iconoRangoTexture;
        Texture2D[] iconoPrestigioTexture;

        /// <summary>
        /// Buffer of 12 rows shared by the constructor and every Draw, refilled from whichever
        /// table is being read; slots left null are skipped wherever it is read.
        /// </summary>
        DalriNo.TopScoreEntry[] page = new DalriNo.TopScoreEntry[12];

        #endregion

        #region Initialization


        /// <summary>
        /// endGame chooses between the full end-of-match bookkeeping and a plain refresh of the
        /// current match tables from live counters.
        /// </summary>
        public ScoreGamePlay(String result, String result2, String result3, NetworkSession netWorkSession, bool endGame)
        {
            // Set before any bookkeeping, so the flag is up even if the loop below throws;
            // HandleInput and Update clear it when they remove the screen.
            DataGame.pantallaScoreActiva = true;
            // TransitionAlpha, which follows these half-second transitions, fades the rank and
            // prestige icons in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
            _result = result;
            _result2 = result2;
            _result3 = result3;
            // Any exception in the loop is swallowed by the empty catch. Gamers after the failing
            // one are left unprocessed, and the screen still opens.
            try
            {
                // AllGamers holds both local and remote gamers; g.IsLocal below splits the two
                // kinds of handling.
                for (int i = 0; i < netWorkSession.AllGamers.Count; i++)
                {
                    NetworkGamer g = netWorkSession.AllGamers[i];
                    // A gamer whose Tag is not PlayerData is skipped entirely.
                    PlayerData p = g.Tag as PlayerData;
                    if (p != null)
                    {
                        if (endGame)
                        {
                            // These flags are set for every PlayerData gamer at match end, remote
                            // gamers included.
                            DataGame.muestraListaPartida = true;

                            DataGame.cuentaXp = true;

                            // Taken per gamer and restored after the save step, so the in-memory
                            // xp and acumulaXp end as they were before. The datos record built
                            // below keeps the raised values. For remote gamers neither value
                            // changes, so the restore changes nothing.
                            int mantenXp = DataGame.acumulaXp;
                            int xpTemp = DataGame.xp;

                            // The local branch records the result on DataGame and PlayerData; the
                            // remote branch works from the gamer's PlayerData alone.
                            if (g.IsLocal) 
                            {
                                DataGame.xpPartidaActual = p.GetSetPuntosPartida;
                                // Match experience is match points plus 350, plus 20 per kill,
                                // minus 10 per death, floored at zero. For example 100 points, 5
                                // kills and 8 deaths give 100 + 350 + 100 - 80 = 470.
                                DataGame.xpPartidaActual += 350 + (p.GetSetAbatidosPartida * 20) - (p.GetSetMuertesPartida * 10);
                                
                                if(DataGame.xpPartidaActual < 0)
                                {
                                    DataGame.xpPartidaActual = 0;
                                }
                                // After the floor above the value is never negative, so both
                                // clamps leave it unchanged and the same amount is added to
                                // acumulaXp and xp.
                                DataGame.acumulaXp += MathHelper.Clamp(DataGame.xpPartidaActual, 0, int.MaxValue);
                                DataGame.xp += MathHelper.Clamp(DataGame.xpPartidaActual, 0, int.MaxValue);

                                DataGame.puntosPartidaActual = p.GetSetPuntosPartida; //almacenamos los puntos de la partida actual para mostrarlo en el ScoreBoard
                                // Negative match points add nothing to the running total, though
                                // they already lowered the experience above.
                                DataGame.puntoJugadorTotales += MathHelper.Clamp(p.GetSetPuntosPartida, 0, int.MaxValue);
                                
                                DataGame.AbatidosDelJugador = p.GetSetAbatidosPartida;
                                DataGame.muertesDelJugador = p.GetSetMuertesPartida;

                                // The PlayerData counters are cleared here, before the entries are
                                // built, so the entries below read the copies kept on DataGame
                                // instead of p.
                                p.GetSetPuntosPartida = 0;
                                p.GetSetMuertesPartida = 0;
                                p.GetSetAbatidosPartida = 0;

                                //ahora salvamos los datos
                                datosJugadores datos = new datosJugadores();
                                // datos captures the player's progress after this match's
                                // experience is added, plus the first four entries of
                                // armasBloqueadas.
                                datos.xp = DataGame.xp;
                                datos.xpNext = DataGame.xpNextRango;
                                datos.xpAcumula = DataGame.acumulaXp;
                                datos.xpAnterior = DataGame.anteriorXp;
                                datos.puntuacion = DataGame.puntoJugadorTotales;
                                datos.nombreJugador = DataGame.signedJugador.Gamertag;
                                datos.rango = DataGame.rangoPlayer;
                                datos.nextRango = DataGame.rangoNext;
                                datos.prestigio = DataGame.prestigioPlayer;
                                datos.nextPrestigio = DataGame.prestigioNextPlayer;

                                datos.RifleB = DataGame.armasBloqueadas[0];
                                datos.RifleC = DataGame.armasBloqueadas[1];
                                datos.Gun = DataGame.armasBloqueadas[2];
                                datos.Sniper = DataGame.armasBloqueadas[3];

                                // Removes earlier records whose name equals this gamertag before
                                // the new record is added.
                                for (int k = 0; k < DataGame.DatosAllJugadores.Count; k++)
                                {
                                    if (DataGame.DatosAllJugadores[k].nombreJugador == datos.nombreJugador)
                                    {
                                        DataGame.DatosAllJugadores.Remove(DataGame.DatosAllJugadores[k]);
                                    }
                                }

                                // Added before the Deathmatch branch sets datos.puntuacion to 0.
                                // Whether that later change shows up in the stored record depends
                                // on how datosJugadores is defined.
                                DataGame.DatosAllJugadores.Add(datos);

                                // The overall table gets the running point total; the match tables
                                // below get only this match's points. Each match table has the
                                // gamer's name passed to RemoveEntry before the new entry is
                                // added.
                                DalriNo.TopScoreEntry e = new DalriNo.TopScoreEntry(datos.nombreJugador, DataGame.puntoJugadorTotales, DataGame.muertesDelJugador, DataGame.AbatidosDelJugador, DataGame.prestigioPlayer, DataGame.rangoPlayer);
                                DataGame.mScores.addEntry(0, e, null);

                                // Deathmatch fills only mScoresGame. Team modes fill the team
                                // table chosen by teamPlayer, red when true and blue when false,
                                // and fill mScoresGame as well.
                                if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                {
                                    e = new DalriNo.TopScoreEntry(datos.nombreJugador, DataGame.puntosPartidaActual, DataGame.muertesDelJugador, DataGame.AbatidosDelJugador, DataGame.prestigioPlayer, DataGame.rangoPlayer);
                                    DataGame.mScoresGame.RemoveEntry(0, datos.nombreJugador);
                                    DataGame.mScoresGame.addEntry(0, e, null);
                                    datos.puntuacion = 0;
                                }
                                else
                                {
                                    if (p.teamPlayer)
                                    {
                                        e = new DalriNo.TopScoreEntry(datos.nombreJugador, DataGame.puntosPartidaActual, DataGame.muertesDelJugador, DataGame.AbatidosDelJugador, DataGame.prestigioPlayer, DataGame.rangoPlayer);
                                        DataGame.mScoresGameTeamRed.RemoveEntry(0, datos.nombreJugador);
                                        DataGame.mScoresGameTeamRed.addEntry(0, e, null);
                                        DataGame.mScoresGame.RemoveEntry(0, datos.nombreJugador);
                                        DataGame.mScoresGame.addEntry(0, e, null);
                                    }
                                    else
                                    {
                                        e = new DalriNo.TopScoreEntry(datos.nombreJugador, DataGame.puntosPartidaActual, DataGame.muertesDelJugador, DataGame.AbatidosDelJugador, DataGame.prestigioPlayer, DataGame.rangoPlayer);
                                        DataGame.mScoresGameTeamBlue.RemoveEntry(0, datos.nombreJugador);
                                        DataGame.mScoresGameTeamBlue.addEntry(0, e, null);
                                        DataGame.mScoresGame.RemoveEntry(0, datos.nombreJugador);
                                        DataGame.mScoresGame.addEntry(0, e, null);
                                    }
                                }
                            }
                            else
                            {
                                // Remote gamers add their match points to the running total on
                                // their own PlayerData. Their entry in the overall table takes
                                // that running total, as the local player's does.
                                p.GetSetPuntosTotales += p.GetSetPuntosPartida;
                                DalriNo.TopScoreEntry e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosTotales, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                DataGame.mScores.addEntry(0, e, null);

                                if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                                {
                                    e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosPartida, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                    DataGame.mScoresGame.RemoveEntry(0, p.NamePlayer);
                                    DataGame.mScoresGame.addEntry(0, e, null);
                                    // Remote counters, GetSetXpPartida included, are reset only
                                    // after their entries are built, the opposite order from the
                                    // local branch.
                                    p.GetSetPuntosPartida = 0;
                                    p.GetSetMuertesPartida = 0;
                                    p.GetSetAbatidosPartida = 0;
                                    p.GetSetXpPartida = 0;
                                    
                                }
                                else
                                {
                                    if (p.teamPlayer)
                                    {
                                        e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosPartida, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                        DataGame.mScoresGameTeamRed.RemoveEntry(0, p.NamePlayer);
                                        DataGame.mScoresGameTeamRed.addEntry(0, e, null);
                                        DataGame.mScoresGame.RemoveEntry(0, p.NamePlayer);
                                        DataGame.mScoresGame.addEntry(0, e, null);
                                        p.GetSetPuntosPartida = 0;
                                        p.GetSetMuertesPartida = 0;
                                        p.GetSetAbatidosPartida = 0;
                                        p.GetSetXpPartida = 0;
                                        
                                    }
                                    else
                                    {
                                        e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosPartida, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                        DataGame.mScoresGameTeamBlue.RemoveEntry(0, p.NamePlayer);
                                        DataGame.mScoresGameTeamBlue.addEntry(0, e, null);
                                        DataGame.mScoresGame.RemoveEntry(0, p.NamePlayer);
                                        DataGame.mScoresGame.addEntry(0, e, null);
                                        p.GetSetPuntosPartida = 0;
                                        p.GetSetMuertesPartida = 0;
                                        p.GetSetAbatidosPartida = 0;
                                        p.GetSetXpPartida = 0;
                                        
                                    }
                                }
                            }
                            // Sits inside the loop, so it runs once for each PlayerData gamer,
                            // local or remote. It needs both a non-trial game and gamePlay at
                            // EndGame; the endGame argument alone does not trigger it.
                            if(!Guide.IsTrialMode && DataGame.gamePlay == GameState.EndGame)
                                AvatarForTress.saveDevice.Save("AvatarFortress", "AvatarFortress", AvatarForTress.salvaDatosJuego);
                            
                            DataGame.xp = xpTemp;
                            DataGame.acumulaXp = mantenXp;
                        }
                        else
                        {
                            // Mid-match refresh: entries take the live match counters, and nothing
                            // is reset, counted or saved. Both Deathmatch branches do the same for
                            // local and remote gamers.
                            if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                            {
                                if (g.IsLocal)
                                {
                                        DalriNo.TopScoreEntry e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosPartida, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                        DataGame.mScoresGame.RemoveEntry(0, p.NamePlayer);
                                        DataGame.mScoresGame.addEntry(0, e, null);
                                }
                                else
                                {
                                    DalriNo.TopScoreEntry e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosPartida, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                    DataGame.mScoresGame.RemoveEntry(0, p.NamePlayer);
                                    DataGame.mScoresGame.addEntry(0, e, null);
                                }
                            }
                            else
                            {
                                // In team modes the gamer's row goes to the team table picked by
                                // teamPlayer and also to mScoresGame.
                                if (p.teamPlayer)
                                {
                                    DalriNo.TopScoreEntry e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosPartida, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                    DataGame.mScoresGameTeamRed.RemoveEntry(0, p.NamePlayer);
                                    DataGame.mScoresGameTeamRed.addEntry(0, e, null);
                                    DataGame.mScoresGame.RemoveEntry(0, p.NamePlayer);
                                    DataGame.mScoresGame.addEntry(0, e, null);
                                }
                                else
                                {
                                    DalriNo.TopScoreEntry e = new DalriNo.TopScoreEntry(p.NamePlayer, p.GetSetPuntosPartida, p.GetSetMuertesPartida, p.GetSetAbatidosPartida, p.GetSePrestigio, p.GetSetRango);
                                    DataGame.mScoresGameTeamBlue.RemoveEntry(0, p.NamePlayer);
                                    DataGame.mScoresGameTeamBlue.addEntry(0, e, null);
                                    DataGame.mScoresGame.RemoveEntry(0, p.NamePlayer);
                                    DataGame.mScoresGame.addEntry(0, e, null);
                                }
                            }
                        }
                    }
                }
            }
            catch{ }

            // One tp instance serves every row added below, and its fields are overwritten for
            // each row. Whether earlier rows keep their own values depends on whether
            // JugadorPuntosPartida is a value type.
            JugadorPuntosPartida tp = new JugadorPuntosPartida();

            // Copies the match tables into listaUltimaPartida, keyed by gamertag, only while
            // gamePlay is EndGame. This runs after the try block, whatever endGame was.
            if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
            {
                if (DataGame.mScoresGame.getFullListSize(0) > 0)
                {
                    // Only the first page is read, so at most 12 rows are copied from a table.
                    DataGame.mScoresGame.fillPageFromFullList(0, 0, page);
                    for (int i = 0; i < page.Length; i++)
                    {
                        if (page[i] != null)
                        {
                            tp.puntuacion = page[i].Score;
                            tp.rango = page[i].Rango;
                            tp.prestigio = page[i].Prestigio;

                            if (DataGame.gamePlay == GameState.EndGame)
                            {
                                DataGame.listaUltimaPartida.Add(page[i].Gamertag, tp);
                            }
                        }

                    }
                }
            }
            else
            {
                // Blue rows are copied before red rows, and equipoAzul records which team each
                // came from.
                if (DataGame.mScoresGameTeamBlue.getFullListSize(0) > 0)
                {
                    DataGame.mScoresGameTeamBlue.fillPageFromFullList(0, 0, page);

                    for (int i = 0; i < page.Length; i++)
                    {
                        if (page[i] != null)
                        {
                            tp.puntuacion = page[i].Score;
                            tp.rango = page[i].Rango;
                            tp.prestigio = page[i].Prestigio;
                            tp.equipoAzul = true;

                            if (DataGame.gamePlay == GameState.EndGame)
                            {
                                DataGame.listaUltimaPartida.Add(page[i].Gamertag, tp);
                            }
                        }
                    }
                }
                if (DataGame.mScoresGameTeamRed.getFullListSize(0) > 0)
                {
                    DataGame.mScoresGameTeamRed.fillPageFromFullList(0, 0, page);

                    for (int i = 0; i < page.Length; i++)
                    {
                        if (page[i] != null)
                        {
                            tp.puntuacion = page[i].Score;
                            tp.rango = page[i].Rango;
                            tp.prestigio = page[i].Prestigio;
                            tp.equipoAzul = false;

                            if (DataGame.gamePlay == GameState.EndGame)
                            {
                                DataGame.listaUltimaPartida.Add(page[i].Gamertag, tp); 
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // The manager is created only on the first load and then reused.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            tabla = content.Load<Texture2D>("Menus/ScoreGamePlay");
            tablaPorEquipos = content.Load<Texture2D>("Menus/ScoreGamePlay2");

            // Draw looks up rank icons as iconoRangoTexture[rango[r - 1] - 1], so slot i holds the
            // icon numbered i + 1 in rango's mapping.
            iconoRangoTexture = new Texture2D[18];

            iconoRangoTexture[0] = content.Load<Texture2D>("Menus/IconoRank1_2_3");
            iconoRangoTexture[1] = content.Load<Texture2D>("Menus/IconoRank4_5_6");
            iconoRangoTexture[2] = content.Load<Texture2D>("Menus/IconoRank7_8_9");
            iconoRangoTexture[3] = content.Load<Texture2D>("Menus/IconoRank10_11_12");
            iconoRangoTexture[4] = content.Load<Texture2D>("Menus/IconoRank13_14_15");
            iconoRangoTexture[5] = content.Load<Texture2D>("Menus/IconoRank16_17_18");
            iconoRangoTexture[6] = content.Load<Texture2D>("Menus/IconoRank19_20_21");
            iconoRangoTexture[7] = content.Load<Texture2D>("Menus/IconoRank22_23_24");
            iconoRangoTexture[8] = content.Load<Texture2D>("Menus/IconoRank25_26_27");
            iconoRangoTexture[9] = content.Load<Texture2D>("Menus/IconoRank28_29_30");
            iconoRangoTexture[10] = content.Load<Texture2D>("Menus/IconoRank31_32_33");
            iconoRangoTexture[11] = content.Load<Texture2D>("Menus/IconoRank34_35_36");
            iconoRangoTexture[12] = content.Load<Texture2D>("Menus/IconoRank37_38_39");
            iconoRangoTexture[13] = content.Load<Texture2D>("Menus/IconoRank40_41_42");
            iconoRangoTexture[14] = content.Load<Texture2D>("Menus/IconoRank43_44_45");
            iconoRangoTexture[15] = content.Load<Texture2D>("Menus/IconoRank46_47_48");
            iconoRangoTexture[16] = content.Load<Texture2D>("Menus/IconoRank49");
            iconoRangoTexture[17] = content.Load<Texture2D>("Menus/IconoRank50");

            // Prestige icons are looked up as iconoPrestigioTexture[prestigio[p - 1] - 1]; slots 3
            // and 4 load the same asset.
            iconoPrestigioTexture = new Texture2D[5];

            iconoPrestigioTexture[0] = content.Load<Texture2D>("Menus/IconoRankPrestigio1");
            iconoPrestigioTexture[1] = content.Load<Texture2D>("Menus/IconoRankPrestigio2");
            iconoPrestigioTexture[2] = content.Load<Texture2D>("Menus/IconoRankPrestigio3");
            iconoPrestigioTexture[3] = content.Load<Texture2D>("Menus/IconoRankPrestigio4");
            iconoPrestigioTexture[4] = content.Load<Texture2D>("Menus/IconoRankPrestigio4");
        }
        #endregion
        #region Update and Draw



        #region HandleInput
        /// <summary>
        /// Responds to user input, changing menu selection.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Cancel closes the screen only while playing, getting ready or counting down. At
                // EndGame cancel does nothing, and Update closes the screen on its timer.
                if (DataGame.gamePlay == GameState.playGame || DataGame.gamePlay == GameState.Ready || DataGame.gamePlay == GameState.CountDown)
                {
                    DataGame.pantallaScoreActiva = false;
                    ScreenManager.RemoveScreen(this);
                }
            }
            base.HandleInput(input);
        }
        #endregion

        /// <summary>
        /// Only acts at EndGame; during play the screen stays until cancel is pressed.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus,
                                    coveredByOtherScreen);

            if(DataGame.gamePlay == GameState.EndGame)
            {
                // tiempoTexto is lowered in Draw. Once it is at or below one frame's elapsed time,
                // each update subtracts that time from tiempoResultado. With the defaults, the
                // table stays up about six seconds after five seconds of text.
                if(tiempoTexto <= gameTime.ElapsedGameTime)
                {
                    tiempoResultado -= gameTime.ElapsedGameTime;
                }

                if (tiempoResultado <= TimeSpan.Zero)
                {
                    // ExitGame is set before the screen removes itself, and the score flag is
                    // cleared along with it.
                    DataGame.gamePlay = GameState.ExitGame;
                    DataGame.pantallaScoreActiva = false;    
                    ScreenManager.RemoveScreen(this);
                }
            }
        }
               
       
        /// <summary>
        /// Only tabla is disposed directly; content.Unload releases the other assets this manager
        /// loaded.
        /// </summary>
        public override void UnloadContent()
        {
            tabla.Dispose();
            tabla = null;
            content.Unload();
        }

        /// <summary>
        /// Besides drawing, each frame advances the text timer and refills page from the score
        /// tables, so the table follows changes to them.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            // The text phase runs only at EndGame while tiempoTexto is positive, and each frame
            // here lowers it. At other states, or once it runs out, the table is drawn instead.
            if (tiempoTexto > TimeSpan.Zero && DataGame.gamePlay == GameState.EndGame)
            {
                tiempoTexto -= gameTime.ElapsedGameTime;

                if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                {
                    // The text is centred on a 1280x720 screen using its size at scale 2.
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, _result, new Vector2((1280f - ScreenManager.Font.MeasureString(_result).X * 2) / 2, (720f - ScreenManager.Font.MeasureString(_result).Y * 2) / 2), Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                }
                else
                {
                    // Deathmatch and every other non-team type draw three lines at scale 1.5, 32
                    // pixels apart. All are placed from the unscaled size of _result, so they
                    // share one left edge.
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, _result, new Vector2((1280f - ScreenManager.Font.MeasureString(_result).X) / 2, (720f - ScreenManager.Font.MeasureString(_result).Y) / 2 - 32), Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, _result2, new Vector2((1280f - ScreenManager.Font.MeasureString(_result).X) / 2, (720f - ScreenManager.Font.MeasureString(_result).Y) / 2), Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, _result3, new Vector2((1280f - ScreenManager.Font.MeasureString(_result).X) / 2, (720f - ScreenManager.Font.MeasureString(_result).Y) / 2 + 32), Color.White, 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                }
            }
            else
            {
                // Table origin, the same point where the table texture is drawn. The column header
                // positions are offsets from it; the headers are drawn over the table, after it.
                int x = 190;
                int y = 110;

                if (DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                {
                    // Deathmatch draws one list of up to 12 rows from mScoresGame, starting at 156
                    // and 38 pixels apart, so the twelfth row sits at 156 + 11 * 38 = 574.
                    ScreenManager.SpriteBatch.Draw(tabla, new Vector2(x, y), Color.White);

                    int yy = 156;
                    // The gamertag x is absolute, while the other columns are offsets from the
                    // origin, giving 700, 900 and 1000.
                    int _xGamerTag = 280;
                    int _xScore = x + 510;
                    int _xKills = x + 710;
                    int _xDeaths = x + 810;

                    if (DataGame.mScoresGame.getFullListSize(0) > 0)
                    {
                        DataGame.mScoresGame.fillPageFromFullList(0, 0, page);
                        for (int i = 0; i < page.Length; i++)
                        {
                            if (page[i] != null)
                            {
                                // The rank number sits at x + 10, and its icon sits 14 pixels
                                // higher at scale 1.5. Prestige 0 picks the rank icon, which needs
                                // a rank from 1 to 50; any other prestige picks a prestige icon
                                // and needs 1 to 6, or the lookups fall outside the arrays.
                                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Rango.ToString(), new Vector2(x + 10, yy), Color.White);
                                if (page[i].Prestigio == 0)
                                {
                                    ScreenManager.SpriteBatch.Draw(iconoRangoTexture[rango[page[i].Rango - 1] - 1], new Vector2(x + 32, yy - 14), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                                }
                                else
                                {
                                    ScreenManager.SpriteBatch.Draw(iconoPrestigioTexture[prestigio[page[i].Prestigio - 1] - 1], new Vector2(x + 32, yy - 14), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                                }
                               
                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Gamertag, new Vector2(_xGamerTag, yy), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Score.ToString(), new Vector2(_xScore, yy), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Abatidos.ToString(), new Vector2(_xKills, yy), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Muertes.ToString(), new Vector2(_xDeaths, yy), Color.White);
                                }

                                // Rows advance only for entries actually drawn, so null slots
                                // leave no gaps.
                                yy += 38;
                            }
                        }
                    }
                }
                else
                {
                    // In the team layout, blue rows from mScoresGameTeamBlue start at 156 and red
                    // rows at 384, sharing the Deathmatch columns.
                    ScreenManager.SpriteBatch.Draw(tablaPorEquipos, new Vector2(x, y), Color.White);

                    int yyA = 156;
                    // 228 is six rows of 38, so a blue list longer than six rows reaches into the
                    // red block.
                    int yyR = 156 + 228;

                    int _xGamerTag = 280;
                    int _xScore = x + 510;
                    int _xKills = x + 710;
                    int _xDeaths = x + 810;

                    if (DataGame.mScoresGameTeamBlue.getFullListSize(0) > 0)
                    {
                        // page is refilled from the blue table here and from the red table below,
                        // so each block draws from its own fill.
                        DataGame.mScoresGameTeamBlue.fillPageFromFullList(0, 0, page);
                        for (int i = 0; i < page.Length; i++)
                        {
                            if (page[i] != null)
                            {
                                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Rango.ToString(), new Vector2(x + 10, yyA), Color.White);
                                if (page[i].Prestigio == 0)
                                {
                                    ScreenManager.SpriteBatch.Draw(iconoRangoTexture[rango[page[i].Rango-1]-1], new Vector2(x + 32, yyA - 14), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                                }
                                else
                                {
                                    ScreenManager.SpriteBatch.Draw(iconoPrestigioTexture[prestigio[page[i].Prestigio - 1] - 1], new Vector2(x + 32, yyA - 14), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Gamertag, new Vector2(_xGamerTag, yyA), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Score.ToString(), new Vector2(_xScore, yyA), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Abatidos.ToString(), new Vector2(_xKills, yyA), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Muertes.ToString(), new Vector2(_xDeaths, yyA), Color.White);
                                }

                                yyA += 38;
                            }
                        }
                    }
                    // The red block repeats the blue drawing at yyR, using the same columns and
                    // icon rules.
                    if (DataGame.mScoresGameTeamRed.getFullListSize(0) > 0)
                    {
                        DataGame.mScoresGameTeamRed.fillPageFromFullList(0, 0, page);

                        for (int i = 0; i < page.Length; i++)
                        {
                            if (page[i] != null)
                            {
                                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Rango.ToString(), new Vector2(x + 10, yyR), Color.White);
                                if (page[i].Prestigio == 0)
                                {
                                    ScreenManager.SpriteBatch.Draw(iconoRangoTexture[rango[page[i].Rango - 1] - 1], new Vector2(x + 32, yyR - 14), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                                }
                                else
                                {
                                    ScreenManager.SpriteBatch.Draw(iconoPrestigioTexture[prestigio[page[i].Prestigio - 1] - 1], new Vector2(x + 32, yyR - 14), null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, Vector2.Zero, 1.5f, SpriteEffects.None, 0);
                                }

                                
                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Gamertag, new Vector2(_xGamerTag, yyR), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Score.ToString(), new Vector2(_xScore, yyR), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Abatidos.ToString(), new Vector2(_xKills, yyR), Color.White);
                                }

                                if (page[i] != null)
                                {
                                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, page[i].Muertes.ToString(), new Vector2(_xDeaths, yyR), Color.White);
                                }

                                yyR += 38;
                            }
                        }
                    }
                }

                // Headers are centred on fixed points 479, 789, 940 and 1040 across, with x at
                // 190, all at y 115.
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "GamerTag", new Vector2(x + 159 + 130 - ScreenManager.Font.MeasureString("GamerTag").X / 2, y + 5), Color.White);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Score", new Vector2(x + 369 + 230 - ScreenManager.Font.MeasureString("Score").X / 2, y + 5), Color.White);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Kills", new Vector2(x + 520 + 230 - ScreenManager.Font.MeasureString("Kills").X / 2, y + 5), Color.White);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Deaths", new Vector2(x + 620 + 230 - ScreenManager.Font.MeasureString("Deaths").X / 2, y + 5), Color.White);
            }

            ScreenManager.SpriteBatch.End();

        }

        #endregion //!update and draw



    }
}
