/*
 * Concrete window states of the GUI's state machine. Each one sets the status text in Enter, picks
 * a layout at the start of CustomGui by calling UpdateRects or UpdateSmallRects, and then draws
 * its controls. Buttons act through the Idnet singleton or switch state through Gui.Cfsm.SetState.
 * Login and Register edit the current user and the password buffer through the shared field
 * helper, and save the user locally on Exit. The leaderboard and achievements states draw data
 * pushed in from Idnet.I, and Closing animates its status text on a coroutine before handing over
 * to Closed, which stops all drawing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class IdnetGui : MonoBehaviour
{

    // states of the gui
    public class AutoLoginState : GuiState
    {
        public AutoLoginState (IdnetGui gui) : base (gui)
        {
        }
        public override string Title { get { return "Browser Auto-Login"; } }
        protected override void Enter ()
        {   

            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Attempting to login using the browser. Please wait.";
            // Locks the state's controls until something sets Interactable back, such as Exit
            // below or the GUI's exception handlers.
            Gui.Interactable = false;
        }

		protected override void CustomGui ()
		{
		}
        protected override void Exit ()
        {
            // Leaving the state unlocks the controls again, whatever the outcome of the
            // auto-login.
            Gui.Interactable = true;
        }
    }

    public class LoginState : GuiState
    {
        public LoginState (IdnetGui gui) : base (gui)
        {

        }

        public override string Title { get {
                // Game names of up to 15 characters are appended to the title; a 16-character name
                // gives just "Login".
                if (Idnet.I.GameName.Length < 16)
                {
                    return "Login on " + Idnet.I.GameName;
                }
                else
                {
                    return "Login";
                }
            } }

        protected override void Enter ()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "id.net login. Please enter your details below.";
        }
            
		protected override void CustomGui ()
		{

			// Called every frame so the small box is used even after a full-size state changed the
			// shared rects.
			UpdateSmallRects ();

            //setting colors for text fields
            GUI.skin.settings.selectionColor = Color.grey;
            GUI.skin.settings.doubleClickSelectsWord = true;
            GUI.skin.settings.cursorFlashSpeed = 1;

            //adding email and password fields
            Rect contentRect = EmailNicknamePasswordFields (54, false, false);
            // The returned rect is only adjusted here; the buttons below are positioned from
            // ScreenCenter.
            contentRect.height = (contentRect.height * 2);

            //login button
            Gui.loginButStyle.fontSize = 17;
            GUI.enabled = Gui.Interactable;
            if (GUI.Button (new Rect (ScreenCenter.x + 43, ScreenCenter.y + 24, 190, 35), "Login", Gui.loginButStyle)) {
				// Sends the email held on the current user together with the typed password;
				// LoginRegisterGuiCallback receives the result.
				Idnet.I.Login (Idnet.User.Current.Email, Gui.PasswordField, Gui.LoginRegisterGuiCallback);
			}
            Gui.loginButStyle.fontSize = 15;
            contentRect.height = (contentRect.height / 2);
            contentRect.y = (contentRect.y + 70);

            //forgot password
            GUI.enabled = Gui.Interactable;
            Event currentEvent = Event.current;
            var forgotPasswordRect = new Rect(ScreenCenter.x + 58, ScreenCenter.y + 60, 80, 15);

            // Uses the same raw MouseDown test as the logo, done before the button, which only
            // draws the link text.
            if (currentEvent.type == EventType.MouseDown && forgotPasswordRect.Contains(currentEvent.mousePosition))
            {
                Application.OpenURL("https://www.id.net/accounts/password/new");
            }

            Gui.linkStyle.fontSize = 12;
            GUI.Button(new Rect(ScreenCenter.x + 62, ScreenCenter.y + 68, 80, 15), "Forgot Password?", Gui.linkStyle);
            Gui.linkStyle.fontSize = 13;
            // A one-pixel blue texture drawn under the link text serves as its underline.
            GUI.DrawTexture(new Rect(ScreenCenter.x + 53, ScreenCenter.y + 82, 96, 1), Gui.BluePixel);
            
            //don't have an account
            contentRect.x = (contentRect.x - 70);
            contentRect.y = (contentRect.y + 40);
            GUI.Label(new Rect(ScreenCenter.x - 57, ScreenCenter.y + 107, 190, 20), "Don't have an account?");

            if(GUI.Button(new Rect(ScreenCenter.x + 74, ScreenCenter.y + 110, 125, 18), "Create an Account", Gui.linkStyle))
            {
                // Switches the window to the registration form.
                Gui.Cfsm.SetState<RegisterState>();
            }

            contentRect.x = (contentRect.x - 70);
            GUI.DrawTexture(new Rect(ScreenCenter.x + 83, ScreenCenter.y + 126, 109, 1), Gui.BluePixel);

		}

		protected override void Exit ()
		{
            // Saves the user fields typed into this form when leaving the state.
            Idnet.User.Current.SaveLocally ();
		}
    }

	public class SecretState : GuiState
	{
		public SecretState (IdnetGui gui) : base (gui)
		{
		}
		public override string Title { get { return "Secret Info"; } }
		protected override void Enter ()
		{
			Gui.StatusTextColor = Color.grey;
            Gui.StatusText = string.Empty;      
		}

		protected override void CustomGui ()
		{
            // Subtracted from ScreenCenter.y, so each 22-pixel reduction moves the next row down;
            // rows start at ScreenCenter.y - 85.
            int addtional_height = 85;

            UpdateSmallRects();
            GUI.enabled=true;
            GUI.skin.label.fontSize = 12;
            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - addtional_height, 95, 20), "App Name");
            // Text fields serve only for display: the returned text is ignored, so a value can be
            // selected, but edits are dropped on the next frame.
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - addtional_height, 175, 18), Idnet.I.GameName);

            addtional_height -= 22;
            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - addtional_height, 95, 20), "App Id");
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - addtional_height, 175, 18), Idnet.AppId);

            addtional_height -= 22;
            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - addtional_height, 95, 20), "Sdk-Version");
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - addtional_height, 175, 18), Idnet.SdkVersion);

            addtional_height -= 22;
            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - addtional_height, 100, 20), "Unity-Version");
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - addtional_height, 175, 18), Application.unityVersion);

            addtional_height -= 22;
            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - addtional_height, 100, 20), "Api Calls Count");
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - addtional_height, 175, 18), Idnet.ApiCallsCounter.ToString());

            // A 30-pixel step separates the info rows from the buttons; each button row after that
            // steps 35.
            addtional_height -= 30;

            GUI.enabled = true;
            //clear cache button   
            if (GUI.Button(new Rect(ScreenCenter.x + 48, ScreenCenter.y - addtional_height, 170, 30), "Clear Unity's Cache", Gui.loginButStyle))
            {
                // Deletes every PlayerPrefs key, writes that to disk and empties Unity's cache.
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Caching.CleanCache();
            }
            addtional_height -= 35;

            //reset all progress       
            if (GUI.Button(new Rect(ScreenCenter.x + 48, ScreenCenter.y - addtional_height, 170, 30), "Reset Progress", Gui.loginButStyle))
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Caching.CleanCache();
                // Does the same wipe as the cache button and also asks Idnet.I to delete all
                // progress.
                Idnet.I.DeleteAllProgress();
            }

            addtional_height -= 35;
            //logout button
            if (Idnet.User.LoggedIn())
            {
                if (GUI.Button(new Rect(ScreenCenter.x + 83, ScreenCenter.y - addtional_height, 100, 30), "Logout", Gui.loginButStyle))
                {
                    Idnet.I.Logout();
                }
            }

            // Reapplies the text field settings on the shared skin after this form.
            GUI.skin.settings.selectionColor = Color.gray;
            GUI.skin.settings.doubleClickSelectsWord = true;
            GUI.skin.settings.cursorFlashSpeed = 1;
		}       
	}

    public class RegisterState : GuiState
    {
        public RegisterState (IdnetGui gui) : base (gui)
        {
        }

        public override string Title { get {
                // Same title rule as LoginState: names under 16 characters are appended.
                if (Idnet.I.GameName.Length < 16)
                {
                    return "Register on " + Idnet.I.GameName;
                }
                else
                {
                    return "Register";
                }
            } }

        protected override void Enter ()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "id.net registration. Please enter your details below.";
        }

		protected override void CustomGui ()
		{
			UpdateSmallRects ();

            // Includes the nickname row, so email, nickname and password are all editable and
            // written back each frame.
            Rect contentRect = EmailNicknamePasswordFields(54, true, false);
            GUI.enabled = Gui.Interactable;

            //register button
            contentRect.height = (contentRect.height * 2);
            Gui.registerButStyle.fontSize = 17;
            if(GUI.Button(new Rect(ScreenCenter.x + 43, ScreenCenter.y + 62, 190, 32), "Register", Gui.registerButStyle))
            {
                // Sends the current user's email and nickname with the typed password, and reports
                // back through the same callback as login.
                Idnet.I.Register (Idnet.User.Current.Email, Gui.PasswordField, Idnet.User.Current.Nickname, Gui.LoginRegisterGuiCallback);
            }
            Gui.registerButStyle.fontSize = 15;
            contentRect.height = (contentRect.height / 2);
            contentRect.y = (contentRect.y+70);

            GUI.enabled = Gui.Interactable;
            //already have an account
            GUI.Label(new Rect(ScreenCenter.x - 51, ScreenCenter.y + 107, 190, 20), "Already have an account?");
            contentRect.x = (contentRect.x + 70);
            if (GUI.Button(new Rect(ScreenCenter.x + 61, ScreenCenter.y + 110, 125, 18), "Login", Gui.linkStyle))
            {
                // Switches the window back to the login form.
                Gui.Cfsm.SetState<LoginState>();
            }
            contentRect.x = (contentRect.x - 70);
            GUI.DrawTexture(new Rect(ScreenCenter.x + 107, ScreenCenter.y + 126, 35, 1), Gui.BluePixel);

            contentRect.y = (contentRect.y + 40);
		}

		protected override void Exit ()
		{
            // Saves the fields typed on the registration form locally when leaving the state.
            Idnet.User.Current.SaveLocally();
        }
    }

    public class ProfileState : GuiState
	{
		public ProfileState (IdnetGui gui) : base (gui)
		{
		}

        public override string Title { get { return "PROFILE"; } }

        protected override void Enter ()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "You are logged into to id.net.";
        }
            
		protected override void CustomGui ()
		{
			UpdateSmallRects ();

            //add email and nickname field
            Rect contentRect = EmailNicknamePasswordFields(54, true, true);
            contentRect.height = (contentRect.height * 2);

            //logout button
            GUI.enabled = Gui.Interactable;
            if (GUI.Button(new Rect(ScreenCenter.x + 40, ScreenCenter.y + 25, 170, 30), "LOGOUT", Gui.loginButStyle))
            {
                // Logs out, then hands over to ClosingState, which closes the window after its
                // short delay.
                Idnet.I.Logout();
                Gui.Cfsm.SetState<ClosingState>();
            }     
        }

	}

	public class LeaderboardState : GuiState
	{
        public LeaderboardState (IdnetGui gui) : base (gui)
		{
		}
		
        public override string Title {
            get {
                // A null table or "highscores" shows the generic title; any other table name is
                // shown as it is.
                if(Idnet.I.LeaderboardTable != null)
                {
                    if (Idnet.I.LeaderboardTable != "highscores")
                    {
                        return Idnet.I.LeaderboardTable;
                    }
                    else
                    {
                        return "LEADERBOARD";
                    }
                } else
                {
                    return "LEADERBOARD";
                }
            }
        }

        protected override void Enter()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = string.Empty;
        }

        protected override void CustomGui()
        {
            UpdateRects();

            List<Highscore> highscores = Idnet.I.Highscores;

            // Running vertical offset from ContentRect.y; starting at -15 places the mode buttons
            // above the content area.
            int startat = -15;
            // Rank of the first row on this page. With 10 entries per page, page 3 starts at (3 -
            // 1) * 10 + 1 = 21.
            int startingPageRank = ((Idnet.I.LeaderboardPage - 1) * Idnet.HighscoresPerLeaderboardPage) + 1;
            int endingPageRank = startingPageRank + highscores.Count - 1;

            // In the full box the content is 380 wide, so the name column gets 380 - 85 - 112 - 85
            // = 98 pixels.
            float nameWidth = ContentRect.width - 85 - 112 - 85;

            //parameters for the leaderboards
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.label.fontSize = 12;

            //draw today's leaderboard, 7 days, 30 days, allTime buttons
            if (Idnet.User.LoggedIn())
            {
                // 380 / 4.58 gives buttons about 83 pixels wide; the spacing factor in
                // DrawLeaderboardModeButton leaves gaps between them.
                float modeButtonWidths = ContentRect.width / 4.58f;

                {
                    DrawLeaderboardModeButton(ContentRect.y + startat, modeButtonWidths, 18, "Today", 0);
                }
                {
                    DrawLeaderboardModeButton(ContentRect.y + startat, modeButtonWidths, 18, "7 Days", 1);
                }
                {
                    DrawLeaderboardModeButton(ContentRect.y + startat, modeButtonWidths, 18, "30 Days", 2);
                }
                {
                    DrawLeaderboardModeButton(ContentRect.y + startat, modeButtonWidths, 18, "All Time", 3);
                }
            }

            //personal best leaderboard text area
            startat += 45;
            GUI.skin.label.fontSize = 20;
            GUI.skin.font = Gui.Font;
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
            Gui.leaderboardeStyle.alignment = TextAnchor.MiddleLeft;
            Gui.leaderboardeStyle.fontSize = 20;

            if (Idnet.User.LoggedIn())
            {
                // Scores are shown raw unless TimerLeaderboard is set; in that case they are
                // milliseconds formatted as mm:ss:fff.
                if(Idnet.I.TimerLeaderboard == false)
                {
                    GUI.Label(new Rect(ContentRect.x + 62, ContentRect.y + startat, ContentRect.width / 1.3f, 36), "<color=grey>Personal best:</color>" + "<color=#335EA7> " + Idnet.User.Current.BestScore + "</color>", Gui.leaderboardeStyle);
                }
                else
                {
                    // Example: a BestScore of 75250 gives 75 whole seconds, so 1 minute, 15
                    // seconds and a remainder of 250, shown as 01:15:250.
                    System.TimeSpan t = System.TimeSpan.FromSeconds(Idnet.User.Current.BestScore / 1000);

                    string personalBest = string.Format("{0:D2}:{1:D2}:{2:D3}",
                                t.Minutes,
                                t.Seconds,
                                Idnet.User.Current.BestScore - (Idnet.User.Current.BestScore / 1000 * 1000));
                    // A best score of 0 formats as 00:00:000 and is shown as a dashed placeholder
                    // instead.
                    if (personalBest == "00:00:000")
                    {
                        GUI.Label(new Rect(ContentRect.x + 62, ContentRect.y + startat, ContentRect.width / 1.3f, 36), "<color=grey>Personal best: --:--:--</color>", Gui.leaderboardeStyle);
                    }
                    else
                    {
                        GUI.Label(new Rect(ContentRect.x + 62, ContentRect.y + startat, ContentRect.width / 1.3f, 36), "<color=grey>Personal best:</color>" + "<color=#335EA7> " + personalBest + "</color>", Gui.leaderboardeStyle);
                    }
                }
                
            }
            else
            {              
                // Logged-out players see their latest score in place of a personal best, or "None
                // yet" when it is 0.
                if(Idnet.User.Current.CurrentScore != 0)
                {
                    GUI.Label(new Rect(ContentRect.x + 62, ContentRect.y + startat, ContentRect.width / 1.3f, 36), "<color=grey>Recent score:</color>" + "<color=#335EA7> " + Idnet.User.Current.CurrentScore + "</color>", Gui.leaderboardeStyle);
                }
                else
                {
                    GUI.Label(new Rect(ContentRect.x + 62, ContentRect.y + startat, ContentRect.width / 1.3f, 36), "<color=grey>Recent score:</color>" + "<color=#335EA7>  None yet</color>", Gui.leaderboardeStyle);
                }          
            }

            // Puts the shared style back to top-left alignment and default size before the rows
            // use it.
            Gui.leaderboardeStyle.alignment = TextAnchor.UpperLeft;
            Gui.leaderboardeStyle.fontSize = 0;

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.color = Color.white;

            //register button in leaderboard state
            Gui.registerButStyle.fontSize = 16;
            // Because of the && order, GUI.Button is reached only when the player is logged out,
            // so logged-in players never see this button.
            if (highscores.Count >= 0 && !Idnet.User.LoggedIn() && GUI.Button(new Rect(ScreenCenter.x + 7.6f, ScreenCenter.y -133f, 180, 30), "Register to submit", Gui.registerButStyle))
            {
                // The window is closed before registration starts.
                Idnet.I.CloseGui();
                //just in case
                UpdateSmallRects();

                Idnet.I.Register(delegate (Exception loginRegisterException)
                {
                        if (loginRegisterException == null)
                        {
                            if (Idnet.User.LoggedIn())
                            {
                                Debug.Log("User logged in: Nickname: " + Idnet.User.Current.Nickname);
                                if (Idnet.User.Current.CurrentScore != 0)
                                {
                                    // After a successful registration, a non-zero recent score is
                                    // posted. It goes to the default table when LeaderboardTable
                                    // is null or one of the default names, and to the named table
                                    // otherwise.
                                    if (Idnet.I.LeaderboardTable == null || Idnet.I.LeaderboardTable == "highscores" || Idnet.I.LeaderboardTable == "default" || Idnet.I.LeaderboardTable == "Default")
                                    {
                                        Idnet.I.PostHighscore(Idnet.User.Current.CurrentScore);
                                    }
                                    else
                                    {
                                        Idnet.I.PostHighscore(Idnet.User.Current.CurrentScore, Idnet.I.LeaderboardTable);
                                    }
                                }
                            }
                        }
                    });
            }

            Gui.registerButStyle.fontSize = 15;

            // Rows begin 42 pixels below the personal-best line, and each row then moves 19 pixels
            // down.
            startat += 42;
            for (int i = 0; i < highscores.Count; i++)
            {
                //set the nickname and add anonymous if no nickname is available
                string nickName = highscores[i].Nickname;
                // Entries with a null or empty nickname are shown as "Anonymous".
                if (string.IsNullOrEmpty(nickName))
                {
                    nickName = "Anonymous";
                }

                //numbering system for the position in the leaderboard
                int displayNumber = i + startingPageRank;

                //ranking position label
                Gui.leaderboardeStyle.normal.textColor = Idnet.User.Current.Pid == highscores[i].Pid ? Color.grey : Color.black;
                // The number shown is i plus the page's first rank: with 10 per page, the first
                // row on page 3 shows 21.
                GUI.Label(new Rect(ContentRect.x + 31.481482f, ContentRect.y + startat, 85, 18), "<color=grey>" + displayNumber + ".</color>", Gui.leaderboardeStyle);

                //clickable link to id.net profile                
                Gui.leaderboardelinkStyle.normal.textColor = Gui.IdnetBlue;
                Gui.leaderboardelinkStyle.fontSize = 14;
                Event currentEvent = Event.current;
                Rect profileLinkRect = new Rect(ContentRect.x + 62.962963f, ContentRect.y + startat, nameWidth, 18);

                // The click is detected before the nickname is truncated, so DomInjection gets the
                // full name along with the profile link built from the entry's Pid.
                if (currentEvent.type == EventType.MouseDown && profileLinkRect.Contains(currentEvent.mousePosition))
                {
                    string profileLink = "https://www.id.net/profiles/" + highscores[i].Pid.ToString();
                    Idnet.I.DomInjection(nickName, profileLink);
                }

                //truncate the nickname text displayed in the leaderboard
                if(nickName.Length > 14)
                {
                    // Only the displayed text is cut to its first 14 characters.
                    nickName = nickName.Substring(0, 14);
                }

                GUI.Button(new Rect(ContentRect.x + 62.962963f, ContentRect.y + startat, nameWidth, 18), nickName, Gui.leaderboardelinkStyle);

                Gui.leaderboardeStyle.alignment = TextAnchor.UpperRight;

                //score area
                if (Idnet.I.TimerLeaderboard == false)
                {
                    // The score column starts at 85 + nameWidth / 3 + nameWidth / 10; with a
                    // 98-pixel name column that is about 127 pixels into the content.
                    GUI.Label(new Rect(ContentRect.x + 85f + (nameWidth /3) + (nameWidth /10), ContentRect.y + startat, 112, 18), highscores[i].Score.ToString(), Gui.leaderboardeStyle);
                }
                else
                {
                    // Example: a Score of 61005 gives 61 seconds, so 01:01 plus a remainder of 5,
                    // shown as 01:01:005.
                    System.TimeSpan t = System.TimeSpan.FromSeconds((int)(highscores[i].Score / 1000));

                    string timerScore = string.Format("{0:D2}:{1:D2}:{2:D3}",
                                                                t.Minutes,
                                                                t.Seconds,
                                                                (int)(highscores[i].Score - ((int)(highscores[i].Score / 1000) * 1000)));

                    GUI.Label(new Rect(ContentRect.x + 85f + (nameWidth /3) + (nameWidth /10), ContentRect.y + startat, 112, 18), timerScore, Gui.leaderboardeStyle);

                }

                //time area
                Gui.leaderboardeStyle.alignment = TextAnchor.UpperRight;
                // The date column is right-aligned and upper-cased, placed just past the name
                // column.
                GUI.Label(new Rect(ContentRect.x + 80.18868f + nameWidth + 85, ContentRect.y + startat, 85, 18), "<color=grey>" + highscores[i].RDate.ToUpper() + "</color>", Gui.leaderboardeStyle);
                Gui.leaderboardeStyle.alignment = TextAnchor.UpperLeft;			
                startat += 19;          
            }

            //page area
            startat = 273;
            // The page controls use a fixed offset of 273 from ContentRect.y, so they stay in
            // place however many rows were drawn.
            Gui.leaderboardeStyle.normal.textColor = Color.black;
            GUI.skin.label.fontSize = 15;
            float midWindow = ContentRect.width / 2.8f;

            GUI.Label(new Rect(ContentRect.x + midWindow, ContentRect.y + startat, 112, 36), "page " + Idnet.I.LeaderboardPage);

            GUI.skin.label.fontSize = 12;

            //left arrow to handle pages 
            GUI.enabled = (Gui.Interactable) && (startingPageRank > 1);
            float arrowWidths = ContentRect.width / 3.2f;

            // A previous page exists only after page 1, so the left arrow is not drawn on the
            // first page.
            if(startingPageRank > 1)
            {
                if (GUI.Button(new Rect(ContentRect.x + arrowWidths + 31, ContentRect.y + startat + 11.2f, Gui.LeftArrow.width, Gui.LeftArrow.height), Gui.LeftArrow, Gui.linkStyle))
                {
                    // Changing the page only moves Idnet.I's page number; RefreshLeaderboard then
                    // fetches the rows for it.
                    Idnet.I.LeaderboardPage--;
                    Idnet.I.RefreshLeaderboard();
                }
            }
           

            // A page with fewer rows than HighscoresPerLeaderboardPage is treated as the last one,
            // so the right arrow is hidden. A full page always offers a next page.
            GUI.enabled = (Gui.Interactable) && !(highscores.Count < Idnet.HighscoresPerLeaderboardPage);

            //right arrow to handle pages 
            if(highscores.Count >= Idnet.HighscoresPerLeaderboardPage)
            {
                if (GUI.Button(new Rect(ContentRect.x + arrowWidths + arrowWidths - 15, ContentRect.y + startat + 11.2f, Gui.RightArrow.width, Gui.RightArrow.height), Gui.RightArrow, Gui.linkStyle))
                {
                    Idnet.I.LeaderboardPage++;
                    Idnet.I.RefreshLeaderboard();
                }
            }
            // Restores Interactable as the enabled state and sets the shared label alignment back
            // to middle-left.
            GUI.enabled = Gui.Interactable;
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        }

		private void DrawLeaderboardModeButton (float top, float buttonWidths, int textHeight, string text, int index)
		{

            // The button index is cast straight to LeaderboardMode, so the labels passed with
            // indexes 0 to 3 rely on the enum's value order.
            bool ClickedThisButton = Idnet.I.LeaderboardModeValue == (Idnet.LeaderboardMode)index;

            // modeButtonStyle is shared, so its background is set right before each button: green
            // for the active mode, blue for the others.
            Gui.modeButtonStyle.normal.background = ClickedThisButton ? (Texture2D)Gui.GreenPixel : (Texture2D)Gui.BluePixel;

			// Buttons step about 1.112 widths apart: with 83-pixel buttons, button i starts near
			// ContentRect.x + 10 + 92 * i.
			if (GUI.Button (new Rect (ContentRect.x + buttonWidths * index * 1.112f + 10, top, buttonWidths, textHeight * 1.7f), text, Gui.modeButtonStyle))
			{
                Idnet.I.LeaderboardModeValue = (Idnet.LeaderboardMode)index;
                // Only switching to another mode resets to page 1; clicking the active mode keeps
                // the page and just refreshes.
                if(!ClickedThisButton)
                {
                    Idnet.I.LeaderboardPage = 1;
                }
                Idnet.I.RefreshLeaderboard();
			}
		}

        public void LeaderboardsUpdated(List<Highscore> highscores)
        {
            // Called when new leaderboard rows arrive; it clears the status text, and the rows
            // themselves are read from Idnet.I.Highscores when drawing.
            Gui.StatusTextColor = Color.white;
            Gui.StatusText = string.Empty;
        }


    }

    public class ListAchievementsState : GuiState
    {
        /// <summary>
        /// Set by AchievementListUpdated; nothing is drawn until it holds at least one achievement.
        /// </summary>
        private List<PlayerAchievement> _achievements;
        private const float SMALL_BORDER = 10;
        private const float ACHIEVEMENT_HEIGHT = 85;
        private const float ACHIEVEMENT_SPACE = 5;
        /// <summary>
        /// The visible area of the scroll view; _contentRect is the larger area that scrolls inside
        /// it.
        /// </summary>
        private Rect _scrollViewRect;
        private Rect _contentRect;
        /// <summary>
        /// Scroll position, kept between frames so the list does not jump back to the top.
        /// </summary>
        private Vector2 _scrollDelta;

        public ListAchievementsState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title { get { return "Achievements"; } }

		protected override void Enter()
		{
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = string.Empty;
        }

        protected override void CustomGui()
        {
			// Recomputed every frame, which also sizes the scroll content to the current user's
			// achievement count.
			UpdateRects ();
          
            //register button in leaderboard state
            if (!Idnet.User.LoggedIn() && GUI.Button(new Rect(ScreenCenter.x + 9, ScreenCenter.y - 156, 170, 30), "REGISTER", Gui.registerButStyle))
            {
                // Shown only to logged-out players. As in the leaderboard, the window closes
                // before registration starts, and the callback only logs the new nickname.
                Idnet.I.CloseGui();
                //just in case
                UpdateSmallRects();
    
                Idnet.I.Register(delegate (Exception loginRegisterException)
                {
                    if(loginRegisterException == null)
                    {
                        if (Idnet.User.LoggedIn())
                        {
                            Debug.Log("User logged in: Nickname: " + Idnet.User.Current.Nickname);
                        }
                    }         
                });
            }

			if(_achievements != null && _achievements.Count > 0)
            {
				DisplayAchievements (_achievements);
            }
        }

		private void DisplayAchievements(IList<PlayerAchievement> achievements)
		{
			// A light grey backdrop behind the whole list; the colour is set back to white before
			// the cards are drawn.
			GUI.color = new Color (0.8f, 0.8f, 0.8f);
			GUI.Box (ContentRect, string.Empty);

			GUI.color = Color.white;

			// The vertical scrollbar is always shown; drawing uses _contentRect coordinates until
			// EndScrollView.
			_scrollDelta = GUI.BeginScrollView (_scrollViewRect, _scrollDelta, _contentRect, false, true);

			Rect rectDrawing = _contentRect;
            rectDrawing.height = ACHIEVEMENT_HEIGHT;

            foreach (PlayerAchievement achievement in achievements)
			{
				DrawAchievement (achievement, rectDrawing);
                // Each card starts 85 + 5 = 90 pixels below the previous one.
                rectDrawing.y = rectDrawing.y + ACHIEVEMENT_HEIGHT + ACHIEVEMENT_SPACE;
            }

			GUI.EndScrollView ();
        }

		private void DrawAchievement(PlayerAchievement achievement, Rect bounds)
		{
            //alpha
            GUI.enabled = achievement.HasUserUnlocked;

            //store existing values to restore later
			int previousFontSize = GUI.skin.label.fontSize;
			TextAnchor previousLabelAlignment = GUI.skin.label.alignment;
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;

			// GUI.enabled was set from HasUserUnlocked just above, so locked achievements draw
			// with the disabled look; this dark tint colours the card background.
			GUI.color = new Color (0.1f, 0.1f, 0.1f);
			GUI.Box (bounds, string.Empty);

            // With an 85-pixel card: 85 - 10 - 10 - 5 - 10 = 50, so the icon is 50 by 50, placed 5
            // pixels in from the card's top-left corner.
            float achIconWidthHeight = bounds.height - SMALL_BORDER - SMALL_BORDER - ACHIEVEMENT_SPACE - SMALL_BORDER;

			Rect achievementIcon = new Rect(bounds.x + ACHIEVEMENT_SPACE, bounds.y + ACHIEVEMENT_SPACE, achIconWidthHeight, achIconWidthHeight);

            GUI.color = Color.white;
            if (achievement.IconTexture == null)
            {
                GUI.Box(achievementIcon, achievement.IconTexture);
            }
            else
            {
                GUI.DrawTexture(achievementIcon, achievement.IconTexture);
            }

            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.fontSize = 12;
            GUI.color = Color.white;

            float achIconOffsetWidth = achIconWidthHeight + SMALL_BORDER;
			// The title starts 60 pixels right of the card edge, just past the icon, and runs to 5
			// pixels short of the right edge.
			Rect achievementText = new Rect (bounds.x + achIconOffsetWidth, bounds.y + ACHIEVEMENT_SPACE, bounds.width - achIconOffsetWidth - ACHIEVEMENT_SPACE, 20);
            GUI.Label(achievementText, achievement.achievement);

            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.fontSize = 10;

            Rect descriptionRect = achievementText;
            descriptionRect.height = 50f;
            // The description sits 20 pixels below the title, in a 50-pixel-high area.
            descriptionRect.y += 20;
            GUI.Label(descriptionRect, achievement.description);

            Color achievementColor = AchievementColor(achievement.DifficultyValue);
            // A 5-pixel bar under the icon, tinted by the difficulty colour.
            Rect designLine = new Rect(bounds.x + ACHIEVEMENT_SPACE, achievementIcon.y + achievementIcon.height + 5, achievementIcon.width, 5);
            GUI.color = achievementColor;
            GUI.Box(designLine, string.Empty);
            GUI.color = Color.white;


            Rect difficultyContentRect = new Rect(bounds.x + ACHIEVEMENT_SPACE, bounds.y + (bounds.height - 20), bounds.width - SMALL_BORDER, 20);
			GUI.skin.label.fontSize = 10;
			GUI.skin.label.normal.textColor = achievementColor;
			GUI.Label (difficultyContentRect, achievement.DifficultyValue.ToString ());

			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			// Drawn into the same rect as the difficulty name but right-aligned, so both share the
			// bottom line of the card.
			GUI.Label (difficultyContentRect, achievement.HasUserUnlocked ? "Unlocked" : "Locked");

            //restore values
			GUI.skin.label.fontSize = previousFontSize;
			GUI.skin.label.alignment = previousLabelAlignment;
			GUI.skin.label.normal.textColor = Color.black;
        }

		/// <summary>
		/// Any Difficulty value other than these four throws InvalidOperationException.
		/// </summary>
		private static Color AchievementColor(PlayerAchievement.Difficulty difficultyValue)
        {
            switch (difficultyValue)
            {
                case PlayerAchievement.Difficulty.Easy:
                    return Color.green;
                case PlayerAchievement.Difficulty.Medium:
                    return Color.yellow;
                case PlayerAchievement.Difficulty.Hard:
                    return Color.red;
                case PlayerAchievement.Difficulty.Unknown:
                    return Color.grey;
                default:
                    throw new System.InvalidOperationException("No color for Difficulty " + difficultyValue);
            }
        }

        public override void UpdateRects()
        {
            base.UpdateRects();
			// Example: a 380 by 300 content rect shrinks by 10 on each side to a 360 by 280 view.
			_scrollViewRect = ReduceByBorder (ContentRect, SMALL_BORDER);
			_contentRect = _scrollViewRect;
            // Keeps the content narrower than the view, leaving room for the always-shown vertical
            // scrollbar.
            _contentRect.width = _contentRect.width - 20;
            // Height is the larger of one 90-pixel slot per achievement of the current user and
            // the view height. Five achievements need 450 pixels, more than a 280-pixel view, so
            // the list scrolls.
            _contentRect.height = Mathf.Max((Idnet.User.Current.Achievements.Count * (ACHIEVEMENT_HEIGHT + ACHIEVEMENT_SPACE)), _scrollViewRect.height );
		}

        private Rect ReduceByBorder(Rect startingRect, float border)
        {
            float borderX2 = border * 2;
            return new Rect(startingRect.x + border, startingRect.y + border, startingRect.width - borderX2, startingRect.height - borderX2);
        }

        /// <summary>
        /// Replaces the shown list, starts each achievement's AsyncCache with the GUI, counts the
        /// unlocked ones and picks the status text. It expects a non-null list.
        /// </summary>
        public void AchievementListUpdated(List<PlayerAchievement> achievements)
        {
            _achievements = achievements;
            int unlockedAchievements = 0;
            foreach (PlayerAchievement achievement in _achievements)
            {
                achievement.AsyncCache(Gui);
                unlockedAchievements = achievement.HasUserUnlocked ? unlockedAchievements + 1 : unlockedAchievements;
            }

            // Recomputes the rects so the scroll content height matches the new data.
            UpdateRects();

            Gui.StatusTextColor = Color.grey;
            if (achievements.Count > 0)
            {
                if (unlockedAchievements == 0)
                {
                    Gui.StatusText = "No Achievements unlocked. ";
                }
                else if (unlockedAchievements ==1)
                {
                    // Separate singular and plural messages: one unlocked achievement reads "1
                    // achievement".
                    Gui.StatusText = "Congratulations! You have unlocked " + unlockedAchievements +" achievement.";
                }
                else
                {
                    Gui.StatusText = "Congratulations! You have unlocked " + unlockedAchievements + " achievements.";
                }

                if (!Idnet.User.LoggedIn())
                {
                    // Logged-out players get no unlock summary.
                    Gui.StatusText = string.Empty;
                }
            }
            else
            {
                Gui.StatusText = "The developer has not set up any achievements.";
            }

        }
    }

    public class ListUserLevelsState : GuiState
    {
        int _pageIndex;

        public ListUserLevelsState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title { get { return "User Levels"; } }

        protected override void Enter()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Loading worldwide user maps...";

            // The page index returns to 0 on every Enter.
            _pageIndex = 0;
        }

        protected override void CustomGui()
        {
            ListUserLevels(Idnet.User.Current.Achievements, _pageIndex);
        }

        private void ListUserLevels(List<PlayerAchievement> achievements, int startIndex)
        {

        }
    }

    public class ClosedState : GuiState
    {
        public ClosedState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title { get { return string.Empty; } }

        protected override void Enter()
        {
            // With useGUILayout false, OnGUI returns before drawing any state; Exit turns it back
            // on for the next window.
            Gui.useGUILayout = false;

            Idnet.I.CloseGui();
        }
        protected override void Exit()
        {
            Gui.useGUILayout = true;
        }
        
        protected override void CustomGui()
        {
        }
    }

    public class ClosingState : GuiState
    {
        public ClosingState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title { get { return "Idnet"; } }

        protected override void Enter()
        {
            // Example: a status of "Logged out" becomes "Logged out. Closing" and then gains one
            // dot every 0.1 seconds.
            Gui.StatusText = Gui.StatusText + ". Closing";
            Gui.Interactable = true;

            // The coroutine runs on the GUI behaviour, not on this state object.
            Gui.StartCoroutine(CR_MoveToClosedState());
        }

        IEnumerator CR_MoveToClosedState ()
        {
            int state = 0;
            while (state < 3) // 300ms delay to allow animations to play
            {
                yield return new WaitForSeconds(0.1f);
                Gui.StatusText += ".";
                ++state;
            }
            
            // After three ticks, about 0.3 seconds, the window moves to ClosedState.
            Gui.Cfsm.SetState<ClosedState>();
        }

        protected override void CustomGui()
        {
        }
    }
}
