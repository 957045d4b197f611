// Stand-in for the XNA Game Studio 3.1 content manager (Microsoft.Xna.Framework.Content), written for this
// project. Asset names resolve under RootDirectory ("Content") of the working directory, '\' and '/' alike;
// each asset type has a placeholder file of its own (see the README): .png textures, .spritefont fonts,
// .model models and .anim avatar animation clips. A missing file throws ContentLoadException as XNA does.
using System;
using System.Collections.Generic;
using System.IO;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        readonly Dictionary<string, object> m_LoadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            string szPath = Path.Combine(RootDirectory, assetName.Replace('\\', '/'));
            object asset;
            lock (m_LoadedAssets)
            {
                if (m_LoadedAssets.TryGetValue(szPath, out asset))
                    return (T)asset;
            }

            if (typeof(T) == typeof(Texture2D))
                asset = Texture2D.FromPng(RequireFile(szPath + ".png", assetName));
            else if (typeof(T) == typeof(SpriteFont))
                asset = SpriteFont.FromDescription(RequireFile(szPath + ".spritefont", assetName));
            else if (typeof(T) == typeof(Model))
                asset = Model.FromText(RequireFile(szPath + ".model", assetName));
            else if (typeof(T) == typeof(CustomAvatarAnimationData))
                asset = CustomAvatarAnimationData.FromText(RequireFile(szPath + ".anim", assetName));
            else
                throw new ContentLoadException("Error loading \"" + assetName + "\": no reader for " + typeof(T).Name);

            lock (m_LoadedAssets)
                m_LoadedAssets[szPath] = asset;
            return (T)asset;
        }

        static string RequireFile(string szFile, string szAssetName)
        {
            if (!File.Exists(szFile))
                throw new ContentLoadException("Error loading \"" + szAssetName + "\". File not found.");
            return szFile;
        }

        public virtual void Unload()
        {
            lock (m_LoadedAssets)
                m_LoadedAssets.Clear();
        }
    }
}
