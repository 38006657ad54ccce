/*
 * Base for every on-screen element that can take focus. It holds the position, the per-frame
 * Update and Draw contracts, and four neighbour links that focus moves along. SetRelation wires
 * the links, and the virtual getters return them so subclasses can redirect focus. Instruction
 * never returns null; an unset value yields ButtonInstruction.Empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace M2AF
{
    abstract class Component
    {
        /// <summary>
        /// DrawableList clears this while a scroll is moving and sets it again once the motion dies
        /// out.
        /// </summary>
        public bool isDoneUpdate = true;
        /// <summary>
        /// While set, DrawableList draws a gold bar behind its current row.
        /// </summary>
        public bool isLocked = false;

        /// <summary>
        /// A null link means there is no neighbour in that direction.
        /// </summary>
        private Component right, left, up, down;
        private ButtonInstruction instruction = new ButtonInstruction(null, null);

        public ButtonInstruction Instruction
        {
            get { return instruction == null ? ButtonInstruction.Empty : instruction; }
            set { instruction = value; }
        }

        protected Vector2 componentPosition;
        protected Vector2 componentScale;

        public void SetRelation(Component right, Component left, Component up, Component down)
        {
            this.right = right;
            this.left = left;
            this.up = up;
            this.down = down;
        }

        public abstract void Update(GamePadHelper gamePadHelper);

        public abstract void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset);

        public virtual Component getRight()
        {
            return right;
        }

        public virtual Component getLeft()
        {
            return left;
        }

        public virtual Component getUp()
        {
            return up;
        }

        public virtual Component getDown()
        {
            return down;
        }
    }
}
