// Stand-in for XNA's GamerServicesComponent: each frame it ends the Guide's pending operations
// on the game thread, reading a dialog's answer from standard input, and raises the sign-out and
// device events there.
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Guide.Update();
            SignedInGamer.Update();
            StorageDevice.Update();
            base.Update(gameTime);
        }
    }
}
