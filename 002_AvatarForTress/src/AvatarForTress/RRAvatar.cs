/*
 * Builds a renderable avatar from a description and combines the two animation slots inherited
 * from RRAnimationAvatar into one skeleton pose each frame. InicializaAvatar must run before
 * Update, and again after the graphics device is recreated; it creates the renderer and Avatar,
 * picks a local offset by player type and sizes the 71-entry pose list. Update places the avatar
 * by localMatrix times the caller's world matrix, advances both animations, copies the lower-body
 * pose and overlays BackLower and its descendants from the top animation, and for the player
 * shrinks bone 19. Both slots must have been filled by animation_Play before Update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using DigitalRune.Physics;
using DigitalRune.Physics.Specialized;
using SynapseGaming.LightingSystem.Rendering;

namespace AvatarForTress
{
    public class RRAvatar : RRAnimationAvatar
    {
        #region Variables
        /// <summary>
        /// Descripcion del avatar
        /// </summary>
        public AvatarDescription avatarNewDescription;

        /// <summary>
        /// Renderizador del avatar
        /// </summary>
        private AvatarRenderer avatarRender;

        /// <summary>
        /// Holds one matrix per avatar bone (71). UpdateTransforms fills it by index, so its count
        /// must stay at 71.
        /// </summary>
        List<Matrix> finalBoneTransforms = new List<Matrix>(AvatarRenderer.BoneCount);

        List<Matrix> bonesWorldSpace;

        /// <summary>
        /// Indices of BackLower and every bone descending from it, as found by FindInfluencedBones;
        /// these bones take their pose from the top animation.
        /// </summary>
        List<int> upperBodyBones;

        /// <summary>
        /// Avatar con todo lo necesario para poder ser renderizado junto
        /// con Xna-SynapsegamingSunburn
        /// </summary>
        private Avatar avatar;

        /// <summary>
        /// Matriz de transformacion del modelo
        /// </summary>
        private Matrix localMatrix;

        /// <summary>
        /// Tipo de jugador
        /// </summary>
        private TypePlayer typePlayer;
        #endregion Variables

        #region Propiedades
        /// <summary>
        /// Devuelve o asigna la matriz de tranformaciond el avatar
        /// </summary>
        public Matrix LocalMatrix
        {
            get { return localMatrix; }
            set { localMatrix = value; }
        }

        /// <summary>
        /// Devuelve el avatar asociado al objeto RRAvatar
        /// </summary>
        public Avatar GetAvatar
        {
            get { return avatar; }

        }
        #endregion Propiedades

        #region Constructores

        /// <summary>
        /// Constructor del objeto
        /// </summary>
        public RRAvatar() : base()
        {
        }

        /// <summary>
        /// Inicializa los components del avatar para que pueda renderizarse en la escena.
        /// Es necesaria llamarla antes de cargar cada mapa ya que la inicializacion del Device
        /// genera que toda la informacion de contenido pase a null y por tanto habra que inicializar
        /// de todo nuevo el avatar para volver a asignarlo a la escena y que sea renderizado
        /// </summary>
        /// <param name="type">Tipo de jugador</param>
        /// <param name="simulation">Simulacion fisica del juego</param>
        public void InicializaAvatar(TypePlayer type, Simulation simulation)
        {
            typePlayer = type;

            if (DataGame.avatarDescripcionJugador == null)
                throw new ArgumentNullException("No tenemos ninguna descripcion del avatar");
            // asignamos la descripcion
            avatarNewDescription = DataGame.avatarDescripcionJugador;
            //Creamos un renderizador para este avatar.
            avatarRender = new AvatarRenderer(avatarNewDescription, false);
            // Creamos un objeto avatar, con el renderizador y la descripcion.
            avatar = new Avatar(avatarRender, avatarNewDescription);

            avatar.Visibility = SynapseGaming.LightingSystem.Core.ObjectVisibility.RenderedAndCastShadows;

            // The player is drawn at half scale and lowered by half of (Height - 0.3); a height of
            // 1.8 gives (1.8 - 0.3) / 2 = 0.75 down. Other types keep full scale, and both shift
            // 0.005 along Z.
            if (type == TypePlayer.Local)
            {
                localMatrix = Matrix.CreateScale(0.5f, 0.5f, 0.5f)*
                             Matrix.CreateTranslation(0.0f, -(avatar.Description.Height - 0.3f) / 2.0f, 0.005f);
            }
            else
            {
                localMatrix = Matrix.CreateScale(1.0f, 1.0f, 1.0f)*
                                             Matrix.CreateTranslation(0.0f, 0.0f, 0.005f);
            }

            // Update later replaces World each frame with localMatrix times the caller's matrix.
            avatar.World = localMatrix;

            // Bone indices come from the new renderer's ParentBones and rely on the
            // parent-before-child ordering that FindInfluencedBones uses.
            upperBodyBones = FindInfluencedBones(AvatarBone.BackLower, avatarRender.ParentBones);

            // The list is cleared first because InicializaAvatar can run more than once; otherwise
            // it would grow past 71, and UpdateTransforms, which loops over its count, would index
            // beyond the animation's bones.
            finalBoneTransforms.Clear();

            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                finalBoneTransforms.Add(Matrix.Identity);
            }


            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);

            // initialize to identity matrices
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
            }
        }

        /// <summary>
        /// Raises the avatar by the same amount that ResetMatrixLocal and the player setup lower
        /// it, keeping half scale. The change reaches avatar.World on the next Update.
        /// </summary>
        public void ChangeMatrixLocal()
        {
            localMatrix = Matrix.CreateScale(0.5f, 0.5f, 0.5f) *
                            Matrix.CreateTranslation(0.0f, (avatar.Description.Height - 0.3f) / 2.0f, 0.005f);
        }

        /// <summary>
        /// Restores the player offset that InicializaAvatar sets.
        /// </summary>
        public void ResetMatrixLocal()
        {
            localMatrix = Matrix.CreateScale(0.5f, 0.5f, 0.5f) *
                            Matrix.CreateTranslation(0.0f, -(avatar.Description.Height - 0.3f) / 2.0f, 0.005f);
        }

        /// <summary>
        /// Inicializa los components del avatar para que pueda renderizarse en la escena.
        /// Es necesaria llamarla antes de cargar cada mapa ya que la inicializacion del Device
        /// genera que toda la informacion de contenido pase a null y por tanto habra que inicializar
        /// de todo nuevo el avatar para volver a asignarlo a la escena y que sea renderizado
        /// </summary>
        /// <param name="type">Tipo de jugador</param>
        /// <param name="des">Descripcion que se le asignara al avatar</param>
        /// <param name="simulation">Simulacion fisica del juego</param>
        public void InicializaAvatar(TypePlayer type, AvatarDescription des, Simulation simulation)
        {
            typePlayer = type;

            // The global player description is still required, even though this overload builds
            // the avatar from des.
            if (DataGame.avatarDescripcionJugador == null)
                throw new ArgumentNullException("No tenemos ninguna descripcion del avatar");
            // asignamos lad descripcion
            if (des != null)
            {
                // A null or invalid description falls back to a random one, so this overload
                // always produces an avatar.
                if (des.IsValid)
                {
                    avatarNewDescription = des;

                }
                else
                {
                    avatarNewDescription = AvatarDescription.CreateRandom();
                }
            }
            else
            {
                avatarNewDescription = AvatarDescription.CreateRandom();
            }
            //Creamos un renderizador para este avatar.
            avatarRender = new AvatarRenderer(avatarNewDescription, false);
            // Creamos un objeto avatar, con el renderizador y la descripcion.
            avatar = new Avatar(avatarRender, avatarNewDescription);

            avatar.Visibility = SynapseGaming.LightingSystem.Core.ObjectVisibility.RenderedAndCastShadows;

            if (type == TypePlayer.Local)
            {
                localMatrix = Matrix.CreateScale(0.5f, 0.5f, 0.5f) *
                                        Matrix.CreateTranslation(0.0f, -(avatar.Description.Height - 0.3f) / 2.0f, 0.005f);
            }
            else
            {
                localMatrix = Matrix.CreateScale(1.0f, 1.0f, 1.0f) *
                                             Matrix.CreateTranslation(0.0f, 0.0f, 0.005f);
            }

            avatar.World = localMatrix;



            upperBodyBones = FindInfluencedBones(AvatarBone.BackLower, avatarRender.ParentBones);

            finalBoneTransforms.Clear();

            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                finalBoneTransforms.Add(Matrix.Identity);
            }

            
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);

            // initialize to identity matrices
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
            }
        }

        /// <summary>
        /// Se actualiza el avatar en cada frame
        /// </summary>
        /// <param name="gametime">Tiempo de juego</param>
        /// <param name="worldMatrix">matriz de transformacion del mundo del avatar</param>
        public void Update(GameTime gametime, Matrix worldMatrix, bool ragdollActive)
        {
            // Fails if InicializaAvatar has not run yet.
            if (avatar == null)
                throw new ArgumentNullException("El avatar no ha sido creado");
            // localMatrix is applied first, in the avatar's own space, and then the caller's world
            // transform.
            avatar.World = localMatrix * worldMatrix;

            // The order matters: the animations advance, UpdateTransforms then reads their new
            // poses and assigns SkinBones, and only after that does ReduceCabeza scale a bone of
            // that fresh pose.
            UpdateAnimation(gametime);

            UpdateTransforms();

            if(typePlayer == TypePlayer.Local)
                ReduceCabeza();
        }

        private void UpdateTransforms()
        {

            

            // Both slots must hold an animation; a slot stopped by animation_Stop still supplies
            // its bones here.
            ReadOnlyCollection<Matrix> bonesTop = AnimationTop.BoneTransforms;
            ReadOnlyCollection<Matrix> bonesLower = AnimationLower.BoneTransforms;


            // Every bone starts from the lower animation, and then the BackLower subtree is
            // overwritten from the top one. When both slots share an All animation, the result is
            // that animation's pose.
            for (int i = 0; i < finalBoneTransforms.Count; i++)
            {
                finalBoneTransforms[i] = bonesLower[i];
            }

            for (int i = 0; i < upperBodyBones.Count; i++)
            {

                finalBoneTransforms[upperBodyBones[i]] = bonesTop[upperBodyBones[i]];


            }



            avatar.SkinBones = finalBoneTransforms;
           
           
        }

        public void ReduceCabeza()
        { 

            if (avatar == null)
                throw new ArgumentNullException("El avatar no ha sido declarado");


            // Does nothing until the renderer has finished loading.
            if (avatarRender != null && avatarRender.State == AvatarRendererState.Ready)
            {
                // Scales bone 19 to 1% of the current pose. This must run once per Update, since a
                // second call would multiply the scale down to 0.0001.
                this.avatar.SkinBones[(int)AvatarBone.Head] = this.avatar.SkinBones[(int)AvatarBone.Head] * Matrix.CreateScale(0.01f);
            }
        }

        public void RotaColumna(float angle)
        {
            // Only the upper limit is clamped: 0.6 becomes 0.44 radians, while negative angles
            // pass through unchanged.
            if (angle > 0.44f)
            {
                angle = 0.44f;
            }

            // Rotates bone 1 about X by -angle on top of this frame's pose. Update rebuilds
            // SkinBones from the animations, so the rotation must be reapplied after each Update.
            avatar.SkinBones[(int)AvatarBone.BackLower] = avatar.SkinBones[(int)AvatarBone.BackLower] *
                                   Matrix.CreateRotationX(-angle);

        }

        

        public void BoneInWorldSpace(AvatarBone Bone, out Matrix Result)
        {
            if ((avatarRender != null) && (avatarRender.State == AvatarRendererState.Ready))
            {
                IList<Matrix> bindPose = avatarRender.BindPose;
                IList<int> parentBones = avatarRender.ParentBones;
                int boneIndex = (int)Bone;
                
                    Result = Matrix.Identity;
                    // Walks from the bone up to the root, whose parent is -1, multiplying skin by
                    // bind pose for each bone. With XNA's row-vector order the child comes first,
                    // so a chain 5 → 1 → 0 gives M5 * M1 * M0.
                    while (boneIndex != -1)
                    {
                        Matrix mat = Matrix.Multiply(avatar.SkinBones[boneIndex], bindPose[boneIndex]);
                        Result = Matrix.Multiply(Result, mat);
                        boneIndex = parentBones[boneIndex];
                    }
                
                // Finally moves the pose from avatar space into the scene using avatar.World.
                Result = Matrix.Multiply(Result, avatar.World);
                

            }
            else
            {
                // Before the renderer is ready, returns a world matrix at (0, 0, 500) facing +Z
                // with Y up.
                Result = Matrix.CreateWorld(new Vector3(0, 0, 500), new Vector3(0, 0, 1), new Vector3(0, 1, 0));
            }
        }

        /// <summary>
        /// Uses the same chain as BoneInWorldSpace but without avatar.World, so the result stays in
        /// the avatar's own space; returns identity before the renderer is ready.
        /// </summary>
        public void BoneInLocalSpace(AvatarBone Bone, out Matrix Result)
        {
            if ((avatarRender != null) && (avatarRender.State == AvatarRendererState.Ready))
            {
                IList<Matrix> bindPose = avatarRender.BindPose;
                IList<int> parentBones = avatarRender.ParentBones;
                int boneIndex = (int)Bone;
               
                    Result = Matrix.Identity;
                    while (boneIndex != -1)
                    {
                        Matrix mat = Matrix.Multiply(avatar.SkinBones[boneIndex], bindPose[boneIndex]);
                        Result = Matrix.Multiply(Result, mat);
                        boneIndex = parentBones[boneIndex];
                    }
                

            }
            else
            {
                Result = Matrix.Identity;
            }
        }

        /// <summary>
        /// Encuentra todos los huesos influidos por cierto hueso
        /// </summary>
        /// <param name="avatarBone">hueso en cuestion</param>
        /// <param name="parentBones">indices de los huesos padre</param>
        /// <returns>lista de los huesos influidos por el hueso en cuestion</returns>
        private List<int> FindInfluencedBones(AvatarBone avatarBone, ReadOnlyCollection<int> parentBones)
        {
            List<int> list = new List<int>();

            list.Add((int)avatarBone);

            // Assume that the numbering of the bones passed in means that it is
            // always true that a parent bone has a lower number than its child. 
            //Se asume que la enumeracion de los huesos es de modo que
            //siempre sera cierto que un padre tiene un numero inferior 
            //que sus hijos.
            for (int i = list[0] + 1; i < parentBones.Count; i++)
            {
                // A bone joins when its parent is already in the list. Starting from bone 3, bone
                // 4 (parent 3) and bone 5 (parent 4) join, while bone 6 (parent 0) does not.
                // List.Contains makes this quadratic, which stays small at 71 bones.
                if (list.Contains(parentBones[i]))
                {
                    list.Add(i);
                }
            }

            return list;
        }
        #endregion Constructores
    }

}
