#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using SynapseGaming.LightingSystem.Core;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// The Gun: automatic, quick and short-ranged. Fills in the Weapon base fields, then loads its
    /// model.
    /// </summary>
    class WeaponGun : Weapon
    {
        const string fileModel = @"Models/Gun";

        public WeaponGun(ContentManager content, SceneInterface sceneInterface)
            : this()
        {
            cargadoresRestantes = maximosCargadores;
            municionCargadorUso = maximaMunicion;
            posicionFogonazo = new Vector3(0, 5f, 30f);
            _matrixArma = Matrix.CreateScale(0.01f) *
                Matrix.CreateRotationZ(MathHelper.ToRadians(-90)) *
                Matrix.CreateRotationY(MathHelper.ToRadians(-90)) *
                Matrix.CreateTranslation(new Vector3(-0.11f, 0.0523f, 0.0653f));
            LoadModel(fileModel, true, content, sceneInterface);
        }

        /// <summary>The stats alone, as the lobby shows them; no model.</summary>
        public WeaponGun()
        {
            precision = 30;
            _daño = 5;
            _alcance = 250f;
            tasaDisparo = 60;
            maximaMunicion = 30;
            maximosCargadores = 60;
        }
    }
}
