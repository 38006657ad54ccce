/*
 * Loads textures through a ContentManager and keeps them under a caller-chosen name for
 * GetTexture; LoadFolder does this for each texture among a content folder's .xnb files, named by
 * file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace M2AF
{
    public class TextureManager
    {
        private readonly Dictionary<string, Texture2D> _textures;
        private readonly ContentManager _content;
        /// <summary>
        /// Holds the most recently constructed manager.
        /// </summary>
        public static TextureManager Instance;
        public TextureManager(ContentManager content)
        {
            _textures = new Dictionary<string, Texture2D>();
            _content = content;
            Instance = this;
        }
        
        public Texture2D LoadTexture(string path, string name)
        {
            Texture2D texture = _content.Load<Texture2D>(path);
            // Dictionary.Add throws for a name already stored, after the content load has run, so
            // names must be unique across all loads, LoadFolder's file names included.
            _textures.Add(name,texture);
            return texture;
        }

        public void LoadFolder(string path)
        {
            // Each asset of the folder that is a texture is kept under its file name, as LoadTexture
            // keeps it.
            string folder = Path.Combine(AppContext.BaseDirectory, _content.RootDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
            // Files are listed on disk under the content root, but each is loaded by its path
            // relative to that root, without extension.
            foreach (string file in Directory.GetFiles(folder, "*.xnb"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                try
                {
                    LoadTexture(Path.Combine(path, name), name);
                }
                catch (InvalidCastException)
                {
                    // Not a texture, such as a font or a song.
                }
            }
        }
        public Texture2D GetTexture(string name)
        {
            // A name never loaded throws KeyNotFoundException.
            return _textures[name];
        }
    }
}
