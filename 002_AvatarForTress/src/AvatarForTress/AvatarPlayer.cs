/*
 * Drives one player's avatar: it builds the avatar from an AvatarDescription, blends two
 * animations into its skin bones, places it in the world, and attaches a weapon and muzzle
 * particle systems to a hand bone. LoadAvatarDescription or GeneraAvatarDescription must run
 * first, because until then avatar is null and update does nothing. Each update advances
 * animacionActual, and UpdateTransforms takes every bone from the Pies animation and the bones
 * under AvatarBone.BackLower from the Cintura animation. Once the renderer is Ready, update sets
 * the world matrix and uses BoneInWorldSpace to chain the bones up to HuesoManoDerecha, which
 * positions arma and the particles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using NetworkStateManagement;
using DigitalRune.Animation;
using DigitalRune.Animation.Character;
using DigitalRune.Animation.Traits;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Geometry;
using DigitalRune.Particles;
using System.Collections.ObjectModel;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using AvatarForTress;

namespace AvatarFortress
{
    public class AvatarPlayer
    {
        /// <summary>
        /// Bone indices that are cast to AvatarBone: the weapon and particles follow
        /// HuesoManoDerecha, and encoje scales HuesoEncoje.
        /// </summary>
        private const int HuesoManoDerecha = 49;
        private const int HuesoEncoje = 19;

        /// <summary>
        /// All four systems receive the same muzzle pose in update.
        /// </summary>
        private ParticleSystem _particleSystem;
        private ParticleSystem _particleSystemLarga;
        private ParticleSystem _particleSystemRemoto;
        private ParticleSystem _particleSystemLargaRemoto;

        public bool cambioArmaRealizado;
        public AvatarDescription avatarNewDescription;
        private AvatarRenderer avatarRender;
        private AvatarAnimation animacionAvatar;
        private CAnimation animacionActual;

        private CAnimation animacionParado;
        private CAnimation animacionAndar;
        private CAnimation animacionAndarAtras;

        //apuntar con pistola
        private CAnimation animacionApuntarPistolaParado;
        private CAnimation animacionApuntarPistolaAndar;
        private CAnimation animacionApuntarPistolaAndarAtras;
        private CAnimation animacionApuntarPistolaCorriendo;
        private CAnimation animacionApuntarPistolaCorriendoAtras;

        //desapuntar de la pistola
        private CAnimation animacionDesApuntarPistolaParado;
        private CAnimation animacionDesApuntarPistolaAndar;
        private CAnimation animacionDesApuntarPistolaAndarAtras;
        private CAnimation animacionDesApuntarPistolaCorriendo;
        private CAnimation animacionDesApuntarPistolaCorriendoAtras;

        //disparar parado
        private CAnimation animacionDispararParado;
        private CAnimation animacionDispararAndar;
        private CAnimation animacionDispararAndarAtras;
        private CAnimation AnimacionDispararCorriendo;
        private CAnimation AnimacionDispararCorriendoAtras;

        //solo dispara cintura
        private CAnimation animacionDispararCinturaParado;
        private CAnimation animacionDispararCinturaAndar;
        private CAnimation animacionDispararCinturaAndarAtras;
        private CAnimation AnimacionDispararCinturaCorriendo;
        private CAnimation AnimacionDispararCinturaCorriendoAtras;

        // recargar arma pistola
        private CAnimation animacionRecargaPistolaParado;
        private CAnimation animacionRecargaPistolaAndar;
        private CAnimation animacionRecargaPistolaAndarAtras;
        private CAnimation AnimacionRecargaPistolaCorriendo;
        private CAnimation AnimacionRecargaPistolaCorriendoAtras;

        //Cambio de arma
        private CAnimation animacionCambiaArmaParado;
        private CAnimation animacionCambiaArmaAndar;
        private CAnimation animacionCambiaArmaAndarAtras;
        private CAnimation AnimacionCambiaArmaCorriendo;
        private CAnimation AnimacionCambiaArmaCorriendoAtras;

        //animacionRifle andar
        private CAnimation animacionRifleAndar;
        private CAnimation animacionRifleAndarAtras;

        //apuntar con rifle
        private CAnimation animacionApuntarRifleParado;
        private CAnimation animacionApuntarRifleAndar;
        private CAnimation animacionApuntarRifleAndarAtras;
        private CAnimation animacionApuntarRifleCorriendo;
        private CAnimation animacionApuntarRifleCorriendoAtras;

        //desapuntar rifle
        private CAnimation animacionDesApuntarRifleParado;
        private CAnimation animacionDesApuntarRifleAndar;
        private CAnimation animacionDesApuntarRifleAndarAtras;
        private CAnimation animacionDesApuntarRifleCorriendo;
        private CAnimation animacionDesApuntarRifleCorriendoAtras;

        //disparar Rifle parado
        private CAnimation animacionDispararRifleParado;
        private CAnimation animacionDispararRifleAndar;
        private CAnimation animacionDispararRifleAndarAtras;
        private CAnimation AnimacionDispararRifleCorriendo;
        private CAnimation AnimacionDispararRifleCorriendoAtras;

        //solo dispara rifle cintura
        private CAnimation animacionDispararCinturaRifleParado;
        private CAnimation animacionDispararCinturaRifleAndar;
        private CAnimation animacionDispararCinturaRifleAndarAtras;
        private CAnimation AnimacionDispararCinturaRifleCorriendo;
        private CAnimation AnimacionDispararCinturaRifleCorriendoAtras;

        // recargar arma Rifle
        private CAnimation animacionRecargaRifleParado;
        private CAnimation animacionRecargaRifleAndar;
        private CAnimation animacionRecargaRifleAndarAtras;
        private CAnimation AnimacionRecargaRifleCorriendo;
        private CAnimation AnimacionRecargaRifleCorriendoAtras;

        
        private IAvatarAnimation[] animations ;
        public bool[] AnimationLoop = { true,true,true,true,true,true,true, true,
                                  false, false, false, false, false, false, false, false,false,
                                  false};  //18

        private IAvatarAnimation animationsActual;
        
        /// <summary>
        /// Reads the play/stop status that CAnimation.UpdateAnimations last derived from the
        /// Cintura animation of animacionActual.
        /// </summary>
        public AnimationStatus GetAnimState
        {
            get
            {
                return animacionActual.AnimationState;
            }
        }

        private AnimationType currentType;
        private AnimationType currentTypeOld;
     
        /// <summary>
        /// Blended per-bone transforms handed to avatar.SkinBones. The list starts empty with only
        /// its capacity set and gets BoneCount identity entries when a description is loaded;
        /// UpdateTransforms uses that count as its loop bound.
        /// </summary>
        List<Matrix> finalBoneTransforms = new List<Matrix>(AvatarRenderer.BoneCount);
        /// <summary>
        /// World-space matrix per bone, filled to BoneCount entries on load so BonesToWorldSpace
        /// can write by index.
        /// </summary>
        List<Matrix> bonesWorldSpace;
        /// <summary>
        /// Indices of AvatarBone.BackLower and every bone found under it; stays null until a
        /// description is loaded.
        /// </summary>
        List<int> upperBodyBones;
        Avatar avatar;
        private TimeSpan animacionVelocidad = new TimeSpan(0,0,0,0,64);
        /// <summary>
        /// Static, so one value is shared by every AvatarPlayer.
        /// </summary>
        public static Vector3 _posicionCamaraCabeza = Vector3.Zero;
        public static Vector3 posicionCamaraCabeza{
            get { return _posicionCamaraCabeza; }
            set { _posicionCamaraCabeza = value; }
        }
        public int numeroAnimacionMezcla = 11;

        private bool _remoto;

        public Weapon arma;

        private EstadoCintura estadoCinturaOld;

        /// <summary>
        /// Pose of the weapon origin, not the muzzle, in world space; update refreshes it only
        /// while the renderer is Ready.
        /// </summary>
        private Pose posicionDisparo;
        public Pose GetPosicionDisparo
        {
            get { return posicionDisparo; }
        }

        /// <summary>
        /// The local player is placed with posicionLocal and a remote one with posicionRemoto; the other matrix is
        /// ignored.
        /// </summary>
        public void update(bool animacionInversa, Matrix posicionRemoto,
            GameTime gameTime, 
            Matrix posicionLocal, 
            bool remoto)
        {
            Matrix posicionJugador = Matrix.Identity;

            _remoto = remoto;
            if(!remoto){
                posicionJugador = posicionLocal;
            }
            else
            {
                posicionJugador = posicionRemoto;
            }


            // Until a description is loaded there is no avatar, so the call only records _remoto.
            if (avatar != null)
            {
                // The animation is advanced first and then blended, so the hand bone read below
                // reflects this frame's pose.
                animacionActual.UpdateAnimations();
                if (upperBodyBones != null)
                {
                    UpdateTransforms();
                }

                // World placement and weapon attachment wait for the renderer to be Ready; before
                // that, BoneInWorldSpace would return only its fallback matrix.
                if (avatarRender.State == AvatarRendererState.Ready)
                {
                    if (!remoto)
                    {
                        // The scale is applied before the translation, so the offset is not
                        // halved. For a Height of 1.7 the avatar drops by (1.7 - 0.3) / 2 = 0.7
                        // units before posicionJugador is applied.
                        avatar.World = Matrix.CreateScale(0.5f, 0.5f, 0.5f) * Matrix.CreateTranslation(0f, -(avatar.Description.Height - .3f) / 2, 0.005f) * posicionJugador;
                    }
                    else
                    {
                        // Remote avatars keep unit scale and only the small z offset shared with
                        // the local case.
                        avatar.World = Matrix.CreateScale(1f, 1f, 1f) * Matrix.CreateTranslation(0f, 0f, 0.005f) * posicionJugador;
                    }

                    Matrix handToWorld;
                    BoneInWorldSpace((AvatarBone)HuesoManoDerecha, out handToWorld);

                    // _matrixArma is an offset in the hand's space, so it is multiplied before the
                    // hand's world matrix.
                    arma.WorldMatrix = arma._matrixArma * handToWorld;
                   

                    // The muzzle offset is applied in the weapon's local frame, ahead of
                    // WorldMatrix.
                    Matrix TransformacionFogonazo = Matrix.CreateTranslation(arma.posicionFogonazo);
                    Pose location = Pose.FromMatrix(TransformacionFogonazo * arma.WorldMatrix);
                    posicionDisparo = Pose.FromMatrix(arma.WorldMatrix);
                    _particleSystem.Pose = location;
                    _particleSystemLarga.Pose = location;
                    _particleSystemRemoto.Pose = location;
                    _particleSystemLargaRemoto.Pose = location;

                }
            }     
        }

        /// <summary>
        /// Must be passed as the callback of AvatarDescription.BeginGetFromGamer, since
        /// EndGetFromGamer completes that call. An invalid result is replaced by a random
        /// description so the avatar can still be built.
        /// </summary>
        public void LoadAvatarDescription(IAsyncResult result)
        {
            avatarNewDescription = AvatarDescription.EndGetFromGamer(result);
            if (!avatarNewDescription.IsValid)
            {
                avatarNewDescription = AvatarDescription.CreateRandom();
            }
            avatarRender = new AvatarRenderer(avatarNewDescription, false);
            avatar = new Avatar(avatarRender, avatarNewDescription);
            avatar.Visibility = ObjectVisibility.RenderedAndCastShadows;
            // Temporary placement; update replaces World once the renderer is Ready.
            avatar.World = Matrix.CreateScale(1.5f, 1.5f, 1.5f) * Matrix.Identity;
            animacionAvatar = new AvatarAnimation(AvatarAnimationPreset.Wave);
            currentType = AnimationType.parado;
            currentTypeOld = currentType;

            // The upper-body bone set depends on this renderer's ParentBones, so it is rebuilt for
            // every new description.
            upperBodyBones = FindInfluencedBones(AvatarBone.BackLower, avatarRender.ParentBones);
            // Cleared before refilling so that repeated loads keep exactly BoneCount entries.
            finalBoneTransforms.Clear();
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                finalBoneTransforms.Add(Matrix.Identity);
            }

            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
            }
        }

        /// <summary>
        /// Same setup as LoadAvatarDescription, but from a description already in hand instead of
        /// an asynchronous result.
        /// </summary>
        public void GeneraAvatarDescription(AvatarDescription des){
            avatarNewDescription = des;
            if (!avatarNewDescription.IsValid)
            {
                avatarNewDescription = AvatarDescription.CreateRandom();
            }
            avatarRender = new AvatarRenderer(avatarNewDescription, false);
            avatar = new Avatar(avatarRender, avatarNewDescription);
            avatar.Visibility = ObjectVisibility.RenderedAndCastShadows;
            avatar.World = Matrix.CreateScale(1.5f, 1.5f, 1.5f) * Matrix.Identity;
            animacionAvatar = new AvatarAnimation(AvatarAnimationPreset.Wave);
            currentType = AnimationType.parado;
            currentTypeOld = currentType;

            upperBodyBones = FindInfluencedBones(AvatarBone.BackLower, avatarRender.ParentBones);
            finalBoneTransforms.Clear();
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                finalBoneTransforms.Add(Matrix.Identity);
            }

            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
            }
        }
        

        

        /// <summary>
        /// Collects a bone and its descendants in one forward pass, adding a bone when its parent
        /// is already listed. This finds every descendant only if parents have lower indices than
        /// their children. For example, starting at bone b, a later bone c with parentBones[c] == b
        /// joins, and then any bone after c whose parent is c.
        /// </summary>
        private List<int> FindInfluencedBones(AvatarBone avatarBone, ReadOnlyCollection<int> parentBones)
        {
            List<int> influencedBones = new List<int>();
            influencedBones.Add((int)avatarBone);

            for (int i = influencedBones[0] + 1; i < parentBones.Count; i++)
            {
                if (influencedBones.Contains(parentBones[i]))
                    influencedBones.Add(i);
            }
            return influencedBones;
        }

        /// <summary>
        /// animations is indexed by the int value of AnimationType, so the enum order must match
        /// the array order.
        /// </summary>
        public void resetAnimacion(AnimationType animation)
        {
            animations[(int)animation].CurrentPosition = TimeSpan.Zero;
        }

        /// <summary>
        /// Tests exact equality with Length, so a position that stops short of Length or passes it
        /// returns false.
        /// </summary>
        public bool FinalAnimacion(AnimationType animation)
        {
            return (animations[(int)animation].CurrentPosition == animations[(int)animation].Length);
        }

        public bool PrincipioAnimacion(AnimationType animation)
        {
            return (animations[(int)animation].CurrentPosition == TimeSpan.Zero);
        }

        /// <summary>
        /// Dispatches on the feet state, passing the previous and new waist states;
        /// EstadoPies.corriendo and corriendoAtras match no case. estadoCinturaOld is updated on
        /// every call, so the next call sees this call's estC as the previous state.
        /// </summary>
        public void AplicaAnimacion(EstadoCintura estC, EstadoPies estP)
        {
            switch (estP)
            {
                case EstadoPies.andando:
                    this.actualizaCinturaAndando(this.estadoCinturaOld, estC);
                    break;
                case EstadoPies.andandoAtras:
                    this.actualizaCinturaAndandoAtras(this.estadoCinturaOld, estC);
                    break;
                case EstadoPies.parado:
                    this.actualizaCinturaParado(this.estadoCinturaOld, estC);
                    break;
            }
            estadoCinturaOld = estC;
        }

        public void RealizaFogonazoDisparo()
        {
        }

        private bool _resetCintura = false;

        private void actualizaCinturaParado(EstadoCintura estC, EstadoCintura estCnuevo)
        {
        }

        private void actualizaCinturaAndando(EstadoCintura estC, EstadoCintura estCnuevo)
        {
        }

        private void actualizaCinturaAndandoAtras(EstadoCintura estC, EstadoCintura estCnuevo)
        {
        }


        public void resetCintura()
        {
            _resetCintura = true;
        }

        /// <summary>
        /// Copies every bone from the Pies animation, then overwrites the upper-body indices with
        /// the Cintura animation, so the Cintura animation wins for those bones. Both
        /// BoneTransforms lists must have at least as many entries as finalBoneTransforms.
        /// </summary>
        void UpdateTransforms()
        {
            ReadOnlyCollection<Matrix> animationTransformsCintura = this.animacionActual.AnimationCintura.BoneTransforms;
            ReadOnlyCollection<Matrix> animationTransformsPies = this.animacionActual.AnimationPies.BoneTransforms;

            for (int i = 0; i < finalBoneTransforms.Count; i++)
            {
                finalBoneTransforms[i] = animationTransformsPies[i];
            }
            for (int i = 0; i < upperBodyBones.Count; i++)
            {
                finalBoneTransforms[upperBodyBones[i]] = animationTransformsCintura[upperBodyBones[i]];
                
            }
            avatar.SkinBones = finalBoneTransforms;
        }
        
        /// <summary>
        /// Computes each bone's world matrix as animation pose times bind pose times the parent's
        /// world matrix; the root, whose parent is -1, uses avatar.World. It walks indices in
        /// ascending order and reads the parent's result from boneToUpdate. A parent must therefore
        /// have a lower index than its child, and boneToUpdate must already hold BoneCount entries.
        /// </summary>
        static void BonesToWorldSpace(AvatarRenderer renderer, AvatarAnimation animation, List<Matrix> boneToUpdate, Avatar avatar)
        {
            IList<Matrix> bindPoseBones = renderer.BindPose;
            IList<Matrix> animationPoseBones = animation.BoneTransforms;

            IList<int> parentBones = renderer.ParentBones;

            for (int bone = 0; bone < AvatarRenderer.BoneCount; bone++)
            {
                Matrix parentTransform = parentBones[bone] != -1 ? boneToUpdate[parentBones[bone]] : avatar.World;
                boneToUpdate[bone] = Matrix.Multiply(Matrix.Multiply(animationPoseBones[bone], bindPoseBones[bone]), parentTransform);
            }
        }

        /// <summary>
        /// Builds one bone's world matrix by walking from the bone up to the root, multiplying skin
        /// by bind pose at each step and by avatar.World at the end. For a bone whose parent is the
        /// root, the result is local(bone) * local(root) * World. It reads avatar.SkinBones, so it
        /// reflects the last UpdateTransforms. If the renderer is missing or not Ready, it returns
        /// a world matrix at (0,0,500) facing +Z.
        /// </summary>
        public void BoneInWorldSpace(AvatarBone Bone, out Matrix Result)
        {
            if (avatarRender != null && avatarRender.State == AvatarRendererState.Ready)
            {
                IList<Matrix> bindPoseBones = avatarRender.BindPose;
                IList<int> parentBones = avatarRender.ParentBones;
                int bone = (int)Bone;
                Result = Matrix.Identity;
                while (bone != -1)
                {
                    Matrix localMat = Matrix.Multiply(avatar.SkinBones[bone], bindPoseBones[bone]);
                    Result = Matrix.Multiply(Result, localMat);
                    bone = parentBones[bone];
                }
                Result = Matrix.Multiply(Result, avatar.World);
            }
            else
                Result = Matrix.CreateWorld(new Vector3(0,0,500), new Vector3(0,0,1), new Vector3(0,1,0));
        }

        /// <summary>
        /// Scales bone HuesoEncoje by 0.01 in the current skin bones. UpdateTransforms rewrites all
        /// skin bones on the next update, so this must be called again after each update to keep
        /// the effect.
        /// </summary>
        public void encoje()
        {
            if (avatar != null)
            {
                if (avatarRender != null)
                {
                    if (avatarRender.State == AvatarRendererState.Ready)
                    {
                        avatar.SkinBones[HuesoEncoje] = avatar.SkinBones[HuesoEncoje] * Matrix.CreateScale(.01f);
                    }
                }
            }
        }
    }
}
