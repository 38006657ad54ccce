/*
 * Checks the texture registry and the vector and matrix helpers. The registry is built inside
 * game.Get with the game's content manager, and building it makes it the Instance. The math checks
 * compare transformed points against values worked out by hand, within a small tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 8: the texture registry and the public helpers.
    /// </summary>
    [Collection("Game")]
    public class HelperTests
    {
        GameFixture game;

        public HelperTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void LoadFolder_keeps_each_texture_of_a_content_folder_under_its_name()
        {
            TextureManager textures = game.Get(() =>
            {
                TextureManager manager = new TextureManager(game.App.Content);
                // Each loaded folder adds its textures under their asset names, and names from
                // both folders are looked up below.
                manager.LoadFolder("Sprite");
                manager.LoadFolder("Font");
                return manager;
            });

            // The newest manager becomes TextureManager.Instance.
            Assert.Same(textures, TextureManager.Instance);
            Assert.Equal(64, textures.GetTexture("savingIcon").Width);
            Assert.Equal(new[] { 36, 150, 420, 400 }, new[] { "list_checkbox", "gamerprofile_reputation_mask", "gamerprofile_background_strip", "credits_fifteen" }.Select(n => textures.GetTexture(n).Width));
            // A name that is not a loaded texture throws KeyNotFoundException instead of returning
            // null; this holds for mainFont as well as for an unknown name.
            Assert.Throws<KeyNotFoundException>(() => textures.GetTexture("mainFont"));
            Assert.Throws<KeyNotFoundException>(() => textures.GetTexture("unknown"));
        }

        [Fact]
        public void The_vector_and_matrix_helpers_give_what_their_comments_say()
        {
            // Cross gives the z part of the 3D cross product, x1*y2 - y1*x2: 1*1 - 0*0 = 1, and
            // swapping the arguments flips the sign.
            Assert.Equal(1f, XnaVector2Helper.Cross(Vector2.UnitX, Vector2.UnitY));
            Assert.Equal(-1f, XnaVector2Helper.Cross(Vector2.UnitY, Vector2.UnitX));

            // Worked: (1,1) scaled by (2,3) is (2,3), a quarter turn counterclockwise gives
            // (-3,2), and adding (10,20) gives (7,22); z stays 5.
            Matrix trs = MatrixHelper.From_TRS(new Vector2(10, 20), new Vector2(MathHelper.PiOver2, 0), new Vector2(2, 3));
            AssertNear(new Vector3(7, 22, 5), Vector3.Transform(new Vector3(1, 1, 5), trs));

            // Worked: (2,1) turned a quarter turn counterclockwise about (1,1) is (1,2), and
            // adding (10,0) gives (11,2).
            AssertNear(new Vector3(11, 2, 0), Vector3.Transform(new Vector3(2, 1, 0), MatrixHelper.CreateRotation(MathHelper.PiOver2, new Vector2(10, 0), Vector2.One)));
            // Worked: (2,2) scaled by 2 about (1,1) is 1 + 2*(2-1) = 3 on each axis; z stays 5.
            AssertNear(new Vector3(3, 3, 5), Vector3.Transform(new Vector3(2, 2, 5), MatrixHelper.CreateScale(new Vector2(2, 2), Vector2.Zero, Vector2.One)));
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Quarter turns go through sine and cosine in floats, so exact equality would fail;
            // the failure message shows both vectors.
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
        }
    }
}
