/*
 * Builds the title menu with entries for play, options, scores, credits, other titles, a
 * trial-only purchase entry and exit, and starts the menu music cue when it isn't already playing.
 * Each entry's handler pushes another screen, opens the sign-in or marketplace guide, or quits the
 * game. Before the base menu input runs, HandleInput drops the purchase entry once the trial ends
 * and records the signed-in gamertag once. As soon as the save device is ready, it also either
 * loads the saved file through LeerDatosJuego or fills DataGame with starting progress. Backing
 * out resets two shared flags before the base cancel runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using NetworkStateManagement;
using DalriNo;
namespace AvatarForTress
{
	class MainMenuScreen : MenuScreen
	{
		private ContentManager content;

		/// <summary>
		/// Static so that HandleInput can find and remove it; each new MainMenuScreen replaces it.
		/// </summary>
		static public MenuEntry buyEntry;
		static public bool testDelJugador = true;

		private AudioCategory fxVolumen;
		private AudioCategory musicVolumen;
	

		public MainMenuScreen()
			: base("")
		{
			MenuEntry startGameMenuEntry   = new MenuEntry("Start Game");
			MenuEntry optionsMenuEntry     = new MenuEntry("Options");
			MenuEntry highScoresMenuEntry  = new MenuEntry("High Scores");
			MenuEntry creditsMenuEntry     = new MenuEntry("Credits");
			MenuEntry otherGamesMenuEntry  = new MenuEntry("Other Games");
			buyEntry                       = new MenuEntry("Buy");
			MenuEntry exitMenuEntry        = new MenuEntry("Exit");

			
			startGameMenuEntry.Selected   += startGameMenuEntrySelected;
			optionsMenuEntry.Selected     += optionsMenuEntrySelected;
			highScoresMenuEntry.Selected  += highScoresMenuEntrySelected;
			creditsMenuEntry.Selected     += creditsMenuEntrySelected;
			otherGamesMenuEntry.Selected  += otherGamesMenuEntrySelected;
			// The purchase handler and its entry are wired only when the menu is built in trial
			// mode.
			if (Guide.IsTrialMode)
			{
				buyEntry.Selected += buyMenuEntrySelected;
			}
			exitMenuEntry.Selected        += exitMenuEntrySelected;
			
			MenuEntries.Add(startGameMenuEntry);
			MenuEntries.Add(optionsMenuEntry);
			MenuEntries.Add(highScoresMenuEntry);
			MenuEntries.Add(creditsMenuEntry);
			MenuEntries.Add(otherGamesMenuEntry);
			if (Guide.IsTrialMode)
			{
				MenuEntries.Add(buyEntry);
			}
			MenuEntries.Add(exitMenuEntry);

			// A stopped cue is replaced by a fresh one from the sound bank rather than played
			// again. A playing cue is left alone, so rebuilding this screen doesn't restart the
			// music.
			if (DataGame.musicaMenus != null)
			{
				if (!DataGame.musicaMenus.IsPlaying)
				{
					DataGame.musicaMenus = AvatarForTress.soundBank.GetCue("musicaMenus");
					DataGame.musicaMenus.Play();
				}
			}

			else
			{
				DataGame.musicaMenus = AvatarForTress.soundBank.GetCue("musicaMenus");
				if (!DataGame.musicaMenus.IsPlaying)
				{
					DataGame.musicaMenus.Play();
				}
			}
			
		}

		private void signIn()
		{
		}


	
		public override void LoadContent()
		{
			// Created once; any later LoadContent call reuses the existing manager.
			if (content == null)
			{

				content = new ContentManager(ScreenManager.Game.Services, "Content");
			   
			}

			base.LoadContent();
		}

		
		void startGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			// Null when the controller that pressed the entry has no profile signed in.
			SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];

			if (gamer != null)
			{
				// The new screen is tied to DataGame.playerIndex, not to the controller that
				// pressed the entry.
				ScreenManager.AddScreen(new MenuTipoJuego(),DataGame.playerIndex);
			}
			else
			{
				// Guide calls made while the guide is already showing throw, so the sign-in pane
				// opens only when it is hidden.
				if (!Guide.IsVisible)
				{
					Guide.ShowSignIn(1, false);
					if (gamer != null)
					{
						ScreenManager.AddScreen(new MenuTipoJuego(),DataGame.playerIndex);
					}
				}
			}
		}



		void optionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
				ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
		}

		void highScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			ScreenManager.AddScreen(new TablaRecors(), e.PlayerIndex);
		}



		void creditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			ScreenManager.AddScreen(new creditsMenuScreen(), e.PlayerIndex);
		}


		void otherGamesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			ScreenManager.AddScreen(new PropagandaMenuScreen(), e.PlayerIndex);
		}

		

		void buyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			// With no profile on that controller, sign-in opens. A guest, or a profile without
			// Live or purchase rights, gets a warning box. Otherwise the marketplace opens.
			SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];
			if (gamer != null)
			{
				if (gamer != null && !DataGame.signedJugador.IsGuest)
				{
					if (DataGame.signedJugador.IsSignedInToLive && DataGame.signedJugador.Privileges.AllowPurchaseContent)
					{
						if (!Guide.IsVisible)
						{
							Guide.ShowMarketplace(e.PlayerIndex);
						}
					}
					else
					{
						// The message box is asynchronous; FinMensage completes it once it is
						// dismissed.
						Guide.BeginShowMessageBox(e.PlayerIndex, "Error",
							"You must sign in with live enabled account",
							new string[] { "OK" }, 0, 
							MessageBoxIcon.Warning, 
							FinMensage, null);
					}
				}
				else
				{
					Guide.BeginShowMessageBox(e.PlayerIndex, "Error",
							"You must sign in with live enabled account",
							new string[] { "OK" }, 0, 
							MessageBoxIcon.Warning, 
							FinMensage, null);
				}
			}
			else
			{
				if (!Guide.IsVisible)
				{
					Guide.ShowSignIn(1, false);
				}
			}
		   
		}

		public override void HandleInput(InputState input)
		{
			// Once the game is bought, the purchase entry leaves the live menu on the next input
			// frame.
			if (!Guide.IsTrialMode && this.MenuEntries.Contains(buyEntry))
			{
				this.MenuEntries.Remove(buyEntry);
			}
			// Everything below needs a profile stored in DataGame.signedJugador; with none, only
			// the purchase-entry check runs.
			if (DataGame.signedJugador != null)
			{
				// An empty NombreGamertagJugador means the gamertag hasn't been taken yet. Filling
				// it here keeps this block from running again.
				if (DataGame.signedJugador != null && !DataGame.signedJugador.IsGuest && DataGame.NombreGamertagJugador == "")
				{
					DataGame.signedJugador.Presence.PresenceMode = GamerPresenceMode.AtMenu;
					DataGame.NombreGamertagJugador = DataGame.signedJugador.Gamertag;
					
				}
				// The device must report IsReady before any file call. datosIniciados is set in
				// both branches, so later frames skip this block.
				if (!DataGame.datosIniciados && AvatarForTress.saveDevice.IsReady)
				{
					if (!DataGame.seHaCargadoDatos)
					{
						if (AvatarForTress.saveDevice.FileExists("AvatarFortress", "AvatarFortress"))
						{
							DataGame.seHaCargadoDatos = true;
							DataGame.datosIniciados = true;
							AvatarForTress.saveDevice.Load("AvatarFortress", "AvatarFortress", AvatarForTress.LeerDatosJuego);
						}
						else
						{
							DataGame.seHaCargadoDatos = false;
							// An existing score container is kept; only a missing one is created.
							if (DataGame.mScores == null)
							{
								DataGame.mScores = new DalriNo.TopScoreListContainer(1, 16);
							}
							// Starting values for a fresh profile. Index 0 is set to 0 and indices
							// 1 to 3 are set to 1.
							DataGame.armasBloqueadas[0] = 0;
							DataGame.armasBloqueadas[1] = 1;
							DataGame.armasBloqueadas[2] = 1;
							DataGame.armasBloqueadas[3] = 1;
							DataGame.prestigioPlayer = 0;
							DataGame.prestigioNextPlayer = 1;
							DataGame.rangoPlayer = 1;
							DataGame.rangoNext = 2;
							DataGame.xp = 0;
							DataGame.xpNextRango = 2500;
							DataGame.puntoJugadorTotales = 0;
							DataGame.anteriorXp = 0;
							DataGame.acumulaXp = 0;
							DataGame.datosIniciados = true;
						}
					}
				}
			}
			base.HandleInput(input);
		    
		}



		/// <summary>
		/// Completes the warning boxes opened by the purchase handler. The chosen button isn't
		/// read, since OK is the only one offered.
		/// </summary>
		void FinMensage(IAsyncResult result)
		{

			Guide.EndShowMessageBox(result);
		}

		void exitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			// Quits straight away, with no confirmation box.
			ScreenManager.Game.Exit();
		}

		protected override void OnCancel(PlayerIndex playerIndex)
		{
			// Both flags are set before the base cancel runs, so whatever reads them afterwards
			// sees them already true.
			testDelJugador = true;
			PressStart.pintaTitulo = true;
			base.OnCancel(playerIndex);
		  
		}

		void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
		{
		}

	}
}
