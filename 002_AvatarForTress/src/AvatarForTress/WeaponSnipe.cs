#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using SynapseGaming.LightingSystem.Core;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// The sniper rifle: single shots, precise and long-ranged, aimed through the full-screen
    /// scope. Fills in the Weapon base fields, then loads its model.
    /// </summary>
    class WeaponSnipe : Weapon
    {
        const string fileModel = @"Models/Sniper";

        public WeaponSnipe(ContentManager content, SceneInterface sceneInterface)
            : this()
        {
            cargadoresRestantes = maximosCargadores;
            municionCargadorUso = maximaMunicion;
            posicionFogonazo = new Vector3(0, 5f, 40f);
            _matrixArma = Matrix.CreateScale(0.01f) *
                Matrix.CreateRotationZ(MathHelper.ToRadians(-90)) *
                Matrix.CreateRotationY(MathHelper.ToRadians(-90)) *
                Matrix.CreateTranslation(new Vector3(-0.15f, 0.0523f, 0.0653f));
            LoadModel(fileModel, false, content, sceneInterface);
        }

        /// <summary>The stats alone, as the lobby shows them; no model.</summary>
        public WeaponSnipe()
        {
            precision = 90;
            _daño = 18;
            _alcance = 2000f;
            tasaDisparo = 10;
            maximaMunicion = 5;
            maximosCargadores = 20;
        }
    }
}
