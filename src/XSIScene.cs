/*
 * Loads a scene from an XML list made of one camera file, any number of model files and point
 * lights. It keeps the loaded models, advances the animation of one chosen model each frame, and
 * draws everything in two passes. Initialize must run before LoadContent, because loading goes
 * through the stored ContentManager. Loading fills SASData's point lights and the model list, and
 * Draw later reads both. Draw renders the non-skybox models with the scene matrices first, then
 * the skybox models with the skybox matrices; both passes feed each effect through the shared
 * SASData container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using XSIXNARuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    internal class XSIScene
    {
        GraphicsDevice graphics;
        ContentManager content;
        Vector3 CameraInitialPosition;
        Vector3 CameraInitialInterest;
        /// <summary>
        /// Shared render state: lights, view, projection and per-mesh model matrices all pass
        /// through this container. View and Projection must be set and ComputeViewAndProjection
        /// called before DrawModel reads them.
        /// </summary>
        XSISASContainer SASData = new XSISASContainer();
        bool PlaybackStatus;
        /// <summary>
        /// A value of 1 means no transition is running. Any value below 1 makes Update play the old
        /// track and step Blend upward.
        /// </summary>
        float Blend = 1f;
        /// <summary>
        /// Elapsed ticks are integer-divided by this value: 2 halves the playback speed. Zero makes
        /// the tick division throw.
        /// </summary>
        int PlaybackSpeedDivider = 1;
        /// <summary>
        /// Stays null until the first LoadNewModel call creates it.
        /// </summary>
        List<ModelAsset> m_Models;
        ModelAsset LightsAndCam;
        /// <summary>
        /// Update indexes m_Models with this value and does no range check, so it must be a valid
        /// index into the loaded list.
        /// </summary>
        int CurrentModel;

        // graphics and content
        public void Initialize(GraphicsDevice p_graphics, ContentManager p_content)
        {
            // Both must be stored before LoadContent, since every asset load and the final Unload
            // use this ContentManager.
            graphics = p_graphics;
            content = p_content;
        }

        // set playback status
        public void SetPlaybackStatus(bool status)
        {
            PlaybackStatus = status;
        }

        public void SetPlaybackSpeedDivider(int i)
        {
            PlaybackSpeedDivider = i;
        }

        public void SetCurrentModel(int i)
        {
            CurrentModel = i;
        }

        public List<ModelAsset> Models
        {
            get { return m_Models; }
        }
        /// <summary>
        /// Set's the blend factor between the old and current animation tracks
        /// </summary>
        /// <param name="f"></param>
        public void SetBlend(float f)
        {
            Blend = f;
        }

        public Vector3 InitialCameraPosition
        {
            get { return CameraInitialPosition; }
        }

        public Vector3 InitialCameraInterest
        {
            get { return CameraInitialInterest; }
        }

        void LoadCameraInfo(string szPath)
        {
            // load the lights and cam model
            LightsAndCam = new ModelAsset(szPath, content, "LightsAndCam");

            // Absolute transforms combine each bone with its parents, so the camera position and
            // interest come out in model space rather than bone-local space.
            Matrix[] absTransforms = new Matrix[LightsAndCam.CrosswalkModel.Bones.Count];
            LightsAndCam.CrosswalkModel.CopyAbsoluteBoneTransformsTo(absTransforms);

            // The camera model must contain bones named exactly "Camera" and "Camera_Interest";
            // only their translations are kept.
            Matrix myCamera = absTransforms[LightsAndCam.CrosswalkModel.Bones["Camera"].Index];
            Matrix myCameraInterest = absTransforms[LightsAndCam.CrosswalkModel.Bones["Camera_Interest"].Index];

            CameraInitialPosition = myCamera.Translation;
            CameraInitialInterest = myCameraInterest.Translation;
        }

        void LoadSceneList(string szPath)
        {
            XElement xml = XElement.Load(szPath);
            
            // Both queries are lazy. ElementAt(0) throws if the list has no CameraFile element,
            // and any extra camera files are ignored.
            IEnumerable<string> camera = xml.Elements("CameraFile").Select(el => el.Value);
            IEnumerable<string> models = xml.Elements("ModelFile").Select(el => el.Value);

            // this script currently only supports one camera per scene
            LoadCameraInfo(camera.ElementAt(0));

            // load all the models
            foreach (var model in models)
                LoadNewModel(model);

            // Each Light element needs R, G, B, A, X, Y, Z, W and Range children. The explicit
            // float cast throws when a child is missing.
            IEnumerable<XElement> lights = xml.Elements("Light").Select(el => el);
            foreach (var light in lights)
            {
                XSISASPointLight pointlight = new XSISASPointLight();

                pointlight.Color = new Vector4((float)light.Element("R"), 
                                                (float)light.Element("G"),
                                                (float)light.Element("B"),
                                                (float)light.Element("A"));

                pointlight.Position = new Vector4((float)light.Element("X"),
                                                (float)light.Element("Y"),
                                                (float)light.Element("Z"),
                                                (float)light.Element("W"));

                pointlight.Range = (float)light.Element("Range");

                SASData.PointLights.Add(pointlight);
            }
        }

        void LoadNewModel(string szPath)
        {
            if (m_Models == null)
                m_Models = new List<ModelAsset>();

            string szModel = "";
            // The text after the last slash becomes the model's name: "Models/Skybox" gives
            // "Skybox", and a path with no slash is used whole. Draw uses this name to pick the
            // skybox pass.
            int i = szPath.LastIndexOf('/');
            if (i == -1)
                szModel = szPath;
            else
                szModel = szPath.Substring(i+1);

            m_Models.Add(new ModelAsset(szPath, content, szModel));

            // initialize
            foreach (ModelAsset pModelAsset in m_Models)
            {
                foreach (ModelMesh myMesh in pModelAsset.CrosswalkModel.Meshes)
                {
                    foreach (Effect e in myMesh.Effects)
                    {
                        e.CurrentTechnique = e.Techniques[0];

                        foreach (EffectParameter EP in e.Parameters)
                            SASData.SetEffectParameterValue(EP);
                    }
                }
            }
        }

        public void LoadContent(string szSceneList)
        {
            LoadSceneList(szSceneList);
        }

        public void UnloadContent()
        {
            // Unloads everything loaded through this ContentManager, including assets other code
            // loaded with the same manager.
            content.Unload();
        }

        
        public void Update(GameTime gameTime)
        {
            // At 60 frames per second with a divider of 2, about 16.7 ms of game time becomes
            // about 8.3 ms of animation time.
            TimeSpan tsIncrementalTime = TimeSpan.FromTicks(gameTime.ElapsedGameTime.Ticks / PlaybackSpeedDivider);
            // A model with a null or empty animation list skips playback entirely, but the frame
            // still proceeds.
            if (m_Models[CurrentModel].Animations != null)
            {
                // if interpolation between the old animation track and the current animation track is in process...
                if (m_Models[CurrentModel].Animations.Count > 0)
                {
                    if (PlaybackStatus)
                    {
                        if (m_Models[CurrentModel].Animations.Count > 0)
                        {
                            // During a transition, the old track is posed at zero elapsed time
                            // with full weight. The new track is then layered on with weight
                            // Blend, which rises by 0.1 per Update and is clamped at 1, so a
                            // transition from 0 lasts about ten updates.
                            if (Blend < 1f) // Interpolate between old and new animation
                            {
                                m_Models[CurrentModel].Animations[m_Models[CurrentModel].OldAnimationIndex].PlayBack(TimeSpan.Parse("0"), 1f);

                                Blend += 0.1f;
                                if (Blend > 1f)
                                {
                                    Blend = 1f;
                                }
                            }
                            else
                            {
                                // reset the old animation index
                                m_Models[CurrentModel].OldAnimationIndex = m_Models[CurrentModel].AnimationIndex;
                            }

                            // The current track advances by the scaled frame time and is weighted
                            // by Blend, which is 1 outside a transition.
                            m_Models[CurrentModel].Animations[m_Models[CurrentModel].AnimationIndex].PlayBack(tsIncrementalTime, Blend);
                        }
                    }
                    else
                    {
                        // While paused, the current track is played with zero elapsed time at full
                        // weight, which holds its pose.
                        m_Models[CurrentModel].Animations[m_Models[CurrentModel].AnimationIndex].PlayBack(TimeSpan.Parse("00:00:00"), 1f);
                    }
                }
            }

            Matrix[] absTransforms = new Matrix[LightsAndCam.CrosswalkModel.Bones.Count];
            LightsAndCam.CrosswalkModel.CopyAbsoluteBoneTransformsTo(absTransforms);
        }

        /// <summary>
        /// vcMeshColors is indexed by mesh position, so for meshes without a BasicEffect it needs
        /// at least as many entries as the model has meshes.
        /// </summary>
        private void DrawModel(Model m, Vector3[] vcMeshColors)
        {
            XSIAnimationData XAni = m.Tag as XSIAnimationData;
            Matrix[] mlTransforms = new Matrix[m.Bones.Count];
            m.CopyAbsoluteBoneTransformsTo(mlTransforms);

            Matrix[] mlBoneTransforms = null;
            if (XAni != null)
            {
                // Animated models store XSIAnimationData in the Model's Tag, and their bone
                // transforms are computed from the absolute transforms.
                XAni.ComputeBoneTransforms(mlTransforms);
                mlBoneTransforms = XAni.BoneTransforms;
            }

            // render the universe
            for (int j = 0; j < m.Meshes.Count; j++)
            {
                ModelMesh mlMesh = m.Meshes[j];

                // Each mesh's world matrix is its parent bone's absolute transform, set on SASData
                // before any of that mesh's effects read it.
                SASData.Model = mlTransforms[mlMesh.ParentBone.Index];
                SASData.ComputeModel();

                foreach (Effect e in mlMesh.Effects)
                {
                    // This is an exact type check, so a subclass of BasicEffect takes the else
                    // branch.
                    if (e.GetType() == typeof(BasicEffect))
                    {
                        BasicEffect be = ((BasicEffect)e);
                        be.EnableDefaultLighting();
                        be.PreferPerPixelLighting = true;

                        // When using per-pixel lighting, there's no specular highlight (even with SpecularPower = 1.0f and SpecularColor = white).
                        be.View = SASData.View;
                        be.Projection = SASData.Projection;
                        be.World = SASData.Model;

                        // figure out the light directions from sas parameters to set the basic effect's lights
                        Vector3[] dlVcDirectionalLightDirection = new Vector3[3];
                        Vector3[] dlVcDirectionalLightColor = new Vector3[3];
                        // The first three point lights become BasicEffect directional lights that
                        // point from the light's position toward the origin. A light at (0,10,0)
                        // gives direction (0,-1,0). Missing slots get black light pointing along
                        // +Z, so they add nothing.
                        for (int i = 0; i < 3; i++)
                        {
                            if (i >= SASData.PointLights.Count)
                            {
                                dlVcDirectionalLightDirection[i] = new Vector3(0, 0, 1);
                                dlVcDirectionalLightColor[i] = new Vector3(0, 0, 0);
                            }
                            else
                            {
                                dlVcDirectionalLightDirection[i] = new Vector3(-SASData.PointLights[i].Position.X,
                                                                               -SASData.PointLights[i].Position.Y,
                                                                               -SASData.PointLights[i].Position.Z);
                                dlVcDirectionalLightDirection[i].Normalize();
                                dlVcDirectionalLightColor[i] = new Vector3(SASData.PointLights[i].Color.X,
                                                                          SASData.PointLights[i].Color.Y,
                                                                          SASData.PointLights[i].Color.Z);
                            }
                        }
                        be.DirectionalLight0.Direction = dlVcDirectionalLightDirection[0];
                        be.DirectionalLight1.Direction = dlVcDirectionalLightDirection[1];
                        be.DirectionalLight2.Direction = dlVcDirectionalLightDirection[2];
                        be.DirectionalLight0.DiffuseColor = dlVcDirectionalLightColor[0];
                        be.DirectionalLight1.DiffuseColor = dlVcDirectionalLightColor[1];
                        be.DirectionalLight2.DiffuseColor = dlVcDirectionalLightColor[2];
                    }
                    else
                    {
                        // we can set camera, lights, etc. here
                        SASData.SetEffectParameterValue(e.Parameters[31]);      // camera
                        SASData.SetEffectParameterValue(e.Parameters[32]);      // lights
                        SASData.SetEffectParameterValue(e.Parameters[33]);

                        // The mesh colour is written to parameter 0 and then offered to SASData as
                        // well.
                        EffectParameter cdcolor = e.Parameters[0];   // cdcolor
                        cdcolor.SetValue(vcMeshColors[j]);

                        SASData.SetEffectParameterValue(cdcolor);
                    }
                }


                mlMesh.Draw();
            }
        }

        public void Draw(GameTime gameTime, Matrix ProjectionMatrix, Matrix ViewMatrix, Matrix ProjectionMatrixSkybox, Matrix ViewMatrixSkybox)
        {
            // render the scene
            graphics.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphics.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            graphics.RenderState.AlphaBlendEnable = false;
            graphics.RenderState.DepthBufferEnable = true;
            graphics.RenderState.DepthBufferWriteEnable = true;
            graphics.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            // regular scene
            SASData.Projection = ProjectionMatrix;
            SASData.View = ViewMatrix;

            SASData.ComputeViewAndProjection();

            // First pass: every model whose name does not match "Skybox" per
            // HELPER.StringsAreIdenticalI.
            for (int j = 0; j < m_Models.Count; j++)
            {
                if (!HELPER.StringsAreIdenticalI(m_Models[j].Name, "Skybox"))
                    DrawModel(m_Models[j].CrosswalkModel, m_Models[j].GetMeshColors());
            }

            //params
            SASData.Projection = ProjectionMatrixSkybox;
            SASData.View = ViewMatrixSkybox;

            SASData.ComputeViewAndProjection();

            for (int j = 0; j < m_Models.Count; j++)
            {
                if (HELPER.StringsAreIdenticalI(m_Models[j].Name, "Skybox"))
                    DrawModel(m_Models[j].CrosswalkModel, m_Models[j].GetMeshColors());
            }
        }
    }
}
