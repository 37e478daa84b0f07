// Stand-in for the phone's touch screen, a device we do not have: the mouse's left button is
// handed on to MonoGame's touch panel as one finger.
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
namespace BirdSmash
{
    /// <summary>
    /// Feeds the left mouse button to the touch panel: press, moves while held, release.
    /// </summary>
    public class TouchScreen : GameComponent
    {
        // MonoGame keeps the touch panel's entry internal; the tests tap through it too.
        internal static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

        // Whether the left button was down on the last update
        bool down;

        /// <summary>
        /// Creates the touch screen for the game.
        /// </summary>
        public TouchScreen(Game game) : base(game)
        {
        }

        /// <summary>
        /// Hands the left button's change since the last update on to the touch panel.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            bool pressed = mouse.LeftButton == ButtonState.Pressed;
            if (pressed || down)
            {
                TouchLocationState state = !down ? TouchLocationState.Pressed : pressed ? TouchLocationState.Moved : TouchLocationState.Released;
                addEvent.Invoke(null, new object[] { 0, state, new Vector2(mouse.X, mouse.Y) });
            }
            down = pressed;
            base.Update(gameTime);
        }
    }
}
