using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace M2AF
{
    /// <summary>
    /// Holds textures by name; Instance points to the last one built.
    /// </summary>
    public class TextureManager
    {
        private readonly Dictionary<string, Texture2D> _textures;
        private readonly ContentManager _content;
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
            // Dictionary.Add throws ArgumentException if the name is already used.
            _textures.Add(name,texture);
            return texture;
        }

        public void LoadFolder(string path)
        {
            
        }
        public Texture2D GetTexture(string name)
        {
            // Throws KeyNotFoundException for a name never loaded.
            return _textures[name];
        }
    }
}
