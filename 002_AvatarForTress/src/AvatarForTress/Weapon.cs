/*
 * Holds a weapon's stats as public fields and owns one scene object built from a content Model.
 * LoadModel must run first: it stores the automatic flag, loads the model and submits a
 * SceneObject with automatic updates to the scene's ObjectManager. After that, setting WorldMatrix
 * also moves the scene object; once unLoadContet clears the references, the setter only stores the
 * matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DigitalRune.Geometry;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;



namespace AvatarForTress
{
    /// <summary>
    /// Base of the weapons: their stats, magazines, muzzle offset and the model placed in the
    /// scene. Setting WorldMatrix moves the model.
    /// </summary>
    public class Weapon
    {
        Matrix worldMatrix;
        public Matrix WorldMatrix
        {
            get { return worldMatrix; }
            set
            {
                worldMatrix = value;
                if (_modelObject != null)
                    _modelObject.World = value;
            }
        }
        /// <summary>
        /// Offset in the hand bone's space; AvatarPlayer multiplies it ahead of the hand's world
        /// matrix.
        /// </summary>
        public Matrix _matrixArma;
        /// <summary>
        /// Muzzle offset in the weapon's own space. It is turned into a translation and applied
        /// before WorldMatrix to place the particle systems.
        /// </summary>
        public Vector3 posicionFogonazo;

        public int _daño;
        public float _alcance;
        public int precision;
        public int tasaDisparo;
        public int maximaMunicion;
        public int maximosCargadores;
        public int cargadoresRestantes;
        public int municionCargadorUso;
        public WeaponAdvantageType advantage1, advantage2, advantage3;

        public SceneObject _modelObject;
        Model _model;
        bool automatic;

        /// <summary>Whether holding the trigger keeps firing.</summary>
        public bool GetAutomatic { get { return automatic; } }

        public void LoadModel(string fileModel, bool automatic, ContentManager content, SceneInterface sceneInterface)
        {
            this.automatic = automatic;
            _model = content.Load<Model>(fileModel);
            _modelObject = new SceneObject(_model);
            _modelObject.World = Matrix.Identity;
            _modelObject.UpdateType = UpdateType.Automatic;
            sceneInterface.ObjectManager.Submit(_modelObject);
        }

        /// <summary>
        /// Maps the flag to RenderedAndCastShadows or None. It needs LoadModel first, because it
        /// dereferences _modelObject.
        /// </summary>
        public void Visible(bool visible)
        {
            _modelObject.Visibility = visible ? ObjectVisibility.RenderedAndCastShadows : ObjectVisibility.None;
        }

        /// <summary>
        /// Drops both references; afterwards WorldMatrix only stores values, and Visible needs a
        /// new LoadModel.
        /// </summary>
        public void unLoadContet()
        {
            _modelObject = null;
            _model = null;
        }
    }
}
