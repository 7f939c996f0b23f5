/*
 * The options menu, opened from the main menu and the pause menu: sound and music volume (0 to
 * 100, applied to the Default and Music categories at once), inverted look and stick sensitivity,
 * changed with left and right (select toggles the inversion), and an entry that shows the
 * controls. Leaving the screen stores the preferences in the save file.
 */
using System;
using Microsoft.Xna.Framework;
using NetworkStateManagement;
using AvatarForTress.Pantallas.GameScreens;

namespace AvatarForTress
{
    /// <summary>
    /// HandleInput finds the highlighted entry by comparing each entry's text with menuActivo, so
    /// every entry needs a text of its own; the four preference texts are rebuilt after every
    /// change.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        MenuEntry soundMenuEntry;
        MenuEntry musicMenuEntry;
        MenuEntry invertMenuEntry;
        MenuEntry sensitivityMenuEntry;

        public OptionsMenuScreen()
            : base("Options")
        {
            // Created with empty text; SetMenuEntryText at the end of the constructor fills them
            // in from DataGame.
            soundMenuEntry = new MenuEntry("");
            musicMenuEntry = new MenuEntry("");
            invertMenuEntry = new MenuEntry("");
            sensitivityMenuEntry = new MenuEntry("");
            MenuEntry controlsMenuEntry = new MenuEntry("Controls");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Select on this entry toggles the inversion through Change; the direction passed
            // makes no difference for this entry.
            invertMenuEntry.Selected += delegate { Change(invertMenuEntry, 1); };
            controlsMenuEntry.Selected += delegate(object sender, PlayerIndexEventArgs e)
            {
                ScreenManager.AddScreen(new ControlsMenuScreen(), e.PlayerIndex);
            };
            // Back goes through OnCancel, so leaving by Back also stores the preferences.
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(soundMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(invertMenuEntry);
            MenuEntries.Add(sensitivityMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(backMenuEntry);

            SetMenuEntryText();
        }

        void SetMenuEntryText()
        {
            soundMenuEntry.Text = "Sound volume: " + DataGame.volumenSonido;
            musicMenuEntry.Text = "Music volume: " + DataGame.volumenMusica;
            invertMenuEntry.Text = "Inverted look: " + (DataGame.movimientoInvertido ? "On" : "Off");
            sensitivityMenuEntry.Text = "Stick sensitivity: " + DataGame.sensivilidadMando.ToString("0.0");
        }

        /// <summary>Steps the entry's preference one notch up (direction 1) or down (-1).</summary>
        void Change(MenuEntry entry, int direction)
        {
            // Volumes step by 10 and stay within 0 to 100: from 95, one step up gives 105, clamped
            // to 100. Sensitivity steps by 0.5 within 0.5 to 5. For any other entry (Controls,
            // Back) nothing changes here, but the volumes and texts are still reapplied below.
            if (entry == soundMenuEntry)
                DataGame.volumenSonido = (int)MathHelper.Clamp(DataGame.volumenSonido + 10 * direction, 0, 100);
            else if (entry == musicMenuEntry)
                DataGame.volumenMusica = (int)MathHelper.Clamp(DataGame.volumenMusica + 10 * direction, 0, 100);
            else if (entry == invertMenuEntry)
                DataGame.movimientoInvertido = !DataGame.movimientoInvertido;
            else if (entry == sensitivityMenuEntry)
                DataGame.sensivilidadMando = MathHelper.Clamp(DataGame.sensivilidadMando + 0.5f * direction, 0.5f, 5f);

            // Both categories are set on every call, whichever entry moved; 0.01 maps 0 to 100
            // onto 0.0 to 1.0, so 70 gives 0.7.
            DataGame.fxVolumen.SetVolume(0.01f * DataGame.volumenSonido);
            DataGame.musicVolumen.SetVolume(0.01f * DataGame.volumenMusica);

            SetMenuEntryText();
        }

        public override void HandleInput(InputState input)
        {
            // Falls back to the first entry (sound) when no entry's text matches menuActivo.
            MenuEntry selected = MenuEntries[0];
            foreach (MenuEntry entry in MenuEntries)
            {
                // If two entries had the same text, the later one in the list would win.
                if (entry.Text == menuActivo)
                    selected = entry;
            }

            if (input.IsMenuLeft(ControllingPlayer))
                Change(selected, -1);
            else if (input.IsMenuRight(ControllingPlayer))
                Change(selected, 1);

            // The base class still handles the rest of the input after the left or right step.
            base.HandleInput(input);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Storing is skipped when the save device is not ready; the screen still closes.
            if (AvatarForTress.saveDevice.IsReady)
                AvatarForTress.saveDevice.Save("AvatarFortress", "AvatarFortress", AvatarForTress.salvaDatosJuego);

            base.OnCancel(playerIndex);
        }
    }
}
