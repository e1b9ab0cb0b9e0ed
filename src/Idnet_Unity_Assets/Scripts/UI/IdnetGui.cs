/*
 * Hosts the window. It holds the inspector-assigned textures, skin and styles the states draw
 * with, and owns the state machine plus the values every state shares: Interactable, PasswordField
 * and StatusText. Awake registers every state and starts closed, Update forwards to the active
 * state, and OnGUI handles shortcut keys and then asks the active state to draw. The error
 * handlers re-enable input and write a message into the status area.
 */
using UnityEngine;

public partial class IdnetGui : MonoBehaviour
{
    public Texture BluePixel;
    public Texture2D CloseButtonTexture;
    public Texture CompanyLogo;
    public Font Font;
    public Texture GreenPixel;
    public Texture GreyPixel;
    public Texture LeftArrow;
    public Texture LoadingImage;
    public Texture RightArrow;
    public GUISkin Skin;

    public GUIStyle loginButStyle;
    public GUIStyle registerButStyle;
    public GUIStyle linkStyle;
    public GUIStyle responseStyle;
    public GUIStyle leaderboardeStyle;
    public GUIStyle leaderboardelinkStyle;
    public GUIStyle modeButtonStyle;

    /// <summary>
    /// Reads and writes responseStyle's text colour, which is the style ShowGui uses for the status
    /// text area.
    /// </summary>
    public Color StatusTextColor
    {
        get
        {
            return responseStyle.normal.textColor;
        }
        set
        {
            responseStyle.normal.textColor = value;
        }
    }

    public readonly Color IdnetBlue = new Color(0.09375f, 0.328125f, 0.64453125f);
    /// <summary>
    /// Holds one instance of each window state; the active one is drawn in OnGUI.
    /// </summary>
    public ClassFiniteStateMachine<GuiState> Cfsm = new ClassFiniteStateMachine<GuiState>();

    public bool Interactable = true;
    [HideInInspector]
    public string PasswordField = string.Empty;
    public string StatusText = string.Empty;

    void Awake()
    {
        Cfsm.AddState(new ClosedState(this));
        Cfsm.AddState(new ClosingState(this));
        Cfsm.AddState(new AutoLoginState(this));
        Cfsm.AddState(new LoginState(this));
        Cfsm.AddState(new RegisterState(this));
        Cfsm.AddState(new ProfileState(this));
        Cfsm.AddState(new SecretState(this));
        Cfsm.AddState(new LeaderboardState(this));
        Cfsm.AddState(new ListAchievementsState(this));
        Cfsm.AddState(new ListUserLevelsState(this));

        // The window starts closed, so nothing is drawn until another state is set.
        Cfsm.SetState<ClosedState>();
    }

    // Update is called once per frame
    void Update()
    {
        Cfsm.UpdateActiveState();
    }

    public void LoginRegisterGuiCallback (Idnet.User user, System.Exception exception) 
    {
        // Acts only when a ClosedLoginRegister handler is set: it stores the exception on Idnet.I
        // and then closes the window.
        if (Idnet.I.ClosedLoginRegister != null)
        {
            Idnet.I.LoginRegisterException = exception;
            Idnet.I.CloseGui();
        }
    }

    private void ShortcutKeys()
    {
        Event m_EventCurrent = Event.current;
        // Ctrl or Command, together with Alt, Shift and A, opens the secret window.
        if ((m_EventCurrent.type == EventType.KeyDown) && m_EventCurrent.command && m_EventCurrent.alt && m_EventCurrent.shift && m_EventCurrent.keyCode == KeyCode.A ||
            (m_EventCurrent.type == EventType.KeyDown) && m_EventCurrent.control && m_EventCurrent.alt && m_EventCurrent.shift && m_EventCurrent.keyCode == KeyCode.A)
        {

            Idnet.I.SecretWindow();
        }

        // Shift+P and Shift+L work only when no control has keyboard focus, so typing capitals
        // into a field does not trigger them.
        if ((m_EventCurrent.type == EventType.KeyDown) && m_EventCurrent.shift && m_EventCurrent.keyCode == KeyCode.P && GUIUtility.keyboardControl == 0)
        {
            Idnet.I.Profile();
        }

        if ((m_EventCurrent.type == EventType.KeyDown) && m_EventCurrent.shift && m_EventCurrent.keyCode == KeyCode.L && GUIUtility.keyboardControl == 0)
        {
            Idnet.I.Logout();
        }
    }

    private void OnGUI()
    {
        // Shortcuts are checked before the visibility test, so they also work while the window is
        // closed.
        ShortcutKeys();

        if (!useGUILayout) return;

        if (Cfsm.ActiveState == null) return;
        Cfsm.ActiveState.ShowGui();
    }

    /// <summary>
    /// This method is called when a ServerException is received.
    /// </summary>
    /// <param name="serverException">Server exception.</param>
    public void ServerException(ServerException serverException)
    {
        Interactable = true;
        StatusTextColor = Color.red;
        StatusText = "Please check your connection. The server may be down for maintenance.";
    }

    public void ApiException(System.Exception exception)
    {
        // Input is re-enabled first; messages containing "key" or "Key" then leave the status text
        // unchanged.
        Interactable = true;

        // Don't want to say anything if we're trying to autologin and it failed.
        if (exception.Message.Contains("key") || exception.Message.Contains("Key"))
            return;

        StatusTextColor = IdnetBlue;
        StatusText = exception.Message;
    }
}
