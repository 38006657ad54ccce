// Stand-in for XNA's GamerServicesComponent: each frame it ends the Guide's pending operations
// on the game thread, reading a dialog's answer from standard input.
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
            base.Update(gameTime);
        }
    }
}
