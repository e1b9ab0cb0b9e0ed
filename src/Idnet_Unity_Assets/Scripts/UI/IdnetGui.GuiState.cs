/*
 * Base for every window state: it lays out a fixed-size box around a screen-relative anchor.
 * ShowGui draws the title box, then calls the subclass's CustomGui, then draws the status text,
 * loading image, close button and logo over it. Layout lives in static rects that all states
 * share. Update recomputes them only when the anchor moves, and each state calls UpdateRects or
 * UpdateSmallRects again in CustomGui to pick its own size. EmailNicknamePasswordFields is a
 * helper for the account forms: it binds text fields straight to the current user and to the GUI's
 * password buffer.
 */
using UnityEngine;

public partial class IdnetGui : MonoBehaviour
{
    public abstract class GuiState : State
    {
        public const float GUI_WIDTH = 400f;
        public const float GUI_HEIGHT = 400f;
        public const float GUI_WIDTH_SmallRect = 350f;
        public const float GUI_HEIGHT_SmallRect = 270f;
        public const float CLOSE_BUTTON_WIDTH_HEIGHT = 25f;
        public const float STATUS_TEXT_END_OFFSET = 65;

        /// <summary>
        /// Anchor for every control position in all states; RefreshScreenCenter keeps it in step
        /// with the screen size.
        /// </summary>
        public static Vector2 ScreenCenter;
        protected readonly IdnetGui Gui;

        public abstract string Title { get; }

        protected abstract void CustomGui();

        protected GuiState(IdnetGui gui) : base(null, null, null)
        {
            Gui = gui;
        }

        /// <summary>
        /// The area of the whole window.
        /// </summary>
        /// <value>The box rect.</value>
		public static Rect BoxRect { get; private set; }

        /// <summary>
        /// The area of the window that the horizontal line is drawn
        /// </summary>
        public static Rect LineRect { get; private set; }

        /// <summary>
        /// Content rect.
        /// </summary>
        /// <value>The content rect.</value>
		public static Rect ContentRect { get; private set; }

		/// <summary>
		/// Determines whether this screen center should be refreshed.
		/// </summary>
		/// <returns><c>true</c> if this instance should refresh the screen center; otherwise, <c>false</c>.</returns>
		public static bool RefreshScreenCenter()
		{
			// The anchor sits left of and slightly above the true center; for a 1920x1080 screen
			// it works out to (865, 537).
			Vector2 newScreenCenter = new Vector2(Screen.width * 0.5f - 95f, Screen.height * 0.5f - 3f);
			// Returning false when nothing changed lets Update skip recomputing the rects on
			// frames where the screen size is the same.
			if (newScreenCenter == ScreenCenter) 
			{
				return false;
			}
			ScreenCenter = newScreenCenter;
			return true;
		}

        /// <summary>
        /// A helper method for the email, nickname, password fields.
        /// </summary>
        /// <param name="yOffset">Y offset.</param>
        /// <param name="includeNicknameField">If set to <c>true</c> include nickname field.</param>
        /// <param name="readOnly">If set to <c>true</c> read only.</param>
        protected Rect EmailNicknamePasswordFields(int yOffset = 54, bool includeNicknameField = false, bool readOnly = false)
        {
            // Fields are disabled while Interactable is false, as AutoLoginState sets it.
            GUI.enabled = Gui.Interactable;
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
            GUI.skin.label.fontSize = 15;

            // contentRect only tracks a running y for callers: each row adds 25 and most add 40
            // more, and the end adds 55. Email plus password returns ContentRect.y + 145, and all
            // three editable rows return + 210.
            Rect contentRect = new Rect(ContentRect.x, ContentRect.y, ContentRect.width, 30);

            //adding grey lines above email field
            GUI.DrawTexture(new Rect(ScreenCenter.x - 51, ScreenCenter.y - yOffset - 36, 291.66666f, 1.4f), Gui.GreyPixel);


            // Rows are placed from ScreenCenter, not from contentRect. Each row lowers yOffset by
            // 40, which moves the next row 40 pixels down. With the default 54, email sits at
            // ScreenCenter.y - 54, the next row at - 14 and a third at + 26.
            GUI.Label(new Rect(ScreenCenter.x - 44, ScreenCenter.y - yOffset, 95, 22), "Email");
            contentRect.y = (contentRect.y + CLOSE_BUTTON_WIDTH_HEIGHT);

            // The field always shows the stored email. Edits are written back only when not
            // read-only, so in read-only mode typed text is discarded on the next frame.
            string email = GUI.TextField(new Rect(ScreenCenter.x + 43, ScreenCenter.y - yOffset - 3, 190, 28), Idnet.User.Current.Email);
            if (!readOnly)
            {
                Idnet.User.Current.Email = email;
            }

            yOffset -= 40;
            contentRect.y = (contentRect.y + 40);

            if (includeNicknameField)
            {
                GUI.Label(new Rect(ScreenCenter.x - 44, ScreenCenter.y - yOffset, 95, 22), "Nickname");
                contentRect.y = (contentRect.y + CLOSE_BUTTON_WIDTH_HEIGHT);

                string nickname = GUI.TextField(new Rect(ScreenCenter.x + 43, ScreenCenter.y - yOffset - 3, 190, 28), Idnet.User.Current.Nickname);
                contentRect.y = (contentRect.y + 40);
                if (!readOnly)
                {
                    Idnet.User.Current.Nickname = nickname;
                }

                yOffset -= 40;

                // yOffset is -26 by now, so this line lands at ScreenCenter.y + 100, below the
                // nickname row.
                GUI.DrawTexture(new Rect(ScreenCenter.x - 51, ScreenCenter.y - yOffset + 74, 291.66666f, 1.4f), Gui.GreyPixel);

            }

            if (!readOnly)
            {
                GUI.Label(new Rect(ScreenCenter.x - 44, ScreenCenter.y - yOffset, 95, 22), "Password");
                contentRect.y = (contentRect.y + CLOSE_BUTTON_WIDTH_HEIGHT);
                // The password lives in the GUI's PasswordField, not on the user, and is masked
                // with '*'.
                Gui.PasswordField = GUI.PasswordField(new Rect(ScreenCenter.x + 43, ScreenCenter.y - yOffset - 3, 190, 28), Gui.PasswordField, '*');

                if(!includeNicknameField)
                {
                    // Without the nickname row yOffset is 14 here, so the line lands at
                    // ScreenCenter.y + 96.
                    GUI.DrawTexture(new Rect(ScreenCenter.x - 51, ScreenCenter.y - yOffset + 110, 291.66666f, 1.4f), Gui.GreyPixel);
                }
            }
            
            contentRect.y = (contentRect.y + 55);
            // Resets to 0 so later labels use the font's default size, because these settings live
            // on the shared skin.
            GUI.skin.label.fontSize = 0;

            return contentRect;
        }

        public void ShowGui()
        {
            // GUI.skin now points at the GUI's skin asset, so every later change to GUI.skin here
            // and in the states edits that shared skin. That is why callers set sizes and colours
            // back after use.
            GUI.skin = Gui.Skin;
            GUI.skin.font = Gui.Font;

            // black cursor
            GUI.skin.settings.cursorColor = Color.black;
            GUI.color = Color.white;

            // BoxRect is whatever the most recent UpdateRects or UpdateSmallRects call left in
            // place.
            GUI.Box(BoxRect, Title);

            // Only controls drawn by CustomGui are disabled while Interactable is false; enabled
            // is set back to true below so the close button and logo stay usable.
            GUI.enabled = (Gui.Interactable);
            CustomGui();

            GUI.color = Color.white;
            GUI.enabled = (true);

            // loading image - when not interactable
            if (!Gui.Interactable) GUI.DrawTexture(new Rect(ScreenCenter.x + 70, ScreenCenter.y, 60, 60), Gui.LoadingImage);
            // status text area
            GUI.TextArea(new Rect(BoxRect.x, BoxRect.y + 41 + 6, BoxRect.width, 59), Gui.StatusText, Gui.responseStyle);

            // close button
            float closeButtonOffset;
            float logoOffset;

            // The leaderboard box gets larger offsets for the close button and logo, matching its
            // larger top padding in UpdateRects.
            if(Gui.Cfsm.ActiveType == typeof(LeaderboardState))
            {
                closeButtonOffset = 14;
                logoOffset = 21;
            }
            else
            {
                closeButtonOffset = 3;
                logoOffset = 6;
            }
            
            if (GUI.Button(new Rect(BoxRect.x + (BoxRect.width - CLOSE_BUTTON_WIDTH_HEIGHT - closeButtonOffset), BoxRect.y + closeButtonOffset + 9.259259f, CLOSE_BUTTON_WIDTH_HEIGHT, CLOSE_BUTTON_WIDTH_HEIGHT), Gui.CloseButtonTexture, GUIStyle.none))
            {
                // Closing also clears both leaderboard flags on Idnet.I; TimerLeaderboard is what
                // switches LeaderboardState to time formatting.
                Idnet.I.CloseGui();
                Idnet.I.TimerLeaderboard = false;
                Idnet.I.ReverseLeaderboard = false;
            }
                

            // id.net logo 
            Event currentEvent = Event.current;
            Rect idnetLogoRect = new Rect(BoxRect.x + (BoxRect.width - Gui.CompanyLogo.width - logoOffset), BoxRect.y + (BoxRect.height - Gui.CompanyLogo.height - logoOffset), Gui.CompanyLogo.width, Gui.CompanyLogo.height);

            // The click is tested on the raw MouseDown before GUI.Button runs, because the button
            // takes the MouseDown event itself. The button below only draws the logo in linkStyle.
            if (currentEvent.type == EventType.MouseDown && idnetLogoRect.Contains(currentEvent.mousePosition))
            {
                Application.OpenURL("https://www.id.net");
            }

            GUI.Button(new Rect(BoxRect.x + (BoxRect.width - Gui.CompanyLogo.width - logoOffset), BoxRect.y + (BoxRect.height - Gui.CompanyLogo.height - logoOffset), Gui.CompanyLogo.width, Gui.CompanyLogo.height), Gui.CompanyLogo, Gui.linkStyle);
        }

        protected override void Update()
        {
			// Both methods run one after the other, so after a screen change the small rects stay
			// in place until a state's CustomGui sets its own.
			if (RefreshScreenCenter())
			{
				UpdateRects ();
                UpdateSmallRects ();
			}
        }

		public virtual void UpdateRects()
		{
            if(Gui.Cfsm.ActiveType == typeof(LeaderboardState))
            {
                // The leaderboard box gets 20 pixels of top padding instead of 10.
                Gui.Skin.box.padding = new RectOffset(5, 5, 20, 5);
            }
            else
            {
                Gui.Skin.box.padding = new RectOffset(5, 5, 10, 5);
            }

            BoxRect = new Rect(ScreenCenter.x - 101, ScreenCenter.y - 194, GUI_WIDTH, GUI_HEIGHT);
			// For the full box this puts the content at box.x + 10, box.y + 75, sized 380 by 300.
			ContentRect = new Rect(BoxRect.x + 10, BoxRect.y + STATUS_TEXT_END_OFFSET + 10, BoxRect.width - 20, BoxRect.height - STATUS_TEXT_END_OFFSET - 35);
		}

        public virtual void UpdateSmallRects()
        {
            Gui.Skin.box.padding = new RectOffset(5, 5, 10, 5);
            BoxRect = new Rect(ScreenCenter.x - 80, ScreenCenter.y - 131, GUI_WIDTH_SmallRect, GUI_HEIGHT_SmallRect);
            // The small box gives content 330 by 170, with the same offsets as the full box.
            ContentRect = new Rect(BoxRect.x + 10, BoxRect.y + STATUS_TEXT_END_OFFSET + 10, BoxRect.width - 20, BoxRect.height - STATUS_TEXT_END_OFFSET - 35);
        }
    }
}
