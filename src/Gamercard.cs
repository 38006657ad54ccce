/*
 * Gamer profile card that fills its Button parts asynchronously. Load starts the profile request.
 * EndGetProfile runs on the callback under a lock on this object: it adds the background strip and
 * gamertag, ends the request, then adds the picture, reputation bar, gamerscore and zone. Draw
 * takes the same lock. Parts are appended to whatever the lists already hold, and Reset clears
 * both the parts and the gamer.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace M2AF
{
    class Gamercard : Button
    {
        SignedInGamer Gamer;
        GraphicsDevice device;
        Texture2D reputationMaskTexture;
        Texture2D backgroundStripTexture;

        public Gamercard(ContentManager Content, GraphicsDevice device)
            : base(new Vector2(1 * ViewHelper.screenSize.X / 8, 1.6f * ViewHelper.screenSize.Y / 6))
        {
            reputationMaskTexture = Content.Load<Texture2D>(@"Sprite\gamerprofile_reputation_mask");
            backgroundStripTexture = Content.Load<Texture2D>(@"Sprite\gamerprofile_background_strip");

            this.device = device;
        }

        public void Load(SignedInGamer gamer)
        {
            // A null gamer leaves the card unchanged.
            if (gamer == null)
                return;

            Gamer = gamer;
            // Completes later in EndGetProfile through a callback that runs off the calling
            // thread. It holds the lock that Draw takes, so the card is never drawn while its
            // parts are being added.
            Gamer.BeginGetProfile(result => { lock (this) EndGetProfile(result); }, null);
        }

        public void EndGetProfile(IAsyncResult result)
        {
            GamerProfile gamerProfile;

            // The strip and gamertag are added before the request is ended. A
            // NullReferenceException anywhere in this block wipes every part through Reset and
            // stops.
            try
            {
                AddImage(backgroundStripTexture, Vector2.Zero, new Vector2(0, 40));
                // A Y of minus 4/9 of the gamertag's measured height, times the text scale, lifts
                // the tag above the card's top edge.
                AddText(Gamer.Gamertag, new Vector2(10f, -(ViewHelper.mainFont.MeasureString(Gamer.Gamertag).Y * 4 / 9) * ViewHelper.textSize_standard_1),
                    Alignment.Left, ViewHelper.textSize_standard_1, Color.White);

                Gamer.Presence.PresenceMode = GamerPresenceMode.ScenarioMode;

                gamerProfile = Gamer.EndGetProfile(result);
            }
            catch (NullReferenceException)
            {
                Reset();
                return;
            }

            // The picture stream is disposed once the texture has been created from it.
            using (Stream gamerPicture = gamerProfile.GetGamerPicture())
                AddImage(Texture2D.FromStream(device, gamerPicture), Vector2.Zero, Vector2.Zero, new Vector2(1.5625f));

            AddText("Rep ", new Vector2(110f, 50f / 3), Alignment.Left, ViewHelper.textSize_standard_1);
            // Bar width is reputation times 30. A reputation of 5 gives 150, which ends at 410,
            // where the mask's right edge is anchored.
            AddImage(ViewHelper.blankTexture, new Vector2(260f, 50f / 3 + 2), new Vector2(0f, 0.5f), new Vector2(gamerProfile.Reputation * 30f, 32f), Color.Gold);
            // The mask is tinted with the background colour, so it follows colour changes.
            AddImage(reputationMaskTexture, new Vector2(410f, 50f / 3), new Vector2(reputationMaskTexture.Width, reputationMaskTexture.Height / 2), Vector2.One, true);

            AddText("Gamerscore ", new Vector2(110f, 50f), Alignment.Left, ViewHelper.textSize_standard_1);
            // Values are right-aligned at 410, the mask's right edge, while labels start at 110;
            // the rows are 33.3 units apart.
            AddText(gamerProfile.GamerScore.ToString(), new Vector2(410f, 50f), Alignment.Right, ViewHelper.textSize_standard_1);

            AddText("Zone ", new Vector2(110f, 250f / 3), Alignment.Left, ViewHelper.textSize_standard_1);
            AddText(gamerProfile.GamerZone.ToString(), new Vector2(410f, 250f / 3), Alignment.Right, ViewHelper.textSize_standard_1);
        }

        public override void Reset()
        {
            base.Reset();

            // Drops the gamer after the base has cleared the parts.
            Gamer = null;
        }

        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            lock (this)
                base.Draw(spriteBatch, focusedComponent, universalOffset);
        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            // Do nothing
        }
    }
}
