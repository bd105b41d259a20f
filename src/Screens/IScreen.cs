/*
 * The contract every screen implements. Initialize receives the game and loads content,
 * ReInitialize refreshes state from the current game time, Update takes input and Draw renders.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace CastleNinja.Screens
{
    public interface IScreen
    {
        void Initialize(CastleNinjaGame game);

        void ReInitialize(GameTime gameTime);

        void Update(GameTime gameTime, GamePadState gp, KeyboardState kp);

        void Draw(GraphicsDevice graphics, GameTime gameTime);
    }
}
