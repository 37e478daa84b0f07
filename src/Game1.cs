using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;
namespace BirdSmash
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        // Graphics
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        Vector2 textPosition;

        // Textures
        Texture2D play;
        Texture2D pause;
        Texture2D reset;
        Texture2D score;
        Texture2D quit;
        Texture2D divider;
        Texture2D lose;

        Texture2D one;
        Texture2D two;
        Texture2D three;
        Texture2D back1;
        Texture2D grass;
        Texture2D birdL;
        Texture2D birdR;

        // Variables
        int totScore, miss;

        // Rectangles
        Rectangle playPosition;
        Rectangle pausePosition;
        Rectangle resetPosition;
        Rectangle scorePosition;
        Rectangle quitPosition;
        Rectangle dividerPosition;
        Rectangle back1Position;
        Rectangle losePosition;
        Rectangle misserPosition;
        Rectangle grassPosition;
        Rectangle birdLPosition;
        Rectangle birdRPosition;

        // Motion
        float birdVelocity;
        float birdLVelocity;
        float birdRVelocity;
        float birdAcceleration;

        // Dimensions
        int screenWidth;
        int screenHeight;
        int buttonWidth;
        int birdSize;

        // State booleans
        bool playmode;
        bool gameend;

        // Bird positions
        int birdLLoc;
        int birdRLoc;

        // Randomizers
        Random birdLPos;
        Random birdRPos;

        // Mouse touch booleans
        bool touching = false;

        // Output
        string output;

        // Crosshair results
        Vector2 crossPos;
        Texture2D crossTex;

        /// <summary>
        /// Constructor for the game.
        /// </summary>
        public Game1()
        {
            // Setting up initial member variables
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.IsFullScreen = true;
            // 333333 ticks is about 33.3 ms, so Update runs at roughly 30 frames per second.
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            InactiveSleepTime = TimeSpan.FromSeconds(1);

            crossPos = new Vector2();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Set up graphics
            spriteBatch = new SpriteBatch(GraphicsDevice);
            buttonWidth = 180;
            birdSize = 60;

            // load font
            font = Content.Load<SpriteFont>("SpriteFont1");

            // load textures
            play = Content.Load<Texture2D>("Play");
            pause = Content.Load<Texture2D>("Pause");
            reset = Content.Load<Texture2D>("Reset");
            score = Content.Load<Texture2D>("Score");
            quit = Content.Load<Texture2D>("Quit");
            divider = Content.Load<Texture2D>("Divider");
            lose = Content.Load<Texture2D>("Lose");
            one = Content.Load<Texture2D>("One");
            two = Content.Load<Texture2D>("Two");
            three = Content.Load<Texture2D>("Three");
            back1 = Content.Load<Texture2D>("back1");
            grass = Content.Load<Texture2D>("Grass");
            // The same asset is loaded for both birds; the content manager caches by name, so both
            // fields hold one texture.
            birdL = Content.Load<Texture2D>("Bird");
            birdR = Content.Load<Texture2D>("Bird");

            crossTex = Content.Load<Texture2D>("Shoot");

            // Initialize randomizers
            birdLPos = new Random();
            // The right generator is seeded from the left one, so the two columns differ even when
            // both are created in the same clock tick.
            birdRPos = new Random(birdLPos.Next());

            // Gets width and height of screen
            screenWidth = graphics.GraphicsDevice.Viewport.Width;
            screenHeight = graphics.GraphicsDevice.Viewport.Height;

            // Initialize button and texture rectangles 
            playPosition = new Rectangle(0, 0, buttonWidth, 60);
            pausePosition = new Rectangle(0, 60, buttonWidth, 60);
            resetPosition = new Rectangle(0, 120, buttonWidth, 60);
            scorePosition = new Rectangle(0, 200, buttonWidth, 60);
            // The quit button sits flush with the bottom edge, so it moves with the screen height.
            quitPosition = new Rectangle(0, screenHeight - 60, buttonWidth, 60);
            // The 4-px divider overlaps the last columns of the buttons rather than pushing the
            // playfield right.
            dividerPosition = new Rectangle(buttonWidth - 4, 0, 4, screenHeight);
            // Centres the 360x90 lose banner within the area right of the buttons. Example,
            // 800x480: x = (800-180-360)/2+180 = 310, y = 195.
            losePosition = new Rectangle((screenWidth - buttonWidth - 360) / 2 + buttonWidth, (screenHeight - 90) / 2, 360, 90);
            misserPosition = new Rectangle(screenWidth - 60, 10, 50, 50);
            back1Position = new Rectangle(0, 0, screenWidth, screenHeight);
            textPosition = new Vector2(0, 300);
            // The grass band is buttonWidth+60 = 240 px tall, anchored to the bottom of the
            // playfield.
            grassPosition = new Rectangle(buttonWidth, screenHeight - buttonWidth - 60, screenWidth - buttonWidth, buttonWidth + 60);
            
            // Initialize content
            setContent();            
        }

        /// <summary>
        /// Reset / initializes all the initial conditions of the game
        /// </summary>
        protected void setContent()
        {
            // Gameend and playmode set to false
            playmode = false;
            gameend = false;

            // Score miss is 0
            totScore = 0;
            miss = 0;

            // Initialize bird velocity and acceleration.
            birdVelocity = 600;
            // 400 px/s² against a 600 px/s launch peaks after 1.5 s at about 450 px above the
            // start.
            birdAcceleration = 400;
            touching = false;

            // Initialize bird y velocities
            birdLVelocity = birdVelocity;
            birdRVelocity = birdVelocity;

            // Initialize bird random positions within screen
            // Split screen into left and right.
            birdLLoc = birdLPos.Next() % ((screenWidth - 60 - buttonWidth) / 2) + buttonWidth;
            // Right bird's column starts at the midpoint of the playfield (screen minus a 60-px
            // right margin, minus the buttons). Example, 800 wide: (800-60+180)/2 = 460, range
            // (800-60-180)/2 = 280, so x is 460..739 before the clamp.
            birdRLoc = birdRPos.Next() % ((screenWidth - 60 - buttonWidth) / 2) + (screenWidth - 60 + buttonWidth) / 2;
            // The clamp keeps the whole right bird left of the 60-px margin used by the miss
            // counter, so x never exceeds screenWidth - 120.
            if (birdRLoc >= screenWidth - 60 - birdSize)
                birdRLoc = screenWidth - 60 - birdSize;
            // Next() is non-negative, so the modulo result is at least zero and this clamp only
            // fires when x equals buttonWidth exactly.
            if (birdLLoc <= buttonWidth)
                birdLLoc = buttonWidth;

            // Set initial bird position for left bird
            birdLPosition = new Rectangle(birdLLoc, screenHeight - birdSize, birdSize, birdSize);

            // Set initial bird position for right bird
            birdRPosition = new Rectangle(birdRLoc, screenHeight - birdSize, birdSize, birdSize);
                        
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            //If screen is touched
            TouchCollection touchCollection = TouchPanel.GetState();
            // Only the press edge counts. touching stays true until every finger lifts, so holding
            // a finger down or tapping with a second finger scores nothing.
            if (!touching && touchCollection.Count > 0)
            {
                touching = true;
                // Only interested by first touch of the touchCollection.
                TouchLocation touch = touchCollection.First();
                // The fields are passed by ref, so handleScreenTouch writes straight into
                // birdLPosition and the related velocity fields.
                handleScreenTouch(touch, ref birdLPosition, ref birdRPosition, ref birdLVelocity, ref birdRVelocity);
            }
            else if (touchCollection.Count == 0)
            {
                touching = false;
            }
            // The crosshair follows drag movement only; a tap with no movement leaves it where it
            // was.
            foreach (TouchLocation crossHair in touchCollection)
            {
                if (crossHair.State == TouchLocationState.Moved)
                {
                    crossPos.X = crossHair.Position.X;
                    crossPos.Y = crossHair.Position.Y;
                }
            }
            
            // If in play mode
            updateBirdTrajectory(gameTime, ref birdLPosition, ref birdLVelocity, ref birdRPosition, ref birdRVelocity);



            base.Update(gameTime);
        }

        /// <summary>
        /// Handle touch represents a single click
        /// </summary>
        /// <param name="touch"></param>
        private void handleScreenTouch(TouchLocation touch, ref Rectangle birdLPosition, ref Rectangle birdRPosition, ref float birdLVelocity, ref float birdRVelocity)
        {          
            // Initializing positions
            Rectangle playPosition = new Rectangle(0, 0, buttonWidth, 60);
            Rectangle pausePosition = new Rectangle(0, 60, buttonWidth, 60);
            Rectangle resetPosition = new Rectangle(0, 120, buttonWidth, 60);
            Rectangle quitPosition = new Rectangle(0, screenHeight - 60, buttonWidth, 60);


            // Birds are tested before buttons, so a bird overlapping a button takes the tap. Hits
            // count only in play, not while paused or after the game has ended.
            if (playmode && !gameend && birdLPosition.Contains((int)touch.Position.X, (int)touch.Position.Y))
            {
                totScore++;
                // A hit bird is relaunched from the bottom at full upward speed, in a new random
                // column on its own side.
                birdLVelocity = birdVelocity;
                // Initialize bird position
                birdLLoc = birdLPos.Next() % ((screenWidth - 60 - buttonWidth) / 2) + buttonWidth;
                if (birdLLoc <= buttonWidth)
                    birdLLoc = buttonWidth;

                birdLPosition = new Rectangle(birdLLoc, screenHeight - birdSize, birdSize, birdSize);
                
            }
            else if (playmode && !gameend && birdRPosition.Contains((int)touch.Position.X, (int)touch.Position.Y))
            {
                totScore++;
                birdRVelocity = birdVelocity;

                // Initialize bird position
                birdRLoc = birdRPos.Next() % ((screenWidth - 60 - buttonWidth) / 2) + (screenWidth - 60 + buttonWidth) / 2;
                if (birdRLoc >= screenWidth - 60 - birdSize)
                    birdRLoc = screenWidth - 60 - birdSize;

                birdRPosition = new Rectangle(birdRLoc, screenHeight - birdSize, birdSize, birdSize);
            }
            else if (playPosition.Contains((int)touch.Position.X, (int)touch.Position.Y))
                playmode = true;
            else if (pausePosition.Contains((int)touch.Position.X, (int)touch.Position.Y))
                playmode = false;
            else if (resetPosition.Contains((int)touch.Position.X, (int)touch.Position.Y))
                setContent();
            else if (quitPosition.Contains((int)touch.Position.X, (int)touch.Position.Y))
            {
                this.Exit();
            }
        }

        /// <summary>
        /// Updates bird trajectory
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="birdLPosition"></param>
        /// <param name="birdLVelocity"></param>
        /// <param name="birdRPosition"></param>
        /// <param name="birdRVelocity"></param>
        private void updateBirdTrajectory(GameTime gameTime, ref Rectangle birdLPosition, ref float birdLVelocity, ref Rectangle birdRPosition, ref float birdRVelocity)
        {
            // When paused, positions and velocities are frozen, and the elapsed time is simply
            // discarded, so resuming does not jump.
            if (playmode)
            {
                float t = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Compute yPos of left bird
                int birdLYPos = birdLPosition.Top - (int)(birdLVelocity * t) + (int)(.5 * birdAcceleration * t * t);

                // If bird is below screen, register as miss and reverse velocity
                if (birdLYPos >= screenHeight - birdSize)
                {
                    miss++;
                    birdLVelocity = -birdLVelocity;
                    birdLYPos = screenHeight - birdSize;
                }

                // Initialize left bird position rectangle
                birdLPosition = new Rectangle(birdLPosition.Left, birdLYPos, birdSize, birdSize);
                // Velocity is updated after the position, using the same t, so the position step
                // and the velocity step stay consistent within a frame.
                birdLVelocity = birdLVelocity - birdAcceleration * t;


                // Compute yPos of right bird
                int birdRYPos = birdRPosition.Top - (int)(birdRVelocity * t) + (int)(.5 * birdAcceleration * t * t);

                // If bird is below screen, register as miss and reverse velocity
                if (birdRYPos >= screenHeight - birdSize)
                {
                    miss++;
                    birdRVelocity = -birdRVelocity;
                    birdRYPos = screenHeight - birdSize;
                }

                // Initialize right bird rectangle
                birdRPosition = new Rectangle(birdRPosition.Left, birdRYPos, birdSize, birdSize);
                birdRVelocity = birdRVelocity - birdAcceleration * t;

                // gameend is only checked while playmode is true and is never cleared except by
                // setContent. The birds keep moving after three misses; they are just no longer
                // drawn.
                if (miss >= 3)
                    gameend = true;
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.White);

            // Changing output depending on current score
            output = "  " + totScore.ToString() + "  ";

            // If game ends, dont print bird
            if (gameend)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(back1, back1Position, Color.White);
                // SpriteBatch.Draw(texture, Rectangle, Color)
                spriteBatch.DrawString(font, output, textPosition, Color.Black);
                spriteBatch.Draw(play, playPosition, Color.CornflowerBlue);
                spriteBatch.Draw(pause, pausePosition, Color.CornflowerBlue);
                spriteBatch.Draw(reset, resetPosition, Color.CornflowerBlue);
                spriteBatch.Draw(score, scorePosition, Color.CornflowerBlue);
                spriteBatch.Draw(quit, quitPosition, Color.CornflowerBlue);
                spriteBatch.Draw(divider, dividerPosition, Color.Black);
                spriteBatch.Draw(grass, grassPosition, Color.White);
                spriteBatch.Draw(lose, losePosition, Color.White);                           
                spriteBatch.End();
            }
            // If not end game
            else
            {
                spriteBatch.Begin();
                spriteBatch.Draw(back1, back1Position, Color.White);
                spriteBatch.DrawString(font, output, textPosition, Color.Black);
                spriteBatch.Draw(play, playPosition, Color.CornflowerBlue);
                spriteBatch.Draw(pause, pausePosition, Color.CornflowerBlue);
                spriteBatch.Draw(reset, resetPosition, Color.CornflowerBlue);
                spriteBatch.Draw(score, scorePosition, Color.CornflowerBlue);
                spriteBatch.Draw(quit, quitPosition, Color.CornflowerBlue);
                spriteBatch.Draw(divider, dividerPosition, Color.Black);
                spriteBatch.Draw(birdL, birdLPosition, Color.White);
                spriteBatch.Draw(birdR, birdRPosition, Color.White);
                spriteBatch.Draw(grass, grassPosition, Color.White);
                // Offsetting by half the texture size centres the crosshair image on the touch
                // point.
                spriteBatch.Draw(crossTex, crossPos - new Vector2(crossTex.Bounds.Width / 2,crossTex.Bounds.Height / 2),Color.White);
                // The counter shows lives remaining, 3 - miss; nothing is drawn once miss reaches
                // 3.
                if (miss == 0)
                {
                    spriteBatch.Draw(three, misserPosition, Color.White);
                }
                else if (miss == 1)
                {
                    spriteBatch.Draw(two, misserPosition, Color.White);
                }
                else if (miss == 2)
                {
                    spriteBatch.Draw(one, misserPosition, Color.White);
                }


                spriteBatch.End();
            }
            
            base.Draw(gameTime);

        }
    }
}
