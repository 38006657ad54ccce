/*
 * Runs the app as an XNA game: LoadContent sets fonts, text scales and a grid of focusable
 * components spread over four tabs, and Update moves focus between neighbours and updates
 * components. On the start screen Back on any pad exits, while A or Start either asks for sign-in
 * or initializes GameHelper for an online, non-guest profile, whose pad then drives focus.
 * Sign-out, releasing Back and some storage-device losses reset GameHelper, the gamercard, the
 * message and the tabs. Draw paints a scrolling title, then the start screen, a loading text or
 * the tabs, plus saving and trial notices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace M2AF
{
    public class App : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Set when a profile starts from the start screen and cleared by the sign-out, Back and Go
        /// back resets; the initialized branch of Update reads it without a null check.
        /// </summary>
        GamePadHelper gamePadHelper;

        Tabs component_tabs;
        /// <summary>
        /// The single component given the pad each frame; it starts on and resets to the tab strip,
        /// and changes only to a non-null neighbour.
        /// </summary>
        Component focusedComponent;
        /// <summary>
        /// Components that lost focus while still reporting isDoneUpdate false; each gets
        /// Update(null) once per frame until it reports done.
        /// </summary>
        List<Component> notDoneComponents = new List<Component>();

        Texture2D savingIconTexture;

        MusicController musicController;

        internal Message message;
        internal Gamercard gamercard;

        Textfield component_M2AF_inputTextfield;
        FriendList component_M2AF_friendList;
        SendMessageButton component_M2AF_sendMessageButton;
        MarkAllButton component_M2AF_markAllButton;

        Textfield component_Groups_inputTextfield;
        internal GroupList component_Groups_groupList;
        SendMessageButton component_Groups_sendMessageButton;

        internal BanList component_Settings_banList;
        internal HilightCheckbox component_Settings_hilightCheckbox;

        Credits component_Credits;

        /// <summary>
        /// Non-null while the disconnect message box is open, which blocks further boxes until the
        /// answer callback clears it.
        /// </summary>
        static IAsyncResult StorageDevice_DeviceChanged_AnswerResult;

        public App()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = @"Content";
            // Only a request: LoadContent reads the real viewport size, and all text scales derive
            // from its height.
            graphics.PreferredBackBufferWidth = 1920;
            graphics.PreferredBackBufferHeight = 1080;

            Components.Add(new GamerServicesComponent(this));

            SignedInGamer.SignedOut += SignedInGamer_SignedOut;
            StorageDevice.DeviceChanged += StorageDevice_DeviceChanged;
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Only the profile that started the session causes a reset; other profiles signing out
            // are ignored.
            if (e.Gamer == GameHelper.User)
            {
                GameHelper.Reset();
                gamePadHelper = null;
                gamercard.Reset();
                message.Reset();
                focusedComponent = component_tabs;
                component_tabs.Reset();
                notDoneComponents.Clear();
            }
        }

        private void StorageDevice_DeviceChanged(object sender, EventArgs e)
        {
            // Reacts only to a lost device that is in use: returns when a box is already open, no
            // user or device is set, or the device is still connected.
            if (StorageDevice_DeviceChanged_AnswerResult != null || GameHelper.User == null || GameHelper.StorageDevice == null || GameHelper.StorageDevice.IsConnected)
                return;

            // A message box can be shown only while the Guide is hidden; otherwise the outcome is
            // chosen without asking.
            if (!Guide.IsVisible)
            {
                // Button 0 is Continue and 1 is Go back, with Continue focused first; the choice
                // arrives in StorageDevice_DeviceChanged_Answer.
                StorageDevice_DeviceChanged_AnswerResult = Guide.BeginShowMessageBox(GameHelper.User.PlayerIndex, "Storage Device", "The Storage Device has been disconnected. If you continue, you will not be able to save your changes.", new List<String> { "Continue", "Go back" }, 0, MessageBoxIcon.Warning, StorageDevice_DeviceChanged_Answer, null);
            }
            else
            {
                // During loading the session falls back to the start screen; otherwise work goes
                // on without a device, as with Continue.
                if (GameHelper.IsLoading)
                {
                    GameHelper.Reset();
                    gamercard.Reset();
                    message.Reset();
                    focusedComponent = component_tabs;
                    component_tabs.Reset();
                    notDoneComponents.Clear();
                }
                else
                {
                    GameHelper.StorageDevice = null;
                }
            }
        }

        private void StorageDevice_DeviceChanged_Answer(IAsyncResult result)
        {
            // EndShowMessageBox gives the pressed button index, or null if the box was cancelled;
            // null is handled like Go back.
            int? answer = Guide.EndShowMessageBox(result);
            StorageDevice_DeviceChanged_AnswerResult = null;

            if (answer.HasValue && answer.Value == 0)
            {
                GameHelper.StorageDevice = null;
            }
            else
            {
                GameHelper.Reset();
                gamePadHelper = null;
                gamercard.Reset();
                message.ResetToIni();
                focusedComponent = component_tabs;
                component_tabs.Reset();
                notDoneComponents.Clear();
            }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            ViewHelper.screenSize = new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            ViewHelper.mainFont = Content.Load<SpriteFont>(@"Font\mainFont");
            ViewHelper.controllerSpriteFont = Content.Load<SpriteFont>(@"Font\xboxControllerSpriteFont");
            savingIconTexture = Content.Load<Texture2D>(@"Sprite\savingIcon");

            musicController = new MusicController(Content);

            // A 1x1 white texture that Draw tints and stretches to fill the start-screen band and
            // the saving panel with color.
            Color[] colors = new Color[1]{Color.White};
            ViewHelper.blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            ViewHelper.blankTexture.SetData(colors);

            // Scales are given for a 1080-line screen and multiplied by the real height over 1080;
            // at 720 lines textSize_standard_2 becomes 0.1 * 720 / 1080, about 0.067.
            ViewHelper.textSize_background =        ViewHelper.screenSize.Y / 1080f * 2f;
            ViewHelper.textSize_tabPrimary =        ViewHelper.screenSize.Y / 1080f * 0.25f;
            ViewHelper.textSize_tabSecondary =      0.2f * ViewHelper.screenSize.Y / 1080f;
            ViewHelper.textSize_standard_1 =        0.08f * ViewHelper.screenSize.Y / 1080f;
            ViewHelper.textSize_standard_2 =        0.1f * ViewHelper.screenSize.Y / 1080f;

            component_tabs = new Tabs();
            message = new Message();
            gamercard = new Gamercard(Content, GraphicsDevice);

            Checkbox.Initialize(Content);
            EasterEgg.Program = this;

            component_M2AF_inputTextfield = new Textfield(message);
            component_M2AF_friendList = new FriendList(GraphicsDevice);
            component_M2AF_sendMessageButton = new SendMessageButton(component_M2AF_inputTextfield, component_M2AF_friendList);
            component_M2AF_markAllButton = new MarkAllButton(component_M2AF_friendList);

            component_Groups_inputTextfield = new Textfield(message);
            component_Groups_groupList = new GroupList(GraphicsDevice);
            component_Groups_sendMessageButton = new SendMessageButton(component_Groups_inputTextfield, component_Groups_groupList);
            // The group list also holds its send button, so the two refer to each other.
            component_Groups_groupList.SendMessageButton = component_Groups_sendMessageButton;

            component_Settings_banList = new BanList(GraphicsDevice);
            // The ban list and hilight checkbox are also stored on GameHelper, so they are
            // reachable through it as well as through these fields.
            GameHelper.Banlist = component_Settings_banList;
            component_Settings_hilightCheckbox = new HilightCheckbox();
            GameHelper.HilightCheckbox = component_Settings_hilightCheckbox;
            
            component_Credits = new Credits(Content);


            // A null neighbour makes that direction do nothing, since Update moves focus only when
            // the getter returns a component.
            component_M2AF_inputTextfield.SetRelation(component_M2AF_friendList, null, component_tabs, component_M2AF_sendMessageButton);
            component_M2AF_sendMessageButton.SetRelation(component_M2AF_friendList, null, component_M2AF_inputTextfield, null);
            component_M2AF_markAllButton.SetRelation(null, component_M2AF_inputTextfield, component_tabs, component_M2AF_friendList);
            component_M2AF_friendList.SetRelation(null, component_M2AF_inputTextfield, component_M2AF_markAllButton, null);

            component_Groups_inputTextfield.SetRelation(component_Groups_groupList, null, component_tabs, component_Groups_sendMessageButton);
            component_Groups_sendMessageButton.SetRelation(component_Groups_groupList, null, component_Groups_inputTextfield, null);
            component_Groups_groupList.SetRelation(null, component_Groups_inputTextfield, component_tabs, null);

            component_Settings_banList.SetRelation(component_Settings_hilightCheckbox, null, component_tabs, null);
            component_Settings_hilightCheckbox.SetRelation(null, component_Settings_banList, component_tabs, null);

            Tab tab_M2AF, tab_Groups, tab_Settings, tab_Credits;

            tab_M2AF = new Tab("M2AF", ViewHelper.mainFont, gamercard, component_M2AF_inputTextfield, component_M2AF_sendMessageButton, component_M2AF_markAllButton, component_M2AF_friendList);
            tab_M2AF.Child = component_M2AF_inputTextfield;

            tab_Groups = new Tab("Groups", ViewHelper.mainFont, gamercard, component_Groups_inputTextfield, component_Groups_sendMessageButton, component_Groups_groupList);
            tab_Groups.Child = component_Groups_inputTextfield;

            tab_Settings = new Tab("Settings", ViewHelper.mainFont, component_Settings_banList, component_Settings_hilightCheckbox);
            tab_Settings.Child = component_Settings_banList;

            tab_Credits = new Tab("Credits", ViewHelper.mainFont, component_Credits);


            component_tabs.addTab(tab_M2AF);
            component_tabs.addTab(tab_Groups);
            component_tabs.addTab(tab_Settings);
            component_tabs.addTab(tab_Credits);

            focusedComponent = component_tabs;
        }

        protected override void Update(GameTime gameTime)
        {
            // Music is updated and takes input on every frame, including the start screen and
            // loading, with the user's pad once one is set and the pad-less Handle otherwise.
            musicController.Update();
            if (gamePadHelper != null)
                musicController.Handle(gamePadHelper);
            else
                musicController.Handle();

            // While loading, only GameHelper.Load runs each frame; base.Update still runs so game
            // components such as gamer services keep updating.
            if (GameHelper.IsLoading)
            {
                GameHelper.Load();
                base.Update(gameTime);
                return;
            }

            //When not Initialized
            if (!GameHelper.IsInitialized)
            {
                // Pads are checked One to Four; Back on any pad exits, and the first pad with A or
                // Start decides the outcome and ends the loop.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    if (GamePad.GetState(i).IsButtonDown(Buttons.Back))
                        Exit();

                    if (GamePad.GetState(i).IsButtonDown(Buttons.A) || GamePad.GetState(i).IsButtonDown(Buttons.Start))
                    {
                        SignedInGamer user = Gamer.SignedInGamers[i];
                        // Missing, offline or guest profiles get the sign-in Guide, asking for one
                        // online profile, unless the Guide is already up.
                        if (user == null || !user.IsSignedInToLive || user.IsGuest)
                        {
                            if (!Guide.IsVisible)
                                Guide.ShowSignIn(1, true);
                        }
                        else
                        {
                            // From the next frame Update takes the initialized branch, which needs
                            // gamePadHelper to be set here.
                            GameHelper.Initialize(user);
                            gamercard.Load(user);
                            gamePadHelper = new GamePadHelper(user.PlayerIndex);
                        }

                        break;
                    }
                }
            }
            else //When initialized
            {
                //Switch back to IniScreen
                if (!GameHelper.IsSaving && !focusedComponent.isLocked && gamePadHelper.PreviousGamePadState.IsButtonDown(Buttons.Back) && GamePad.GetState(gamePadHelper.PlayerIndex).IsButtonUp(Buttons.Back))
                {
                    // Reached on a Back release, pressed last frame and up now, when no save runs
                    // and the focused component isn't locked.
                    GameHelper.Reset();
                    gamePadHelper = null;

                    gamercard.Reset();
                    message.ResetToIni();
                    // Unlike the other reset paths, this one also resets list scrolling and the
                    // group list.
                    component_M2AF_friendList.ResetScrolling();
                    component_Groups_groupList.ResetScrolling();
                    component_Groups_groupList.Reset();
                    component_Settings_banList.ResetScrolling();
                    focusedComponent = component_tabs;
                    component_tabs.Reset();
                    notDoneComponents.Clear();
                }
                else
                {
                    #region Movement
                    // A locked component keeps focus. The four directions are tested in turn
                    // against the current focus, so Right and Down in one frame move right, then
                    // down from the new component.
                    if (!focusedComponent.isLocked)
                    {
                        if (gamePadHelper.IsButtonDown(Buttons.DPadRight) || gamePadHelper.IsButtonDown(Buttons.LeftThumbstickRight))
                        {
                            if (focusedComponent.getRight() != null)
                            {
                                // A component left before its update is done is queued to finish
                                // without the pad; Contains keeps it from being queued twice.
                                if (!focusedComponent.isDoneUpdate && !notDoneComponents.Contains(focusedComponent))
                                    notDoneComponents.Add(focusedComponent);

                                focusedComponent = focusedComponent.getRight();
                            }
                        }

                        if (gamePadHelper.IsButtonDown(Buttons.DPadLeft) || gamePadHelper.IsButtonDown(Buttons.LeftThumbstickLeft))
                        {
                            if (focusedComponent.getLeft() != null)
                            {
                                if (!focusedComponent.isDoneUpdate && !notDoneComponents.Contains(focusedComponent))
                                    notDoneComponents.Add(focusedComponent);

                                focusedComponent = focusedComponent.getLeft();
                            }
                        }
                        if (gamePadHelper.IsButtonDown(Buttons.DPadUp) || gamePadHelper.IsButtonDown(Buttons.LeftThumbstickUp))
                        {
                            if (focusedComponent.getUp() != null)
                            {
                                if (!focusedComponent.isDoneUpdate && !notDoneComponents.Contains(focusedComponent))
                                    notDoneComponents.Add(focusedComponent);

                                focusedComponent = focusedComponent.getUp();
                            }
                        }
                        if (gamePadHelper.IsButtonDown(Buttons.DPadDown) || gamePadHelper.IsButtonDown(Buttons.LeftThumbstickDown))
                        {
                            if (focusedComponent.getDown() != null)
                            {
                                if (!focusedComponent.isDoneUpdate && !notDoneComponents.Contains(focusedComponent))
                                    notDoneComponents.Add(focusedComponent);

                                focusedComponent = focusedComponent.getDown();
                            }
                        }
                    }
                    #endregion

                    #region Update

                    // Finished entries are removed, and i-- stops the shift after RemoveAt from
                    // skipping the next entry; unfinished ones get Update(null) unless they hold
                    // focus again, since the focused one is updated with the pad just below.
                    for (int i = 0; i < notDoneComponents.Count; i++)
                    {
                        if (!notDoneComponents[i].isDoneUpdate)
                        {
                            if (notDoneComponents[i] != focusedComponent)
                                notDoneComponents[i].Update(null);
                        }
                        else
                        {
                            notDoneComponents.RemoveAt(i);
                            i--;
                        }
                    }
                    focusedComponent.Update(gamePadHelper);
                    #endregion

                    gamePadHelper.Update();
                }
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Each background-drawing component draws with a color ViewHelper.getColor picks from
            // the focused component; this happens before Clear and spriteBatch.Begin, and only
            // once a user is set and loading is over.
            if (GameHelper.User != null && !GameHelper.IsLoading)
            {
                for (int i = 0; i < ViewHelper.backgroundDrawingComponents.Count; i++)
                {
                    ViewHelper.backgroundDrawingComponents[i].DrawList(spriteBatch, ViewHelper.getColor(focusedComponent, ViewHelper.backgroundDrawingComponents[i]));
                }
            }

            GraphicsDevice.Clear(EasterEgg.GetBackgroundColor());

            spriteBatch.Begin();

            String s = "M2AF";
            // The clock adds elapsed minutes, so x, its fraction, runs from 0 to 1 once a minute.
            // The title's position moves from the left edge to the right while its origin moves
            // from its right end to its left, so it enters fully off-screen left and leaves fully
            // off-screen right.
            ViewHelper.backgroundScroll += (float)gameTime.ElapsedGameTime.TotalMinutes;
            float x = ViewHelper.backgroundScroll % 1f;
            spriteBatch.DrawString(ViewHelper.mainFont, s, new Vector2(x * ViewHelper.screenSize.X, 2f * ViewHelper.screenSize.Y / 3f), Color.LightGray, 0f, new Vector2((1 - x) * ViewHelper.mainFont.MeasureString(s).X, ViewHelper.mainFont.MeasureString(s).Y / 2f), ViewHelper.textSize_background, SpriteEffects.None, 0f);

            if (GameHelper.User == null)
            {
                s = "Protip: You need an Xbox Live enabled profile to use the app. You can control the music anywhere in the app; Rightstick(Click): Start/Stop, Right Trigger: Next Track, Left Trigger: Previous Track";
                // A translucent black band a tenth of the text's line height, the tip's draw
                // scale, sits centered on the tip's line at 3.2/4 of the screen height.
                spriteBatch.Draw(ViewHelper.blankTexture, new Rectangle(0, (int)(3.2f * ViewHelper.screenSize.Y / 4 - 0.1f * ViewHelper.mainFont.MeasureString(s).Y / 2), (int)ViewHelper.screenSize.X, (int)(0.1f * ViewHelper.mainFont.MeasureString(s).Y)), new Color(0, 0, 0, 0.25f));
                // The tip runs the other way at 2.5 times the speed, one pass every 24 seconds,
                // entering on the right and leaving on the left.
                x = 2.5f * ViewHelper.backgroundScroll % 1f;
                spriteBatch.DrawString(ViewHelper.mainFont, s, new Vector2((1 - x) * ViewHelper.screenSize.X, 3.2f * ViewHelper.screenSize.Y / 4), EasterEgg.GetForegroundColor(), 0f, new Vector2(x * ViewHelper.mainFont.MeasureString(s).X, ViewHelper.mainFont.MeasureString(s).Y / 2), 0.1f, SpriteEffects.None, 0f);

                s = "Press A to start";
                // The scale swings 0.02 around 0.25 with the clock; 150 radians per minute is one
                // pulse about every 2.5 seconds.
                spriteBatch.DrawString(ViewHelper.mainFont, s, ViewHelper.screenSize * new Vector2(0.5f, 2f / 3f), EasterEgg.GetForegroundColor(), 0f, ViewHelper.mainFont.MeasureString(s) / 2, 0.25f + 0.02f * (float)Math.Sin(150f * ViewHelper.backgroundScroll), SpriteEffects.None, 0f);

                ButtonInstruction.Exit.Draw(spriteBatch);
            }
            else
            {
                if (GameHelper.IsLoading)
                {
                    s = "Loading";
                    spriteBatch.DrawString(ViewHelper.mainFont, s, ViewHelper.screenSize / 2f, EasterEgg.GetForegroundColor(), 0f, ViewHelper.mainFont.MeasureString(s) / 2, 0.15f, SpriteEffects.None, 0f);
                }
                else
                {
                    component_tabs.Draw(spriteBatch, focusedComponent);
                    focusedComponent.Instruction.Draw(spriteBatch);    //On top of tabs
                }
            }

            if (GameHelper.IsSaving)
            {
                // The 1x1 texture is scaled to a fifth of the width by a ninth of the height;
                // origin UnitX puts its right edge at 7/8 of the width, so the panel extends left
                // from there.
                spriteBatch.Draw(ViewHelper.blankTexture, new Vector2(7f * ViewHelper.screenSize.X / 8, ViewHelper.screenSize.Y / 9), null, Color.Black, 0f, Vector2.UnitX, new Vector2(ViewHelper.screenSize.X / 5, ViewHelper.screenSize.Y / 9), SpriteEffects.None, 0f);
                
                s = "Saving content...\nPlease don't turn\noff your console.";
                // The text starts at the panel's left edge plus a ninth of the screen height,
                // leaving room for the icon on its left.
                spriteBatch.DrawString(ViewHelper.mainFont, s, new Vector2(7f * ViewHelper.screenSize.X / 8 - (ViewHelper.screenSize.X / 5 - ViewHelper.screenSize.Y / 9), ViewHelper.screenSize.Y / 9), Color.White, 0f, Vector2.Zero, 0.9f * ViewHelper.textSize_standard_1, SpriteEffects.None, 0f);

                // The icon spins about the point (w/2, w/2), w being its width, at 200 radians per
                // minute of the clock, sitting in the middle of a square of panel height at the
                // panel's left end.
                spriteBatch.Draw(savingIconTexture, new Vector2(7f * ViewHelper.screenSize.X / 8 - (ViewHelper.screenSize.X / 5 - ViewHelper.screenSize.Y / 18), 1.5f * ViewHelper.screenSize.Y / 9), null, Color.White, 200f * ViewHelper.backgroundScroll, new Vector2(savingIconTexture.Width / 2), 1f, SpriteEffects.None, 0f);
            }


            if (Guide.IsTrialMode)
            {
                s = "Trial Version";
                // The trial notice is centered at half the width and a ninth of the height.
                spriteBatch.DrawString(ViewHelper.mainFont, s, new Vector2(4.5f, 1f) * ViewHelper.screenSize / 9f, Color.Black, 0f, ViewHelper.mainFont.MeasureString(s) / 2, 1.75f * ViewHelper.textSize_standard_2, SpriteEffects.None, 0f);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
